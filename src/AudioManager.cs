using UnityEngine;

/// <summary>
/// Holds the music and sound-effect volumes and plays sounds at them. Sound effects are one-shots
/// on the caller's source at sfxVolume; nothing plays while muted.
/// </summary>
public class AudioManager : Bribedex.Singleton<AudioManager>
{
	public static float musicVolume { get; set; } = 1f;
	public static float sfxVolume { get; set; } = 1f;

	private static bool muted;

	[SerializeField]
	private AudioSource audioSource;
	[SerializeField]
	private AudioClip buttonPressClip;

	/// <summary>
	/// Plays the source's clip once over whatever it is already playing.
	/// </summary>
	public static void PlaySFX(AudioSource source) {
		if (muted) {
			return;
		}
		source.PlayOneShot(source.clip, sfxVolume);
	}

	/// <summary>
	/// Plays the source as set up (a looping source keeps looping) at the sound-effect volume.
	/// </summary>
	public static void PlayAudioSource(AudioSource source) {
		source.volume = sfxVolume;
		source.mute = muted;
		source.Play();
	}

	public void Mute() {
		muted = true;
		ApplyMusic();
	}

	public void UnMute() {
		muted = false;
		ApplyMusic();
	}

	public void SetMusicVolume(float volume) {
		musicVolume = volume;
		ApplyMusic();
	}

	public void SetSFXVolume(float volume) {
		sfxVolume = volume;
	}

	public void PlayButtonPress() {
		audioSource.clip = buttonPressClip;
		PlaySFX(audioSource);
	}

	private static void ApplyMusic() {
		BGMPlayer player = BGMPlayer.Instance;
		if (player != null && player.bgmSource != null) {
			player.bgmSource.volume = musicVolume;
			player.bgmSource.mute = muted;
		}
	}
}
