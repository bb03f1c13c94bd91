/*
 * Groups 25 LevelInfo records with the room's unlock data and star totals, and writes them as one
 * binary record of three ints, two bools and every level record: 12 + 2 + 25 × 25 = 639 bytes.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class RoomInfo
{
        public int starForOpen;
	
    	public int star;
    	public int timeStar;
    
    	public int lCount;
    	public LevelInfo[] levels;
	
	public bool enable;
    public bool opened;

	public RoomInfo()
	{
    		lCount		= 25;
    
    		levels		= new LevelInfo[lCount];
    
    		for (int l = 0; l < lCount; l++)
        		levels[l] = new LevelInfo();
    
		ResetInfo();
	}

	public virtual void ResetInfo()
	{
		starForOpen		= 0;
		star			= 0;
		timeStar		= 0;
		enable			= false;
		opened			= false;
		
		// Levels get ids 1 to 25, and only the first starts as set with state -1, so a fresh room
		// has exactly one playable level.
		for(int i = 0; i < lCount; i++){
			levels[i].ResetInfo();
			levels[i].id				= i + 1;
		}
		
		levels[0].isSet					= true;
		levels[0].state					= -1;
	}

	/// <summary>
	/// Recomputes the room totals from its levels; it must run after level stars change, because
	/// GetTotalStarCount reads these totals.
	/// </summary>
	public virtual void UpdateInfo()
	{
		int tStar			= 0;
		int tsStar			= 0;
		
		for(int i = 0; i < lCount; i++){
			tStar			+= levels[i].star;
			tsStar			+= levels[i].timeStar;
		}
		
		star				= tStar;
		timeStar			= tsStar;
	}
	
	public virtual void Write(BinaryWriter writer)
	{
		writer.Write(starForOpen);
			
		writer.Write(star);
		writer.Write(timeStar);
		
		writer.Write(enable);
		writer.Write(opened);
		
		for(int i = 0; i < lCount; i++)
        	levels[i].Write(writer);
	}
	
	public virtual void Read(BinaryReader reader)
	{
		starForOpen		= reader.ReadInt32();
		
		star			= reader.ReadInt32();
		timeStar		= reader.ReadInt32();
		
		enable			= reader.ReadBoolean();
		opened			= reader.ReadBoolean();
		
		// The level count is not stored in the file, so reading assumes the record was written
		// with the same lCount.
		for(int i = 0; i < lCount; i++)
        	levels[i].Read(reader);	
	}
}
