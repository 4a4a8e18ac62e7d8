using UnityEngine;

/// <summary>
/// The background music and the sound effects, silent while muted (IsMute, kept in the prefs).
/// </summary>
public class AudioUtil
{
	private static AudioUtil instance;
	
	private AudioSource music;
	private AudioSource effects;
	private AudioClip[] soundEffects;
	
	public static AudioUtil GetInstance()
	{
		if (instance == null)
		{
			instance = new AudioUtil();
		}
		return instance;
	}
	
	/// <summary>
	/// Plays through two audio sources of an object of its own: the music and the effects.
	/// </summary>
	private AudioUtil()
	{
		GameObject audioObject = new GameObject("AudioUtil");
		music = audioObject.AddComponent<AudioSource>();
		music.loop = true;
		music.clip = Resources.Load("Sounds/background_music", typeof(AudioClip)) as AudioClip;
		effects = audioObject.AddComponent<AudioSource>();
		
		string[] names = System.Enum.GetNames(typeof(SoundEffectType));
		soundEffects = new AudioClip[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			soundEffects[i] = Resources.Load("Sounds/" + names[i], typeof(AudioClip)) as AudioClip;
		}
	}
	
	public bool IsMute
	{
		get { return PrefsUtil.GetBool(PrefName.IsMute, false); }
		set { PrefsUtil.SetBool(PrefName.IsMute, value); }
	}
	
	/// <summary>
	/// Starts the music from its beginning.
	/// </summary>
	public void PlayBackgroundMusic()
	{
		if (!IsMute)
		{
			music.Stop();
			music.Play();
		}
	}
	
	public void StopBackgroundMusic()
	{
		music.Stop();
	}
	
	/// <summary>
	/// Plays the music unless it is already playing.
	/// </summary>
	public void ContinueBackgroundMusic()
	{
		if (!IsMute && !music.isPlaying)
		{
			music.Play();
		}
	}
	
	public void PlaySoundEffect(SoundEffectType type)
	{
		if (!IsMute)
		{
			effects.PlayOneShot(soundEffects[(int)type]);
		}
	}
}
