using UnityEngine;

/*
 * The game's sound: one background music at a time and the effects, played through AudioSources
 * on an object that outlives the scenes. Music and effects can each be turned off; the choice is
 * kept in PlayerPrefs. Clips load from Resources/Sound.
 */
public static class BMSoundHelper
{
	static AudioSource	bgm;
	static AudioSource	sfx;

	public static bool EnableBGM
	{
		get { return PlayerPrefs.GetInt("EnableBGM", 1) == 1; }
		set
		{
			PlayerPrefs.SetInt("EnableBGM", value ? 1 : 0);
			if( !value )
				StopBGM();
		}
	}

	public static bool EnableSFX
	{
		get { return PlayerPrefs.GetInt("EnableSFX", 1) == 1; }
		set { PlayerPrefs.SetInt("EnableSFX", value ? 1 : 0); }
	}

	static AudioSource Source( ref AudioSource source, string name )
	{
		if( source == null )
		{
			var go = new GameObject("BMSoundHelper." + name);
			Object.DontDestroyOnLoad(go);
			source = go.AddComponent<AudioSource>();
		}
		return source;
	}

	static AudioClip Clip( string name )
	{
		return Resources.Load<AudioClip>("Sound/" + name);
	}

	public static void Play( string name, bool loop = false, float volume = 1f )
	{
		if( !EnableSFX )
			return;
		Source(ref sfx, "SFX").PlayOneShot(Clip(name), volume);
	}

	public static void PlayBGM( string name, float fadeTime = 0f, bool loop = true, bool restart = true )
	{
		if( !EnableBGM )
			return;
		AudioSource source = Source(ref bgm, "BGM");
		if( !restart && IsPlaying(name) )
			return;
		source.clip	= Clip(name);
		source.loop	= loop;
		source.Play();
	}

	public static void StopBGM( float delay = 0f, bool pause = false, float fadeTime = 0f )
	{
		if( bgm != null )
			bgm.Stop();
	}

	public static bool IsPlaying( string name )
	{
		return bgm != null && bgm.isPlaying && bgm.clip.name == name;
	}
}
