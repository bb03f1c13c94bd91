using System;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

/// <summary>
/// Keeps where the player was (main menu, level select, or a loaded room and level) in progress.xml
/// under persistentDataPath.
/// </summary>
public class SaveProgress : MonoBehaviour {
	
	// # класс адназначен для того, чтобы запоминать состояние для для последующего их показа
	
	
	// #### возможные сосотояние выбора #### 
	public enum SaveStates {MainMenu,LevelSelect,LoadedLevel};

	
	/// <summary>
	/// XmlSerializer writes each field as an element named after it. Renaming a field makes saved
	/// files load with that value at its default.
	/// </summary>
	[Serializable]
	[XmlRoot("Progress")]
	public class Progress
	{
		
 		[XmlElement]
		public SaveStates state; // состояние
		
 		[XmlElement]
		public int loadedRoom=0; // комната
		
 		[XmlElement]
		public int loadedLevel=0; // уровень 
		
	  
	}
	
	public static Progress curentProgress=new Progress(); // хранилище для определённых состояний
	public static bool isNeedApplySettings=true; // переменная опреляющая необходимость в применении изименённых настроек для системы
	
	public static bool isProjectWithoutMultythreads=false;
	// ########## сохраниение состояний  ############
	
	public static void saveCurentProgress(bool isDefaultProgress) 	// сохраниение состояний
	{
		
		// Both saving and loading are no-ops unless isProjectWithoutMultythreads is set to true.
		if(!isProjectWithoutMultythreads)
		return;
		
		if(isDefaultProgress)
		{
			curentProgress.state=SaveStates.MainMenu;
			curentProgress.loadedRoom=0;
			curentProgress.loadedLevel=0;
		}		
		
		// FileMode.Create truncates an existing file, so each save replaces the whole file.
		XmlSerializer serializer=new XmlSerializer(typeof(SaveProgress.Progress));
		// Save the progress (as text)
		System.IO.Stream stream=new System.IO.FileStream(Application.persistentDataPath+"/progress.xml",FileMode.Create,FileAccess.Write);


		serializer.Serialize(stream,curentProgress);
		stream.Close();
		
		Debug.Log ("Curent Progress wite - OK");
	} //  end  saveCurentProgress
	
	// ########## загрузка состояний  ############
	public static void loadProgress() 
	{
		
		if(!isProjectWithoutMultythreads)
		return;
		
		XmlSerializer serializer=new XmlSerializer(typeof(SaveProgress.Progress));

		System.IO.Stream stream;
		// Web player builds read a bundled default resource instead of the file system.
		if((Application.platform!=RuntimePlatform.WindowsWebPlayer)&&(Application.platform!=RuntimePlatform.OSXWebPlayer))
		{
		try
		{
			stream=new System.IO.FileStream(Application.persistentDataPath+"/progress.xml",FileMode.Open,FileAccess.Read);
		}
		catch(Exception e)
		{
			Debug.Log ("Curent Progress file not exist, try recreating "+e.ToString());
			// A file that cannot be opened is replaced by defaults and reopened. If the reopen
			// fails, the exception propagates.
			saveCurentProgress(true);
			stream=new System.IO.FileStream(Application.persistentDataPath+"/progress.xml",FileMode.Open,FileAccess.Read);
		}
		}
		else
		{
			stream=new System.IO.MemoryStream((Resources.Load("Levels/DefaultPreferences",typeof(TextAsset))as TextAsset).bytes);
		}
		
		XmlReaderSettings readerSettings=new XmlReaderSettings();
		// With no resolver, DTDs and external entities are not fetched while reading.
		readerSettings.XmlResolver=null;
		XmlReader reader=XmlReader.Create(stream,readerSettings);
		try
		{
			curentProgress=(Progress)(serializer.Deserialize(reader));
			
			Debug.Log ("Curent Progress read - OK");
		}
		catch(InvalidOperationException)
		{
			// Malformed XML falls back to a fresh Progress with MainMenu, room 0 and level 0.
			curentProgress=new Progress();
		}
		finally
		{
			stream.Close();
		}
		
		
	}// end loadProgress
	
	// Use this for initialization
	void Awake () {
	
	} //  end Awake
	
	// Use this for initialization
	void Start () {
		
	} //  end Start

	
	
	// Update is called once per frame
	void Update () {
	
	} //  end Update
} // end scrip
