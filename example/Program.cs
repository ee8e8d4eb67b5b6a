// The start: launches the game and runs it on input commands read line by line from standard input.
// End of input ends the program, and saved data is written as on quitting.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Session.Boot();
		string line;
		while ((line = Console.ReadLine()) != null) Session.Run(line);
		Engine.Quit();
	}
}
