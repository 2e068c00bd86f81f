using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays music and sound effects by clip name. Kept across scene loads, so the music goes on
/// through a restart.
/// </summary>
public class CAudioManager : MonoBehaviour
{
	private static CAudioManager instance = null;
	private static GameObject singletonGameObject = null;

	private Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();
	private AudioSource musicSource;
	private AudioSource soundFXSource;

	// Init Manager, must be call first
	public static void Init()
	{
		if(instance != null)
			return;

		singletonGameObject = new GameObject();
		instance = singletonGameObject.AddComponent<CAudioManager>();
		singletonGameObject.name = "CAudioManager";
		DontDestroyOnLoad(singletonGameObject);
	}

	public static CAudioManager Instance
	{
		get
		{
			if(instance == null)
				Init();
			return instance;
		}
	}

	void Awake()
	{
		musicSource = gameObject.AddComponent<AudioSource>();
		soundFXSource = gameObject.AddComponent<AudioSource>();
	}

	/// <summary>
	/// Every clip under both Resources folders, by its name.
	/// </summary>
	public void LoadAudioClip(string musicPath, string soundFXPath)
	{
		foreach(AudioClip clip in Resources.LoadAll<AudioClip>(musicPath))
			audioClips[clip.name] = clip;
		foreach(AudioClip clip in Resources.LoadAll<AudioClip>(soundFXPath))
			audioClips[clip.name] = clip;
	}

	public void PlayMusic(string name, bool loop)
	{
		AudioClip clip = GetAudioClip(name);
		if(clip == null)
			return;
		musicSource.clip = clip;
		musicSource.loop = loop;
		musicSource.Play();
	}

	public void PlaySoundFX(string name)
	{
		AudioClip clip = GetAudioClip(name);
		if(clip == null)
			return;
		soundFXSource.clip = clip;
		soundFXSource.Play();
	}

	/// <summary>
	/// Plays through a pooled 3D source at the position; the pool id is the sound's name, whose
	/// prefab under Resources/Prefabs/Audios holds an AudioSource.
	/// </summary>
	public void PlaySoundFX3D(string name, Vector3 position)
	{
		AudioClip clip = GetAudioClip(name);
		if(clip == null)
			return;
		AudioSource source = CPoolerManager.Instance.UseAudio3D(position, name).GetComponent<AudioSource>();
		source.clip = clip;
		source.Play();
	}

	private AudioClip GetAudioClip(string name)
	{
		AudioClip clip;
		if(!audioClips.TryGetValue(name, out clip))
			Debug.LogError("Audio clip not found: " + name);
		return clip;
	}
}
