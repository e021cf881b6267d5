/*
 * Static helpers that load a clip, loop flag and scaled volume into an AudioSource and start it,
 * returning without playing when the global AudioListener volume is zero or below.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour 
{
	public static float MasterVolume = 1.0f;
	public static float MusicVolume = 0.6f;
	
	public static void SetMasterVolume(float volume)
	{
		MasterVolume = volume;
	}

	public static void SetMusicVolume(float volume)
	{
		MusicVolume = volume;
	}
	
	public static void PlaySound(AudioClip clip, AudioSource source, bool loop, float volume)
	{
		if (AudioListener.volume <= 0f) { return; }
		
		source.clip = clip;
		// Effective volume is the requested volume times MasterVolume, so 0.5 with a master of 0.8
		// plays at 0.4.
		source.volume = volume * MasterVolume;
		source.loop = loop;
		source.Play();
	}

	public static void PlaySound(AudioClip clip, AudioSource source, bool loop)
	{
		if (AudioListener.volume <= 0f) { return; }
		
		PlaySound(clip, source, loop, 1f);
	}

	public static void PlayMusic(AudioClip clip, AudioSource source, bool loop, float volume)
	{
		if (AudioListener.volume <= 0f) { return; }
		
		source.clip = clip;
		// Music is scaled by both globals: with the defaults, a volume of 1 plays at 1 × 1 × 0.6 =
		// 0.6.
		source.volume = volume * MasterVolume * MusicVolume;
		source.loop = loop;
		source.Play();
	}
}
