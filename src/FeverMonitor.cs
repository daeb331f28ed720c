/*
 * Mirrors the fever state every frame. It fills a row of sliders from the fever level and ratio.
 * When the level differs from _currentLevel, it plays a matching clip on its own AudioSource and
 * changes the pitch of the main camera's background music. Storing the new level means each sound
 * fires once per change, not once per frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeverMonitor : MonoBehaviour
{
    [SerializeField]
    private Slider[] _sliders;

    [SerializeField]
    private AudioClip _fever1;
    [SerializeField]
    private AudioClip _fever2;
    [SerializeField]
    private AudioClip _fever3;
    [SerializeField]
    private AudioClip _outFever;

    private AudioSource _audio;
    private AudioSource _backgroundMusic;

    private int _currentLevel;

    void Awake()
    {
        _audio = GetComponent<AudioSource>();
        // Camera.main must exist and carry an AudioSource when Awake runs, or later pitch changes
        // fail.
        _backgroundMusic = Camera.main.gameObject.GetComponent<AudioSource>();
    }

    void Update()
    {
        int feverLevel = FeverManager.instance.GetFeverLevel();
        SetValue(feverLevel, FeverManager.instance.GetFeverRatio(feverLevel));

        if (_currentLevel != feverLevel)
        {
            // Any drop in level plays the out-of-fever clip, but the pitch returns to 1 only at
            // level 0, so a drop from 3 to 2 keeps pitch 2.
            if (_currentLevel > feverLevel) {
                _audio.clip = _outFever;
                if (feverLevel == 0)
                {
                    _backgroundMusic.pitch = 1;
                }
            }
            else if (feverLevel == 1) {
                _audio.clip = _fever1;
                _backgroundMusic.pitch = 1.2f;
            }
            else if (feverLevel == 2) {
                _audio.clip = _fever2;
                _backgroundMusic.pitch = 1.5f;
            }
            else {
                // Any rise to a level above 2 uses the third clip and pitch 2.
                _audio.clip = _fever3;
                _backgroundMusic.pitch = 2;
            }
            
            _audio.Play();
            _currentLevel = feverLevel;
        }
    }

    /// <summary>
    /// Sliders below the level are full, the slider at the level shows the ratio, and those above
    /// it are empty; level 1 with ratio 0.4 over three sliders gives 1, 0.4, 0.
    /// </summary>
    public void SetValue(float feverLevel, float ratio)
    {
        for (var i = 0; i < _sliders.Length; i++)
        {
            if (i < feverLevel)
            {
                _sliders[i].value = 1;
            }
            else if (i == feverLevel)
            {
                _sliders[i].value = ratio;
            }
            else
            {
                _sliders[i].value = 0;
            }
        }
    }
}
