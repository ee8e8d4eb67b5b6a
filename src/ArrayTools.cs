/*
 * Static helpers that build new arrays and never change their inputs. They append one value to an
 * int, float, string or bool array, join two arrays or two lists into one array, and turn arrays
 * or lists into delimited text. Each append and concat allocates a new array of the exact final
 * size and copies elements in order using a running write index, so callers must keep the returned
 * array. SoundGroup.addSound grows its parallel SoundFiles and RelativeVolume arrays through the
 * append overloads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ArrayTools : UnityEngine.Object
{	
	
	
	/// <summary>
	/// Returns a copy one slot longer with _value last: {4, 7} and 9 give {4, 7, 9}, and an empty
	/// input gives a one-element array. Each append copies the whole array, so building n items
	/// this way copies about n²/2 elements in total.
	/// </summary>
	public static int[] addToBuiltinArray(int[] _array, int _value)
	{
		int[] newArray = new int[_array.Length+1];
		// count is the write index and always equals i here, since the copy starts at slot 0.
		int count = 0;
		
		for (int i = 0, len = _array.Length; i < len; i++)
        {
            newArray[count++] = _array[i];
        }
		
		// The last slot is left free by the loop and filled here, so the copy never overwrites the
		// new value.
		newArray[newArray.Length-1] = _value;
		
		return newArray;
	}
	
	/// <summary>
	/// SoundGroup.addSound grows RelativeVolume through this in step with SoundFiles, which keeps
	/// both arrays the same length and lets them share indexes.
	/// </summary>
	public static float[] addToBuiltinArray(float[] _array, float _value)
	{
		float[] newArray = new float[_array.Length+1];
		int count = 0;
		
		for (int i = 0, len = _array.Length; i < len; i++)
        {
            newArray[count++] = _array[i];
        }
		
		newArray[newArray.Length-1] = _value;
		
		return newArray;
	}
	
	
	/// <summary>
	/// A null _value is stored as an ordinary element, not rejected.
	/// </summary>
	public static string[] addToBuiltinArray(string[] _array, string _value)
	{
		string[] newArray = new string[_array.Length+1];
		int count = 0;
		
		for (int i = 0, len = _array.Length; i < len; i++)
        {
            newArray[count++] = _array[i];
        }
		
		newArray[newArray.Length-1] = _value;
		
		return newArray;
	}
	
	
	/// <summary>
	/// Same append for bools; the new array starts all false before the copy fills it.
	/// </summary>
	public static bool[] addToBuiltinArray(bool[] _array, bool _value)
	{
		bool[] newArray = new bool[_array.Length+1];
		int count = 0;
		
		for (int i = 0, len = _array.Length; i < len; i++)
        {
            newArray[count++] = _array[i];
        }
		
		newArray[newArray.Length-1] = _value;
		
		return newArray;
	}
	
	
	
	
	/// <summary>
	/// The result holds _array first, then _array2: {1, 2} and {3} give {1, 2, 3}.
	/// </summary>
	public static int[] concatArrays(int[] _array, int[] _array2)
	{
		
		int[] newArray = new int[_array.Length + _array2.Length];
		
		int i = 0;
		
		for (int j = 0, _arraylen = _array.Length; j < _arraylen; j++)
        {
            newArray[i++] = _array[j];
        }
		
		// i is not reset: after the first loop it equals _array.Length, so _array2[0] lands right
		// after the last element of _array.
		for (int j = 0, arraylen = _array2.Length; j < arraylen; j++)
        {
            newArray[i++] = _array2[j];
        }
		
		return newArray;
	}
	

	
	
	
	/// <summary>
	/// Same ordering rule for strings; null elements are copied through unchanged.
	/// </summary>
	public static string[] concatArrays(string[] _array1, string[] _array2)
	{
		
		string[] newArray = new string[_array1.Length + _array2.Length];
		
		int i = 0;
		
		for (int j = 0, _arraylen = _array1.Length; j < _arraylen; j++)
        {
            newArray[i++] = _array1[j];
        }
		
		for (int j = 0, arralen = _array2.Length; j < arralen; j++)
        {
            newArray[i++] = _array2[j];
        }
		
		
		return newArray;
	}
	
	
	/// <summary>
	/// Same ordering rule for chars.
	/// </summary>
	public static char[] concatArrays(char[] _array1, char[] _array2)
	{
		
		char[] newArray = new char[_array1.Length + _array2.Length];
		
		int i = 0;
		
		for (int j = 0, _arraylen = _array1.Length; j < _arraylen; j++)
        {
            newArray[i++] = _array1[j];
        }
		
		for (int j = 0, arraylen = _array2.Length; j < arraylen; j++)
        {
            newArray[i++] = _array2[j];
        }

		
		return newArray;
	}
	
	
	/// <summary>
	/// Both lists are first copied to arrays with ToArray and then joined as the array overloads
	/// do; the lists themselves are left as they were.
	/// </summary>
	public static string[] concatArrays(List<string> _array1, List<string> _array2)
	{
		string[] withConvert1 = _array1.ToArray();
		
		string[] withConvert2 = _array2.ToArray();
			
		string[] newArray = new string[withConvert1.Length + withConvert2.Length];
		
		int i = 0;
		
		for (int j = 0, withConvert1len = withConvert1.Length; j < withConvert1len; j++)
        {
            newArray[i++] = withConvert1[j];
        }
		
		for (int j = 0, withConvert2len = withConvert2.Length; j < withConvert2len; j++)
        {
            newArray[i++] = withConvert2[j];
        }
		
		return newArray;
	}
	
	/// <summary>
	/// Int lists: {1} and {2, 3} give {1, 2, 3}.
	/// </summary>
	public static int[] concatArrays(List<int> _array1, List<int> _array2)
	{
		int[] withConvert1 = _array1.ToArray();
		int[] withConvert2 = _array2.ToArray();
			
		int[] newArray = new int[withConvert1.Length + withConvert2.Length];
		
		int i = 0;
		
		for (int j = 0, withConvert1length = withConvert1.Length; j < withConvert1length; j++)
        {
            newArray[i++] = withConvert1[j];
        }
		
		for (int j = 0, withConvert2length = withConvert2.Length; j < withConvert2length; j++)
        {
            newArray[i++] = withConvert2[j];
        }
		
		return newArray;
	}
	
	/// <summary>
	/// Char lists, same order as the arguments.
	/// </summary>
	public static char[] concatArrays(List<char> _array1, List<char> _array2)
	{
		char[] withConvert1 = _array1.ToArray();
		char[] withConvert2 = _array2.ToArray();
			
		char[] newArray = new char[withConvert1.Length + withConvert2.Length];
		
		int i = 0;
		
		for (int j = 0, withConvert1len = withConvert1.Length; j < withConvert1len; j++)
        {
            newArray[i++] = withConvert1[j];
        }
		
		for (int j = 0, withConvert2len = withConvert2.Length; j < withConvert2len; j++)
        {
            newArray[i++] = withConvert2[j];
        }
		
		return newArray;
	}
	
	
	
	
	
	


	
	
	/// <summary>
	/// Builds the text one element at a time with the delimiter only between elements: {1, 2, 3}
	/// gives "1,2,3", one element gives "1", and an empty array gives the empty string.
	/// </summary>
	public static string joinArray(int[] _thisArray, string _delimiter = ",")
	{
		string joinedArray = string.Empty;
		
		for (int i = 0, len = _thisArray.Length; i < len; i++)
        {
            joinedArray += _thisArray[i].ToString();
			
			// i < len-1 is false only for the last element, so no delimiter trails the result.
			if(i < len-1)
				joinedArray	+= _delimiter;
        }
		
		return joinedArray;
	}
	
	/// <summary>
	/// string.Join gives the same between-only layout as the loops here, and it writes null
	/// elements as empty text.
	/// </summary>
	public static string joinArray(string[] _thisArray, string _delimiter = ",")
	{
		return string.Join(_delimiter, _thisArray);
	}
	
	/// <summary>
	/// Chars are appended as characters, not numbers: {'a', 'b'} gives "a,b".
	/// </summary>
	public static string joinArray(char[] _thisArray, string _delimiter = ",")
	{
		string joinedArray = string.Empty;
		
		for (int i = 0, len = _thisArray.Length; i < len ; i++)
        {
            joinedArray += _thisArray[i];
			
			if(i < len-1)
				joinedArray	+= _delimiter;
        }
		
		return joinedArray;
	}
	
	/// <summary>
	/// Reads the list by index directly, so no array copy is made.
	/// </summary>
	public static string joinArray(List<char> _thisArray, string _delimiter = ",")
	{
		string joinedArray = string.Empty;
		for (int i = 0, len = _thisArray.Count; i < len; i++)
        {
            joinedArray += _thisArray[i];
			
			if(i < len-1)
				joinedArray	+= _delimiter;
        }
		
		return joinedArray;
	}
	
	/// <summary>
	/// The list is copied to an array only to pass it to string.Join.
	/// </summary>
	public static string joinArray(List<string> _thisArray, string _delimiter = ",")
	{
		return string.Join(_delimiter, _thisArray.ToArray());
	}
	
	public static string joinArray(List<int> _thisArray, string _delimiter = ",")
	{
		string joinedArray = string.Empty;

		for (int i = 0, len = _thisArray.Count; i < len ; i++)
        {
            joinedArray += _thisArray[i].ToString();
			
			if(i < len-1)
				joinedArray	+= _delimiter;
        }
		
		return joinedArray;
	}
	
	
	/// <summary>
	/// bool.ToString yields True or False, so {true, false} joins to "True,False".
	/// </summary>
	public static string joinArray(bool[] _thisArray, string _delimiter = ",")
	{
		string joinedArray = string.Empty;
		
		for (int i = 0, len = _thisArray.Length; i < len ; i++)
        {
            joinedArray += _thisArray[i].ToString();
			
			if(i < len-1)
				joinedArray	+= _delimiter;
        }
		
		return joinedArray;
	}
	
	
	
}
