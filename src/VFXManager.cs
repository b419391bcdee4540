using UnityEngine;

/// <summary>
/// One-shot sounds on the AudioSource of the object tagged "vfx". The first instance survives
/// scene loads.
/// </summary>
public class VFXManager : MonoBehaviour
{
	public static VFXManager instance;

	public AudioClip heliIntro;
	public AudioClip powerup;
	public AudioClip explosion;
	public AudioClip shootTrigger;
	public AudioClip crash;
	public AudioClip hit;

	void Awake()
	{
		if (instance == null) 
		{
			instance = this;
			DontDestroyOnLoad (this);
		}
	}

	public void PlayHeliIntro() { Play (heliIntro); }
	public void PlayPowerup() { Play (powerup); }
	public void PlayExplosion() { Play (explosion); }
	public void PlayShootTrigger() { Play (shootTrigger); }
	public void PlayCrashSound() { Play (crash); }
	public void PlayHitSound() { Play (hit); }

	void Play(AudioClip clip)
	{
		GetComponent<AudioSource> ().PlayOneShot (clip);
	}
}
