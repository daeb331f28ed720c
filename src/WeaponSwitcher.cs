/*
 * Shows the current and alternate weapon icons, looked up in the Weapon config table by ids from
 * the player manager. The alternate slot's parent is hidden when that id is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponSwitcher : MonoBehaviour {
    [SerializeField]
    private Image _currentWeapon;
    [SerializeField]
    private Image _alternateWeapon;
    [SerializeField]
    private AudioSource _audio;

    private void Awake () {
        // Whatever was assigned to the serialized field is replaced by the AudioSource on this
        // object.
        _audio = GetComponent<AudioSource> ();
    }

    private void Start () {
        UpdateSlots ();
    }

    public void PlaySwichiWeapon () {
        _audio.Play ();
    }

    public void UpdateSlots () {
        ConfigTable table = ConfigCenter.instance.GetConfigTable ("Weapon");
        int id = PlayerManager.instance.GetCurrentWeaponId ();
        ConfigRecord record = table.GetRecord (id);
        _currentWeapon.sprite = ResourceLoader.instance.GetWeaponIcon (record.GetString ("icon"));
        id = PlayerManager.instance.GetAlternateWeaponId ();
        // An id of 0 means there is no alternate weapon.
        if (id != 0) {
            record = table.GetRecord (id);
            _alternateWeapon.transform.parent.gameObject.SetActive (true);
            _alternateWeapon.sprite = ResourceLoader.instance.GetWeaponIcon (record.GetString ("icon"));
        } else {
            _alternateWeapon.transform.parent.gameObject.SetActive (false);
        }
    }

    public void Switch () {
        int id = PlayerManager.instance.GetAlternateWeaponId ();
        if (id == 0) {
            return;
        }
        // The icons are not refreshed here, and they change only when UpdateSlots is called again.
        PlayerManager.instance.SwitchCurrentSlot ();
    }
}
