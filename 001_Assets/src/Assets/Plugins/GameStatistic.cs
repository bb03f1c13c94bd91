/*
 * Keeps one persistent record of progress for each room and level, and stores it in a binary file.
 * On Awake the first instance takes the static slot, builds the room array, applies default unlock
 * thresholds, and then replaces them with whatever the file holds; any later instance destroys its
 * own game object. EnableRoom, SetLevelEnable and SetLevelAsPassed each rewrite the whole file at
 * once. The file holds the room count followed by each RoomInfo record in index order.
 */
using UnityEngine;
using System.IO;

[System.Serializable]
public class GameStatistic : MonoBehaviour
{
	public int				roomCount;
	
	public RoomInfo[]		rooms;
	
	private string			settingFile;

	 [System.NonSerialized]
	private static GameStatistic instance;

	public GameStatistic()
	{
		settingFile		= "statistic.bin";
	}

	public static GameStatistic GetInstance()
	{
		return instance;
	}

	public virtual void Awake()
	{	
		// A second copy removes itself, so the existing object and the data it loaded stay in use.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		else
		{
			instance	= this;
		}

		// Order matters: the array must exist before ResetStatistic indexes it, and loading last
		// lets saved values, including starForOpen, replace the defaults.
		SetRoomCount(Define.availableLevels);	
		ResetStatistic();
		LoadStatistic();
		DontDestroyOnLoad(gameObject);	
	}

	public virtual void SetRoomCount(int value)
	{
		roomCount	= value;
		rooms		= new RoomInfo[roomCount];
		
		for(int i = 0; i < roomCount; i++)
			rooms[i]	= new RoomInfo();
	}

	public virtual void ResetStatistic()
	{
		for(int i = 0; i < roomCount; i++)
			rooms[i].ResetInfo();
				
		// Room 0 starts open, and rooms 1 to 4 need 50, 100, 150 and 200 total stars; any further
		// rooms keep the threshold of 0 set by RoomInfo.ResetInfo.
		rooms[0].enable		= true;
		if(roomCount > 1)
		rooms[1].starForOpen	= 50;
		if(roomCount > 2)
		rooms[2].starForOpen	= 100;
		if(roomCount > 3)
		rooms[3].starForOpen	= 150;
		if(roomCount > 4)
		rooms[4].starForOpen	= 200;
	}

	/// <summary>
	/// Sums the per-room totals, which only UpdateInfo or a load refresh, so a level's stars count
	/// here only after SetLevelAsPassed.
	/// </summary>
	public virtual int	GetTotalStarCount()
	{
		int count = 0;
		for(int i = 0; i < roomCount; i++)
			count += rooms[i].star + rooms[i].timeStar;
		
		return count;
	}
	
	/// <summary>
	/// Unlike GetTotalStarCount, this reads the level records directly and does not depend on
	/// UpdateInfo.
	/// </summary>
	public virtual int	GetTotalTimeStarCount()
	{
		int count = 0;
		for(int i = 0; i < roomCount; i++)
			for(int j = 0; j < rooms[i].lCount; j++)
				count += rooms[i].levels[j].timeStar;
		
		return count;
	}
	
	public virtual int	GetTotalScoreInRoom(int roomId)
	{
		int count = 0;
		for(int j = 0; j < rooms[roomId].lCount; j++)
			count += rooms[roomId].levels[j].score;
		
		return count;
	}

	public virtual void UnlockRooms()
	{
		// Example: with 120 stars and thresholds 0, 50, 100, 150 and 200, rooms 0 to 2 are
		// enabled. EnableRoom saves on each call, so the file is rewritten once for every
		// qualifying room, including rooms already enabled.
		int starCount			= GetTotalStarCount();
		
		for(int i = 0; i < roomCount; i++){
			if(rooms[i].starForOpen <= starCount)
				EnableRoom(i);
		}
	}

	public virtual void EnableRoom(int roomId)
	{
		if(roomId >= 0 && roomId < roomCount)
		{
			rooms[roomId].enable	= true;
			SaveStatistic();
		}
	}
	
	public virtual void SetLevelEnable(int roomId, int levelId)
	{
		// State -1 marks a level as playable but not passed; 0 is the reset value and 1 means
		// passed, which IsRoomCleared checks for.
		rooms[roomId].levels[levelId].state		= -1;
		rooms[roomId].levels[levelId].isSet		= true;
		SaveStatistic();
	}

	public virtual void SetLevelAsPassed(int roomId, int lId, int sCount, int tsCount, float lTime, int lScore)
	{
		rooms[roomId].levels[lId].state		= 1;
		rooms[roomId].levels[lId].star		= sCount;
		rooms[roomId].levels[lId].timeStar	= tsCount;
		rooms[roomId].levels[lId].time		= lTime;
		rooms[roomId].levels[lId].score		= lScore;
		rooms[roomId].levels[lId].isSet		= true;
		
		// Refreshes the room's star totals so that GetTotalStarCount and UnlockRooms see the new
		// result.
		rooms[roomId].UpdateInfo();
		
		SaveStatistic();
	}

	public virtual bool IsRoomCleared(int roomId)
	{
		bool isPassed			= true;
		
		for(int i = 0; i < rooms[roomId].lCount; i++){
			// Stops at the first level whose state is not 1 and logs it; a room counts as cleared
			// only when all lCount levels are passed.
			if(rooms[roomId].levels[i].state != 1){
				isPassed		= false;
				Debug.Log("Room " + roomId.ToString() + " not cleared at level " + i.ToString() + " with state " + rooms[roomId].levels[i].state.ToString());
				break;
			}
		}
		
		return isPassed;
	}

	public virtual void SaveStatistic()
	{
		// The path is a plain concatenation, so any separator must come from GetDocumentsPath.
		// FileMode.Create truncates the old file, and the finally block closes both streams even
		// if a write throws.
		string fileFullPath = Global.GetDocumentsPath() + settingFile;
		
		FileStream file = new FileStream(fileFullPath, FileMode.Create);
		
		if (file != null)
		{
			BinaryWriter writer = new BinaryWriter(file);
			
			try
			{
				writer.Write(roomCount);
				for(int i = 0; i < roomCount; i++)
					rooms[i].Write(writer);
			}
			finally
			{
				writer.Close();
				file.Close();
			}
		}	
	}

	public virtual void LoadStatistic()
	{
		string fileFullPath		= Global.GetDocumentsPath() + settingFile;
		
		if(File.Exists(fileFullPath))
		{
			FileStream file			= new FileStream(fileFullPath, FileMode.Open);

			BinaryReader reader		= new BinaryReader(file);
			try
			{
				int	rCountInFile		= reader.ReadInt32();
				// A file with more rooms than the current count is read only up to roomCount; if
				// it has fewer, the remaining rooms keep the values set by ResetStatistic.
				if(rCountInFile > roomCount)
					rCountInFile		= roomCount;
				for(int i = 0; i < rCountInFile; i++)
					rooms[i].Read(reader);
			}
			catch(EndOfStreamException)
			{
				// A truncated file resets everything, which also discards the records already read
				// in this call.
				ResetStatistic();
			}
			finally
			{
				reader.Close();
				file.Close();
			}
		}
	}
}
