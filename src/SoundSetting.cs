/*
 * Keeps the music and sound-effect toggles in step with PlayerPrefs and applies them to
 * SoundLoad's audio sources. OnEnable loads each toggle, treating a missing key as on, and the
 * click handlers store 1 or 0 and mute or unmute the matching sources.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundSetting : MonoBehaviour
{

    [SerializeField]
    Toggle _musicSet;
    [SerializeField]
    Toggle _sfxSet;


    /// <summary>
    /// Any stored value other than 0 counts as on.
    /// </summary>
    void OnEnable()
    {
        if (PlayerPrefs.HasKey("MUSIC"))
        {
            if (PlayerPrefs.GetInt("MUSIC") == 0)
            {
                _musicSet.isOn = false;
            }
            else
            {
                _musicSet.isOn = true;
            }
        }
        else
        {
            _musicSet.isOn = true;
        }

        if (PlayerPrefs.HasKey("SFX"))
        {
            if (PlayerPrefs.GetInt("SFX") == 0)
            {
                _sfxSet.isOn = false;
            }
            else
            {
                _sfxSet.isOn = true;
            }
        }
        else
        {
            _sfxSet.isOn = true;
        }
    }

    public void MusicSetClick()
    {
        if (_musicSet.isOn)
        {
            PlayerPrefs.SetInt("MUSIC", 1);
            SoundLoad.instance.GetMusic().mute = false;
            // The flags on SoundLoad record the choice alongside the mute state.
            SoundLoad.instance._musicIsOn = true;
        }
        else
        {
            PlayerPrefs.SetInt("MUSIC", 0);
            SoundLoad.instance.GetMusic().mute = true;
            SoundLoad.instance._musicIsOn = false;
        }
    }

    /// <summary>
    /// Every source except the music one is treated as a sound effect, so the two settings never
    /// mute each other's sources.
    /// </summary>
    public void SfxSetClick()
    {
        if (_sfxSet.isOn)
        {
            PlayerPrefs.SetInt("SFX", 1);
            foreach (AudioSource source in SoundLoad.instance.GetAudios())
            {
                if (source != SoundLoad.instance.GetMusic())
                {
                    source.mute = false;
                }
            }
            SoundLoad.instance._sfxIsOn = true;
        }
        else
        {
            PlayerPrefs.SetInt("SFX", 0);
            foreach (AudioSource source in SoundLoad.instance.GetAudios())
            {
                if (source != SoundLoad.instance.GetMusic())
                {
                    source.mute = true;
                }
            }
            SoundLoad.instance._sfxIsOn = false;
        }
    }
}
