using UnityEngine;
using UnityEngine.UI;

public class Monitor : MonoBehaviour
{
    [SerializeField]
    private Slider _energyBar;

    private float _updateTimer;

    // Update is called once per frame
    void Update ()
    {
        // Reads the energy ratio only every 0.2 seconds.
        _updateTimer -= Time.deltaTime;
        if (_updateTimer <= 0)
        {
            _energyBar.value = (float)FeverManager.instance.GetEnergyRatio();
            _updateTimer = 0.2f;
        }
    }
}
