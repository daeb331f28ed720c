/*
 * Shows a smoothed frames-per-second reading in the Text on the same object, refreshed every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour
{
    Text _label;

    float _deltaTime = 0.0f;

    void Awake()
    {
        _label = GetComponent<Text>();
    }

    void Update ()
    {
        // Each frame moves the stored frame time 10% toward the latest delta, so at a steady 60
        // fps it settles near 0.0167 s.
        _deltaTime += (Time.deltaTime - _deltaTime) * 0.1f;
        float fps = 1.0f / _deltaTime;
        _label.text = string.Format("FPS: {0}", fps);
    }
}
