/*
 * Holds one level's progress and serializes it as a fixed binary record: five 32-bit ints and one
 * float in field order, then a one-byte bool, 25 bytes in all. Write and Read must keep the same
 * field order, because nothing in the record marks where a field starts.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class LevelInfo
{
	public int id;
	
	public int state;
	public int star;
	public int timeStar;
	public float time;
	public int score;
	
	public bool isSet;
	
	public LevelInfo()
	{
		ResetInfo();
	}

	public virtual void ResetInfo()
	{
		id				= 0;
		
		state			= 0;
		star			= 0;
		timeStar		= 0;
		time			= 0;
		score			= 0;
		
		isSet			= false;
	}
	
	public virtual void Write(BinaryWriter writer)
	{
		writer.Write(this.id);
		writer.Write(this.state);
		writer.Write(this.star);
		writer.Write(this.timeStar);
		writer.Write(this.time);
		writer.Write(this.score);
		writer.Write(this.isSet);
	}
	
	public virtual void Read(BinaryReader reader)
	{
		id				= reader.ReadInt32();
		state			= reader.ReadInt32();
		star			= reader.ReadInt32();
		timeStar		= reader.ReadInt32();
		time			= reader.ReadSingle();
		score			= reader.ReadInt32();
		isSet			= reader.ReadBoolean();
	}
}
