/*
 * Downloads an XML settings file at wake, keeps the first RemoteVariables entry in a static
 * Instance, then switches to the game scene. A successful download is parsed and cached under the
 * persistent data path. A failed one falls back to that cached file or, if it does not exist, to a
 * copy in Resources. Update polls Instance every frame and continues once it is set, and after 10
 * seconds it loads the local copy itself. locationLoadedFrom records the source: 0 for Resources,
 * 1 for the cached file, 2 for the server.
 */
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// XmlSerializer maps this to a root element containing a RemoteVariable element, whose children
/// are RemoteVariableXML items, one per array entry.
/// </summary>
[XmlRoot("RemoteVariablesContainer")]
public class RemoteVariablesContainer {
	
	[XmlArray("RemoteVariable")]
	[XmlArrayItem("RemoteVariableXML")]
	public RemoteVariables[] remoteVariables; 
	
	public RemoteVariablesContainer() {
		
	}
	public void Save(string path)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(RemoteVariablesContainer));
		// FileMode.Create overwrites any existing file.
		using(FileStream stream = new FileStream(path, FileMode.Create))
		{
			serializer.Serialize(stream, this);
		}
	}
	
	public static RemoteVariablesContainer LoadFromPath(string path)
	{
		if(File.Exists(path)){
			XmlSerializer serializer = new XmlSerializer(typeof(RemoteVariablesContainer));
			using(FileStream stream = new FileStream(path, FileMode.Open))
			{
				return serializer.Deserialize(stream) as RemoteVariablesContainer;
			}
		}
		// A missing file yields an empty container whose remoteVariables is null.
		return new RemoteVariablesContainer();
	}
	
	// Loads the xml file from the assets folder 
	public static RemoteVariablesContainer Load(TextAsset xmlFile, string path)
	{
		// The cached copy in persistent storage takes precedence over the bundled TextAsset.
		if(File.Exists(path)){
			RemoteLoadingManager.locationLoadedFrom = 1;
			XmlSerializer serializer = new XmlSerializer(typeof(RemoteVariablesContainer));
			using(FileStream stream = new FileStream(path, FileMode.Open))
			{
				return serializer.Deserialize(stream) as RemoteVariablesContainer;
			}
		}else
		if(xmlFile == null){
			Debug.LogError("xmlFile null in RemoteVariablesContainer");
			return null;	
		}
		
		RemoteLoadingManager.locationLoadedFrom = 0;
		XmlSerializer resourceSerializer = new XmlSerializer(typeof(RemoteVariablesContainer));
		Stream resourceStream = new System.IO.MemoryStream(xmlFile.bytes);
		return resourceSerializer.Deserialize (resourceStream) as RemoteVariablesContainer;
		
	}
	
	public static RemoteVariablesContainer LoadFromBytes(byte[] bytes)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(RemoteVariablesContainer));
		Stream stream = new System.IO.MemoryStream(bytes);
		XmlReaderSettings settings = new XmlReaderSettings();
		// DTD processing is refused and no external resources are resolved while the downloaded
		// bytes are parsed.
		settings.ProhibitDtd = true;
		settings.XmlResolver = null;
		RemoteVariablesContainer result = serializer.Deserialize (XmlReader.Create(stream, settings)) as RemoteVariablesContainer;
		// Caching the server copy here is what lets Load find it on a later start whose download
		// fails.
		result.Save(Application.persistentDataPath + "/RemoteVariableContainer.xml");
		return result;
		
	}
	
}
public class RemoteVariables {
	
	/// <summary>
	/// Static, so XmlSerializer ignores it; Update treats a non-null value as the signal to
	/// continue.
	/// </summary>
	public static RemoteVariables Instance;
	public int variables1;
	
}

public class RemoteLoadingManager : MonoBehaviour {
	
	float timeTaken;
	float maxTime = 10;
	
	WWW www;
	
	string url = "http://remote-config.example/RemoteVariableContainer.txt";
	string sceneToLoad = "GameScene";

	public static int locationLoadedFrom;

	void Awake()
	{
		StartCoroutine( LoadRemoteVariables() );
	}
	IEnumerator LoadRemoteVariables()
	{
		WWW www = new WWW( url );
		yield return www;
		
		Debug.Log( "Time taken to download XML = " + timeTaken.ToString() );
		// If the download finishes after maxTime, Update has already loaded the local copy, so the
		// result is dropped.
		if(timeTaken < maxTime)
		{
			if(www.error != null)
			{
				Debug.LogError( www.error );

				RemoteVariablesContainer initContainer =
					RemoteVariablesContainer.Load(
						(TextAsset)Resources.Load("RemoteVariableContainer", typeof(TextAsset)),
						Application.persistentDataPath + "/RemoteVariableContainer.xml");
				// Only the first entry of the array is used.
				RemoteVariables.Instance = initContainer.remoteVariables[0];
			}
			else
			{
				// Added this to 'decode' the www data from http to text
				RemoteVariablesContainer serverContainer =RemoteVariablesContainer.LoadFromBytes(www.bytes);
				RemoteVariables.Instance = serverContainer.remoteVariables[0];
				locationLoadedFrom = 2;
			}
		}
	}
	
	void Update()
	{
		timeTaken += Time.deltaTime;
		
		if(RemoteVariables.Instance != null)
		{
			ContinueLoading();
		}
	
		if(timeTaken >= maxTime)
		{
			LoadXMLsLocally();
			Debug.Log ("Took too long getting xml = " + timeTaken.ToString() );
		}
	}
	
	void LoadXMLsLocally()
	{
		RemoteVariablesContainer initContainer =
			RemoteVariablesContainer.Load(
				(TextAsset)Resources.Load("RemoteVariableContainer", typeof(TextAsset)),
				Application.persistentDataPath + "/RemoteVariableContainer.xml");
		RemoteVariables.Instance = initContainer.remoteVariables[0];
		ContinueLoading();
	}
	
	void ContinueLoading()
	{
		// Replaces the current scene with the one named in sceneToLoad, which must be included in
		// the build settings.
		Application.LoadLevel(sceneToLoad);
	}
}
