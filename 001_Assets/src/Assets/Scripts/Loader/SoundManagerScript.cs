/*
 * Keeps a persistent singleton pool of ten audio sources on one game object. Sounds are loaded by
 * name from Resources under soundPath and played on the first source that is neither playing nor
 * reserved. Start reserves two sources for music. ChangeMusicTo swaps between those two, and
 * FixedUpdate crossfades their volumes over the requested time. The Global gain flags decide
 * whether a sound or music type is muted, and a muted type is never started.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundManagerScript : MonoBehaviour
{
	private int sourceCount = 10;

	/// <summary>
	/// Only one instance lives: Awake destroys any later copy, and the first copy survives scene
	/// loads.
	/// </summary>
	[NonSerialized]
	private static SoundManagerScript instance;

	private SMAudioSource[] sources;

	private SMAudioSource musicSource1;

	private SMAudioSource musicSource2;

	private SMAudioSource activeSource;

	private SMAudioSource inactiveSource;

	/// <summary>
	/// Toggled by each ChangeMusicTo; the first call selects musicSource1.
	/// </summary>
	private bool currentMusicSourceIsFirst;

	private bool switchingMusic;

	private float changeMusicTime;

	private float currentChangeMusicTime;

	private int trackId;

	private float timeToUpdate;

	private string soundPath = "Sound/";

	public SoundManagerScript()
	{
		sourceCount = 10;
		soundPath = "Sound/";
	}

	public static SoundManagerScript GetInstance()
	{
		return instance;
	}

	public virtual void Awake()
	{
		if (instance != null && instance != this)
		{
			UnityEngine.Object.Destroy(gameObject);
			return;
		}
		instance = this;
		sources = new SMAudioSource[sourceCount];
		int i = 0;
		int count = sourceCount;
		while (i < count)
		{
			sources[i] = new SMAudioSource(gameObject);
			i++;
		}
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	public virtual void OnDestroy()
	{
		// After destruction the pool is empty, so every loop over sources finds nothing.
		sources = new SMAudioSource[0];
	}

	public virtual void Start()
	{
		timeToUpdate = 0f;
		trackId = 1;
		// Reserving marks the sources busy, so GetFreeSource never hands them out for effects.
		// This needs the pool built in Awake.
		musicSource1 = GetFreeSource(true);
		musicSource2 = GetFreeSource(true);
	}

	public virtual bool PlayingMusic()
	{
		return activeSource != null && activeSource.audioSource.isPlaying;
	}

	public virtual void StopMusic()
	{
		if (musicSource1 != null)
		{
			musicSource1.audioSource.Stop();
		}
		if (musicSource2 != null)
		{
			musicSource2.audioSource.Stop();
		}
	}

	public virtual void ChangeMusicTo(string soundFile, float switchTime)
	{
		changeMusicTime = switchTime;
		currentChangeMusicTime = 0f;
		switchingMusic = true;
		currentMusicSourceIsFirst = !currentMusicSourceIsFirst;
		if (currentMusicSourceIsFirst)
		{
			activeSource = musicSource1;
			inactiveSource = musicSource2;
		}
		else
		{
			activeSource = musicSource2;
			inactiveSource = musicSource1;
		}
		// This overload does not add soundPath, so it is added here. Volume is set to 0 after
		// PlayClip sets it to 1, so the new track fades in from silence.
		PlaySound(soundPath + soundFile, activeSource, AudioSourceType.Music, true);
		activeSource.audioSource.volume = 0f;
	}

	public virtual void UpdateMusic()
	{
		if (switchingMusic)
		{
			currentChangeMusicTime += Time.deltaTime;
			// When the elapsed time reaches switchTime, the new track is set to full volume and
			// the old one stops; a switchTime of 0 ends on the first update.
			if (!(currentChangeMusicTime < changeMusicTime))
			{
				switchingMusic = false;
				activeSource.audioSource.volume = 1f;
				inactiveSource.audioSource.Stop();
			}
			else
			{
				// Linear crossfade, e.g. switchTime 2 at 0.5 s gives the new track 0.25 and the
				// old track 0.75.
				float progress = currentChangeMusicTime / changeMusicTime;
				activeSource.audioSource.volume = progress;
				inactiveSource.audioSource.volume = 1f - progress;
			}
		}
	}

	/// <summary>
	/// Inside FixedUpdate, Time.deltaTime is the fixed timestep, so the fade advances by fixed
	/// steps.
	/// </summary>
	public virtual void FixedUpdate()
	{
		UpdateMusic();
	}

	/// <summary>
	/// Only affects sources whose last played type matches; PlayClip sets that type.
	/// </summary>
	public virtual void SetMute(bool muteValue, AudioSourceType sourceType)
	{
		SMAudioSource[] array = sources;
		int i = 0;
		int count = array.Length;
		while (i < count)
		{
			SMAudioSource source = array[i];
			if (source.sourceType == sourceType)
			{
				source.audioSource.mute = muteValue;
			}
			i++;
		}
	}

	/// <summary>
	/// A type is muted when its Global gain flag is false; any other type is never muted.
	/// </summary>
	public virtual bool GetMuteValue(AudioSourceType sourceType)
	{
		bool result = false;
		switch (sourceType)
		{
		case AudioSourceType.Sound:
			result = !Global.sfxGain;
			break;
		case AudioSourceType.Music:
			result = !Global.musicGain;
			break;
		}
		return result;
	}

	public virtual void StopSource(SMAudioSource source)
	{
		if (source != null)
		{
			source.audioSource.Stop();
		}
	}

	public virtual void PlaySource(SMAudioSource source)
	{
		if (source != null)
		{
			source.audioSource.Play();
		}
	}

	public virtual bool ExistSource(SMAudioSource source)
	{
		SMAudioSource[] array = sources;
		int i = 0;
		int count = array.Length;
		while (i < count)
		{
			if (object.Equals(array[i], source))
			{
				return true;
			}
			i++;
		}
		return false;
	}

	public virtual void FreeSource(SMAudioSource source)
	{
		if (ExistSource(source))
		{
			source.audioSource.Stop();
			source.ResetSource();
		}
	}

	/// <summary>
	/// AudioSourceType.None stops every source in the pool.
	/// </summary>
	public virtual void StopSources(AudioSourceType sourceType)
	{
		SMAudioSource[] array = sources;
		int i = 0;
		int count = array.Length;
		while (i < count)
		{
			SMAudioSource source = array[i];
			if (source.sourceType == sourceType || sourceType == AudioSourceType.None)
			{
				StopSource(source);
			}
			i++;
		}
	}

	/// <summary>
	/// Returns null when all ten sources are playing or reserved. With setBusy false, the source is
	/// returned without being reserved.
	/// </summary>
	public virtual SMAudioSource GetFreeSource(bool setBusy)
	{
		SMAudioSource[] array = sources;
		int i = 0;
		int count = array.Length;
		while (i < count)
		{
			SMAudioSource source = array[i];
			if (!source.audioSource.isPlaying && !source.busy)
			{
				source.busy = setBusy;
				return source;
			}
			i++;
		}
		return null;
	}

	public virtual string GetRandomName(string filePrefix, int startId, int count)
	{
		// Random.Range on ints excludes the upper bound, so prefix "x" with startId 1 and count 3
		// gives x1, x2 or x3.
		return filePrefix + UnityEngine.Random.Range(startId, startId + count);
	}

	public virtual bool Playing(string soundFile)
	{
		SMAudioSource[] array = sources;
		int i = 0;
		int count = array.Length;
		while (i < count)
		{
			SMAudioSource source = array[i];
			// Clip names are asset names without folders, so soundFile must be the bare name.
			if (source.audioSource.clip && source.audioSource.clip.name == soundFile && source.audioSource.isPlaying)
			{
				return true;
			}
			i++;
		}
		return false;
	}

	public virtual void StopSound(string soundFile)
	{
		SMAudioSource[] array = sources;
		int i = 0;
		int count = array.Length;
		while (i < count)
		{
			SMAudioSource source = array[i];
			// Stops only the first source holding that clip.
			if (source.audioSource.clip && source.audioSource.clip.name == soundFile)
			{
				StopSource(source);
				break;
			}
			i++;
		}
	}

	public virtual SMAudioSource PlaySound(string soundFile, AudioSourceType sourceType = AudioSourceType.Sound, bool looping = false)
	{
		AudioClip audioClip = Resources.Load(soundPath + soundFile) as AudioClip;
		// Returns null if the clip is missing. It can also return null when no source is free, or
		// return a source that did not play because the type is muted.
		return (!audioClip) ? null : PlayClip(audioClip, sourceType, looping);
	}

	public virtual SMAudioSource PlaySound(string soundFile, AudioSourceType sourceType, float volume, bool looping)
	{
		AudioClip audioClip = Resources.Load(soundPath + soundFile) as AudioClip;
		if (!audioClip)
		{
			return null;
		}
		SMAudioSource source = PlayClip(audioClip, sourceType, looping);
		if (source != null)
		{
			source.audioSource.volume = volume;
		}
		return source;
	}

	public virtual void PlaySound(string soundFile, SMAudioSource aSource, AudioSourceType sourceType, bool looping)
	{
		// The path is used as given, without soundPath.
		AudioClip audioClip = Resources.Load(soundFile) as AudioClip;
		if (audioClip)
		{
			PlayClip(audioClip, aSource, sourceType, looping);
		}
	}

	public virtual void PlayClip(AudioClip aClip, SMAudioSource aSource, AudioSourceType sourceType, bool looping)
	{
		// Does nothing for a muted type, a null source or a missing clip.
		if (!GetMuteValue(sourceType) && aSource != null && aClip)
		{
			aSource.sourceType = sourceType;
			aSource.audioSource.clip = aClip;
			aSource.audioSource.volume = 1f;
			aSource.audioSource.loop = looping;
			aSource.audioSource.Play();
		}
	}

	public virtual SMAudioSource PlayClip(AudioClip aClip, AudioSourceType sourceType, bool looping)
	{
		SMAudioSource freeSource = GetFreeSource(false);
		PlayClip(aClip, freeSource, sourceType, looping);
		return freeSource;
	}

	public virtual void Main()
	{
	}
}
