/*
 * Plays and switches background music through one AudioSource and keeps music and effect levels
 * for an AudioMixer, surviving scene loads. PlayMusic(int) ignores a repeat of the current track
 * and fades the mixer's music level down and back up around a switch. PlayTheme plays one intro
 * track and then loops another. Volume values are cached in fields, pushed to the mixer and saved
 * through Data.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;

public class SoundManager: MonoBehaviour {
	public AudioClip[] tracks;
	public AudioSource musicSource;
	public AudioMixer audioMixer;
	private float currentMusicVol;						//Current volume level
	private float currentSoundVol;						//Current volume level
	/// <summary>
	/// -1 means no track is chosen; StopMusic resets to it so that the next PlayMusic(int) is never
	/// skipped as a repeat.
	/// </summary>
	private int currentTrack = -1;
	private bool settingsLoaded = false;
	private IEnumerator theme;
	
	public int CurrentTrack {
		get { return currentTrack; }
	}
	
	public void PlayMusic() {
		// Needs currentTrack to be a valid index, so it cannot follow StopMusic directly.
		musicSource.clip = tracks[currentTrack];
		musicSource.Play();
	}
	
	public void StopMusic() {
		musicSource.Stop();
		currentTrack = -1;
		// A theme still on its first track would otherwise start the second one.
		if (theme != null) {
			StopCoroutine(theme);
		}
	}
	
	public void PlayTheme() {
		theme = PlayingTheme();
		StartCoroutine(theme);
	}
	
	private IEnumerator PlayingTheme() {
		// tracks[1] plays once as an intro, and the loop waits for it to end before tracks[2]
		// starts looping.
		musicSource.loop = false;
		musicSource.clip = tracks[1];
		musicSource.Play();
		while (musicSource.isPlaying) {
			yield return null;
		}
		musicSource.loop = true;
		musicSource.clip = tracks[2];
		musicSource.Play();
	}
	public void PlayMusic(int trackIndex) {
		if (trackIndex != currentTrack) {
			currentTrack = trackIndex;
			if (musicSource.isPlaying) {
				StartCoroutine(SwitchTrack(trackIndex));
			} else {
				musicSource.clip = tracks[trackIndex];
				musicSource.Play();
			}
		}
	}
	
	private IEnumerator SwitchTrack(int trackIndex) {
		float currentLerpTime = 0f;
		float startLevel = currentMusicVol;
		float endLevel = -40f;
		float lerpTime = 0.5f;
		float perc;
		// When the music is already at or below -40 there is nothing to fade, so the clip is
		// swapped at once.
		if (endLevel < startLevel) {
			while (currentLerpTime < lerpTime) {
				// Unscaled time keeps the half-second fade running even when the time scale is
				// zero.
				currentLerpTime += Time.unscaledDeltaTime;
				if (currentLerpTime > lerpTime) {
					currentLerpTime = lerpTime;
				}
				perc = currentLerpTime / lerpTime; 
				audioMixer.SetFloat("volMusic", Mathf.Lerp(startLevel, endLevel, perc));
				yield return null;
			}
			musicSource.clip = tracks[trackIndex];
			musicSource.loop = true;
			musicSource.Play();
			currentLerpTime = 0f;
			startLevel = -40f;
			// Fades back up to the cached level, not to the mixer's current reading.
			endLevel = currentMusicVol;
			while (currentLerpTime < lerpTime) {
				currentLerpTime += Time.unscaledDeltaTime;
				if (currentLerpTime > lerpTime) {
					currentLerpTime = lerpTime;
				}
				perc = currentLerpTime / lerpTime; 
				audioMixer.SetFloat("volMusic", Mathf.Lerp(startLevel, endLevel, perc));
				yield return null;
			}
		} else {
			musicSource.clip = tracks[trackIndex];
			musicSource.Play();
			yield return null;
		}
		
		
		
	}
	
	public void LoadVolumeSettings () {
		// Loads only once, and only after Data has read its settings; earlier calls do nothing.
		if (!settingsLoaded && Data.settingsLoaded) {
			currentMusicVol = Data.GetMusicVolume();
			currentSoundVol = Data.GetSoundVolume();
			settingsLoaded = true;
			StartCoroutine(ReapplyVolumes());
		}
	}
	
	//Volume settings do not always take effect the first time, so they are applied again after short delays
	private IEnumerator ReapplyVolumes() {
		yield return new WaitForSeconds(0.3f);
		audioMixer.SetFloat("volMusic", currentMusicVol);		
		audioMixer.SetFloat("volSound", currentSoundVol);		
		yield return new WaitForSeconds(1f);
		audioMixer.SetFloat("volMusic", currentMusicVol);		
		audioMixer.SetFloat("volSound", currentSoundVol);
		yield return new WaitForSeconds(3f);
		audioMixer.SetFloat("volMusic", currentMusicVol);		
		audioMixer.SetFloat("volSound", currentSoundVol);
	}
	
	public void SaveVolumeSettings () {
		// Saves the cached levels, which come from the setters or from Data.
		Data.SaveVolume(GetMusicVolume(), GetSoundFXVolume());
	}
	
	private float GetMusicMixerVolume () {
		float value;
		audioMixer.GetFloat("volMusic", out value);
		return value;
	}
	
	public float GetMusicVolume () {
		return currentMusicVol;
	}
	
	public float GetSoundFXVolume () {
		return currentSoundVol;
	}
	
	public void SetMusicVolume (float value) {
		currentMusicVol = value;
		audioMixer.SetFloat("volMusic", currentMusicVol);
	}
	
	public void SetSoundFXVolume (float value) {
		currentSoundVol = value;
		audioMixer.SetFloat("volSound", currentSoundVol);
	}

	//On Awake
	private void Awake () {
		// Keeps this object, and so the playing music, alive across scene loads.
		DontDestroyOnLoad(gameObject);
		musicSource.loop = true;		
	}	
}
