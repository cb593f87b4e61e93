using UnityEngine;

/// <summary>
/// The source background music plays on, started at the stored music volume.
/// </summary>
public class BGMPlayer : Bribedex.Singleton<BGMPlayer>
{
	public AudioSource bgmSource;

	void Awake() {
		bgmSource.volume = AudioManager.musicVolume;
	}
}
