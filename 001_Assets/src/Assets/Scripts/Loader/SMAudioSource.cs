using UnityEngine;

// Источник звука менеджера звуков
public class SMAudioSource
{
	public AudioSource audioSource;

	public AudioSourceType sourceType;

	// Занят: не отдаётся как свободный
	public bool busy;

	public SMAudioSource(GameObject owner)
	{
		audioSource = (AudioSource)owner.AddComponent(typeof(AudioSource));
	}

	public void ResetSource()
	{
		busy = false;
		sourceType = AudioSourceType.None;
		audioSource.clip = null;
	}
}
