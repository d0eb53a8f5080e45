/*
 * Keeps its object alive across scene loads and plays the menu clip through its audio source when
 * asked.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {

	public AudioClip menuMusic;
	public AudioSource music;
	
	void Awake(){
		DontDestroyOnLoad (this.gameObject);
	}

	public void PlayMusic () {
		music.clip = menuMusic;
		music.Play ();
	}
}
