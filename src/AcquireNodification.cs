/*
 * Pop-up that announces an acquired item. SetContent fills the text and icon, shows the panel and,
 * after a frame, tweens it from its scene position to the screen centre. When that finishes, it
 * holds for two seconds and slides out. It then returns to its start position, hides itself and
 * asks RecordManager to update its queue.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class AcquireNodification : MonoBehaviour {

    [SerializeField] private Text _aquireDescription;

    [SerializeField] private Image _iconImage;
    [SerializeField] private GameObject _weaponIcon;
    [SerializeField] private Image _iconWeapin;
    [SerializeField] private Image _iconFrame;

    private Vector3 _initPos;
    private Vector3 _stayPos;
    private Vector3 _outPos;

    public bool isDisplaying;

	// Use this for initialization
	void Awake () {
        _initPos = this.gameObject.transform.position;

        // The exit point mirrors the start horizontally across the screen: a start x of -300 on a
        // 1080-wide screen gives 1380.
        _outPos = new Vector3(Screen.width - _initPos.x, _initPos.y, _initPos.z);
        _stayPos = new Vector3(Screen.width / 2, _initPos.y, _initPos.z);

        // Hidden until SetContent; the route is captured first, so the panel's placement in the
        // scene decides where it starts.
        this.gameObject.SetActive(false);
	}

    public void SetContent(string aquireDescription, Sprite icon = null,Sprite frame = null)
    {
        this.gameObject.SetActive(true);
        
        // Passing a frame selects the weapon layout, which puts the icon inside that frame;
        // otherwise the plain icon image is used.
        if (frame != null)
        {
            _weaponIcon.SetActive(true);
            _iconImage.gameObject.SetActive(false);
            _iconWeapin.sprite = icon;
            _iconFrame.sprite = frame;
        }
        else
        {
            _weaponIcon.SetActive(false);
            _iconImage.gameObject.SetActive(true);
            _iconImage.sprite = icon;
        }
        _aquireDescription.text = aquireDescription;

        StartCoroutine(SetDialogIn()); 
    }

    IEnumerator SetDialogIn()
    {
        yield return new WaitForEndOfFrame();
        
        iTween.MoveTo(this.gameObject, iTween.Hash(
            "position",_stayPos,
            "time",2,
            "oncomplete","onDialogIn",
            "oncompletetarget",this.gameObject,
            "oncompleteparams",this.gameObject.name,
            "easetype",iTween.EaseType.easeOutElastic));
    }

    void onDialogIn()
    {
        StartCoroutine(SetDialogOut());
    }

    void onDialogOut()
    {
        this.gameObject.transform.position = _initPos;
        isDisplaying = false;
        this.gameObject.SetActive(false);
        RecordManager.instance.UpdateAquireQueur();
    }

    IEnumerator SetDialogOut()
    {
        yield return new WaitForEndOfFrame();

        // The delay keeps the panel at the centre for two seconds before the two-second slide out.
        iTween.MoveTo(this.gameObject, iTween.Hash(
            "delay",2f,
            "position", _outPos,
            "time", 2f,
            "oncomplete", "onDialogOut",
            "oncompletetarget", this.gameObject,
            "oncompleteparams",this.gameObject.name,
            "easetype", iTween.EaseType.easeInQuint));
    }
}
