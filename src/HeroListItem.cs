/*
 * Displays one hero row in a list. Assigning the id loads the hero's saved state and config
 * record, then fills name, level, stats, portrait and upgrade cost, and sets up the extra upgrade
 * buttons according to level. The upgrade handlers ask the hero manager to raise the level by 1,
 * 10, 100 or 1000. On success the row reloads, the parent list refreshes and a sound plays. Each
 * frame, an owned hero's creation timer progress is shown on the slider.
 */
using UnityEngine;
using BigIntegerLibrary;
using UnityEngine.UI;

public class HeroListItem : MonoBehaviour {
    [SerializeField]
    private Text _name;
    [SerializeField]
    private Text _level;
    [SerializeField]
    private Image _portrait;
    [SerializeField]
    private Slider _timerSlider;
    [SerializeField]
    private Text _hp;
    [SerializeField]
    private Text _attack;
    [SerializeField]
    private Text _speed;
    [SerializeField]
    private Button _upgradeButton;
    [SerializeField]
    private Text _upgradeCost;
    [SerializeField]
    private Button _upgradeButtonM1;
    [SerializeField]
    private Text _upgradeButtonTextM1;
    [SerializeField]
    private Button _upgradeButtonM2;
    [SerializeField]
    private Text _upgradeButtonTextM2;
    private BigInteger _upgradeCostCache;
    private AudioSource _audio;
    private SingleHeroInfo _infoCache;

    private int __id;
    /// <summary>
    /// Setting the id is what fills the row, and the cache is assigned first because LoadInfo reads
    /// it.
    /// </summary>
    public int _id {
        get {
            return __id;
        }
        set {
            __id = value;
            _infoCache = InfoCenter.instance.GetSingleHeroInfo (__id);
            LoadInfo ();
        }
    }

    private void Awake () {
        _audio = GetComponent<AudioSource> ();
    }

    /// <summary>
    /// The sound setting is read again each time the row is enabled, so a change made while the row
    /// was hidden applies the next time it is shown.
    /// </summary>
    private void OnEnable () {
        if (SoundLoad.instance._sfxIsOn) {
            _audio.mute = false;
        } else {
            _audio.mute = true;
        }
    }

    private void LoadInfo () {
        ConfigRecord heroConfig = ConfigCenter.instance.GetConfigTable ("Hero").GetRecord (__id);
        // For a hero not yet owned, hp and attack are shown for the next level, so saved level 0
        // shows level 1 stats, while the level label still shows the saved level.
        int level = _infoCache._level;
        if (!_infoCache._owned) {
            level++;
        }

        _name.text = heroConfig.GetString ("name");
        _level.text = "LV " + _infoCache._level.ToString ();
        _hp.text = NumberPrinter.GetNumberDisplay (HeroManager.instance.GetHp (heroConfig, level));
        _attack.text = NumberPrinter.GetNumberDisplay (HeroManager.instance.GetAttack (heroConfig, level));
        // The speed value is shown as a whole percentage, so 1.25 becomes "125".
        _speed.text = (heroConfig.GetDouble ("speed") * 100).ToString ("0.");
        _portrait.sprite = ResourceLoader.instance.GetHeroHeadIcon (heroConfig.GetString ("head_image"));

        // The cost is computed from the saved level, not from the adjusted level used for the
        // stats.
        _upgradeCostCache = (HeroManager.instance.GetUpgradeCost (heroConfig, _infoCache._level));
        _upgradeCost.text = NumberPrinter.GetNumberDisplay (_upgradeCostCache);
        LoadUpgradeButtons ();
        // This runs after the buttons are set up, and it enables or disables all three buttons
        // against the single-level cost cached above.
        CheckAffordable ();

        HeroManager.instance.CheckNewUnLock ();
    }

    public void CheckAffordable () {
        // If money exactly equals the cost, the upgrade counts as affordable.
        if (_upgradeCostCache > InfoCenter.instance._playerInfo._money) {
            _upgradeButton.interactable = false;
            _upgradeButtonM1.interactable = false;
            _upgradeButtonM2.interactable = false;
        } else {
            _upgradeButton.interactable = true;
            _upgradeButtonM1.interactable = true;
            _upgradeButtonM2.interactable = true;
        }
    }

    private void LoadUpgradeButtons () {
        // Above 130 both the x10 and x100 buttons show, from 21 to 130 only x10 shows, and at 20
        // or below neither shows, so level 131 gets both.
        if (_infoCache._level > 130) {
            //show x10 && x100
            SetButton (_upgradeButtonM1, _upgradeButtonTextM1, 10);
            SetButton (_upgradeButtonM2, _upgradeButtonTextM2, 100);
        } else if (_infoCache._level > 20) {
            //show x10
            SetButton (_upgradeButtonM1, _upgradeButtonTextM1, 10);
            _upgradeButtonM2.gameObject.SetActive (false);
        } else {
            //don't show them all;
            _upgradeButtonM1.gameObject.SetActive (false);
            _upgradeButtonM2.gameObject.SetActive (false);
        }
    }

    private void SetButton (Button button, Text text, int multiple) {
        button.gameObject.SetActive (true);
        // LoadInfo runs after every upgrade, and clearing listeners first stops handlers from
        // stacking, which would fire several upgrades per click.
        button.onClick.RemoveAllListeners ();
        // Any other multiple leaves the button shown with no listener and its text unchanged.
        if (multiple == 10) {
            button.onClick.AddListener (Upgrade10);
            text.text = "X10";
        } else if (multiple == 100) {
            button.onClick.AddListener (Upgrade100);
            text.text = "x100";
        } else if (multiple == 1000) {
            button.onClick.AddListener (Upgrade1000);
            text.text = "x1000";
        }
    }

    private void Update () {
        // The cache stays null until the id is assigned, and Update can run before that happens.
        if (_infoCache == null) {
            return;
        }
        if (_infoCache._owned) {
            // The slider shows elapsed timer over period, so a timer of 1.5 with a period of 3
            // gives 0.5.
            _timerSlider.value = HeroManager.instance.GetCreateTimer (_id) / HeroManager.instance.GetCreatePeriod (_id);
        }
    }
    /// <summary>
    /// upgrade X1
    /// </summary>
    public void Upgrade () {
        // Only when the manager reports success does the row reload, the parent list refresh and
        // the sound play.
        if (HeroManager.instance.Upgrade (__id, 1)) {
            LoadInfo ();
            // A HeroList component must exist on this object or one of its parents.
            GetComponentInParent<HeroList> ().UpdateList ();
            _audio.Play ();
            // Guide step 3 is completed by a successful single-level upgrade made while the guide
            // is still needed.
            if (PlayerManager.instance.NeedGuide () && InfoCenter.instance._playerInfo._guideStep == 3) {
                PlayerManager.instance.CompleteGuide (3);
            }
        }
    }

    public void Upgrade10 () {
        if (HeroManager.instance.Upgrade (__id, 10)) {
            LoadInfo ();
            GetComponentInParent<HeroList> ().UpdateList ();
            _audio.Play ();
        }
    }

    public void Upgrade100 () {
        if (HeroManager.instance.Upgrade (__id, 100)) {
            LoadInfo ();
            GetComponentInParent<HeroList> ().UpdateList ();
            _audio.Play ();
        }
    }

    public void Upgrade1000 () {
        if (HeroManager.instance.Upgrade (__id, 1000)) {
            LoadInfo ();
            GetComponentInParent<HeroList> ().UpdateList ();
            _audio.Play ();
        }
    }
}
