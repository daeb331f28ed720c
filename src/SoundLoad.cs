/*
 * Restores the saved music and sound-effect mute choices from PlayerPrefs when the object wakes,
 * then exposes the sources and on/off flags through a static instance.
 */
using UnityEngine;

public class SoundLoad : MonoBehaviour
{

	public static SoundLoad instance;
	AudioSource[] audios;
	AudioSource music;

	void Awake()
	{
	instance = this;
		// Only sources present at Awake are collected, so ones created later are never muted here.
		audios = FindObjectsOfType<AudioSource> ();
		music = this.gameObject.GetComponent<AudioSource> ();

		
			// A missing key counts as on.
			if (PlayerPrefs.HasKey ("MUSIC")) {
				if (PlayerPrefs.GetInt ("MUSIC") == 0) {
					music.mute = true;
					_musicIsOn = false;
				} else if (PlayerPrefs.GetInt ("MUSIC") == 1) {
					_musicIsOn = true;
				}
			} else {
				_musicIsOn = true;
			}
		
			if (PlayerPrefs.HasKey ("SFX")) {
				if (PlayerPrefs.GetInt ("SFX") == 0) {
					foreach (AudioSource a in audios) {
						// The music source is skipped so muting effects leaves music alone.
						if (a != music) {
							a.mute = true;
							_sfxIsOn = false;
						}
					}
				} else if (PlayerPrefs.GetInt ("SFX") == 1) {
					_sfxIsOn = true;
				}
			} else {
				_sfxIsOn = true;
			}
		
		



	}

	public AudioSource[] GetAudios()
	{
		return audios;
	}

	public AudioSource GetMusic()
	{
		return music;
	}

	public bool _sfxIsOn;
	public bool _musicIsOn;
}
