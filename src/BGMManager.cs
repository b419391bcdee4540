using UnityEngine;

/// <summary>
/// Background music on the AudioSource of the object tagged "bgm". The first instance survives
/// scene loads.
/// </summary>
public class BGMManager : MonoBehaviour
{
	public static BGMManager instance;

	public AudioClip gamePlayLoop;

	void Awake()
	{
		if (instance == null) 
		{
			instance = this;
			DontDestroyOnLoad (this);
		}
	}

	public void PlayGamePlayLoop()
	{
		AudioSource source = GetComponent<AudioSource> ();
		source.clip = gamePlayLoop;
		source.loop = true;
		source.Play ();
	}

	public void SetVolume(float volume)
	{
		GetComponent<AudioSource> ().volume = volume;
	}
}
