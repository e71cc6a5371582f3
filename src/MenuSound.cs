/*
 * Inspector-configured menu clip. SetSource must run before Play, and Play reapplies volume and
 * pitch on every call.
 */
using UnityEngine;

[System.Serializable]
public class MenuSound
{
	public MenuSoundIndex soundIndex;
	public AudioClip clip;

	[Range(0f, 1f)] public float volume = 0.7f;
	[Range(0.5f, 1.5f)] public float pitch = 1f;

	private AudioSource source;

	public void SetSource(AudioSource _source)
	{
		source = _source;
		source.clip = clip;
	}

	public void Play()
	{
		source.volume = volume;
		source.pitch = pitch;
		
		source.Play();
	}
}
