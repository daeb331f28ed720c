/*
 * One weapon cell in the player menu. SetId or UpdateStatus derive its status from the weapon bag
 * and equipped slots, and draw the icon, class frame, new marker and selection mark from the
 * Weapon config table. A short tap raises ClickEvent. Holding the pointer for _tipDisplayThreshold
 * seconds instead fills the shared tooltip with this weapon's details, shows it beside the cell,
 * and swallows the click that ends the press. Pointer events, Update and the tooltip methods share
 * the timer and flag fields, so their resets must stay in step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System;

public class WeaponItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    // Event
    public delegate void WeaponItemClickCallback(WeaponItem item);
    public event WeaponItemClickCallback ClickEvent;

    // Dynamic params
    public enum Status
    {
        NotAcquired,
        Acquired,
        Equiped
    }

    public Status _status
    {
        get;
        private set;
    }

    public int _id
    {
        get;
        private set;
    }

    // Inspector assigned
    [SerializeField]
    private Image _icon;

    [SerializeField]
    private GameObject _newWeapon;

    [SerializeField]
    private Image _frame;

    [SerializeField]
    private Image _selected;

    // Tool tip
    [SerializeField]
    private float _tipDisplayThreshold = 0.5f;
    /// <summary>
    /// The timer starts on pointer down, advances in Update, and stops when the tooltip shows or
    /// the pointer lifts.
    /// </summary>
    private bool _tipDisplayTimerStarted = false;
    private float _tipDisplayTimer = 0.0f;
    /// <summary>
    /// Set from the moment the tooltip shows until the next pointer down; OnClick checks it.
    /// </summary>
    private bool _tipDisplayed = false;
    private GameObject _weaponTip = null;

    private string _range;
    private string _damage;
    private string _class;
    private List<string> _attributes;
    private string _funnyDescription;
    private string _name;
    
	void Start ()
    {
        // The tooltip is one shared object found by scene path; Transform.Find finds it also while
        // it is hidden.
        _weaponTip = GameObject.Find("Canvas/MenuGroup/PlayerMenu").transform.Find("Tip").gameObject;
        _attributes = new List<string>();
    }

    public void SetId(int id, bool isNew = false)
    {
        _id = id;
        UpdateStatus(isNew);
    }

    public void UpdateStatus(bool isNew= false)
    {
        // Status is recomputed from scratch on each call: not in the bag gives NotAcquired,
        // otherwise Acquired, and the slot check below may then raise it to Equiped.
        if (!(InfoCenter.instance._playerInfo._weaponBag.Contains(_id)))
        {
            _status = Status.NotAcquired;
        }
        else
        {
            _status = Status.Acquired;
        }

        var weaponRecord = ConfigCenter.instance.GetConfigTable("Weapon").GetRecord(_id);

        // The icon is replaced only for acquired weapons; otherwise it keeps the sprite it already
        // has.
        if(_status == Status.Acquired)
        {
            _icon.sprite = ResourceLoader.instance.GetWeaponIcon(weaponRecord.GetString("icon"));
        }

        _frame.sprite = ResourceLoader.instance.GetWeaponFrame(weaponRecord.GetInteger("class"));

        if (isNew) 
        {
            _newWeapon.SetActive(true);
        }
		else
		{
			_newWeapon.SetActive(false);
		}

        // Check if it's been selected
        var equips = InfoCenter.instance._playerInfo._weaponSlots;
        for (int i = 0; i < equips.Length; i++) 
        {
            // Any slot holding this id marks the weapon Equiped, even when it is not in the bag,
            // and shows the selection mark.
            if (equips [i] == _id) 
            {
                _status = Status.Equiped;
                _selected.gameObject.SetActive (true);
                break;
            } 
        }
        if (_status != Status.Equiped) {
            _selected.gameObject.SetActive (false);
        }
    }

    public void HideSelectedMark()
    {
        _selected.gameObject.SetActive(false);
    }

    public void OnClick()
    {
        // A press that showed the tooltip ends in a click that is ignored here.
        if(_tipDisplayed == true)
        {
            return;
        }

        if(ClickEvent != null)
        {
            ClickEvent(this);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Each press restarts the hold timer and clears the shown flag, so a fresh tap can click
        // again.
        _tipDisplayTimerStarted = true;
        _tipDisplayed = false;
        _tipDisplayTimer = 0.0f;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_tipDisplayed == true)
        {
            HideToolTip();
        }

        _tipDisplayTimerStarted = false;
    }
		
	void Update ()
    {
        if (_tipDisplayTimerStarted == true)
        {
            _tipDisplayTimer = _tipDisplayTimer + Time.deltaTime;
            // With the default 0.5 s threshold at 60 frames a second, the tooltip appears on about
            // the 30th frame. ShowToolTip stops the timer, so it shows once per press.
            if (_tipDisplayTimer >= _tipDisplayThreshold)
            {
                ShowToolTip();
                _tipDisplayed = true;
            }
        }
	}

    IEnumerator SetTipPosition()
    {
        // Waits for the end of the frame so the tip's rect reflects the content set just before.
        yield return new WaitForEndOfFrame();
        var width = Screen.width;
        var height = Screen.height;
        var designWidth = MenuGroup._desighWidth;
        var designHeight = MenuGroup._desighHeight;
        var widthScale = width / designWidth;
        var heightScale = height / designHeight;
        var tipWidth = _weaponTip.GetComponent<RectTransform>().rect.width;
        var tipHeitht = _weaponTip.GetComponent<RectTransform>().rect.height;

        // Getting my width and height
        
        GridLayoutGroup gl = gameObject.GetComponentInParent<GridLayoutGroup>();
        float myWidth = 0.0f;
        float myHeitht = 0.0f;
        if(gl!= null)
        {
            myWidth = gl.cellSize.x;
            myHeitht = gl.cellSize.y;
        }
        else
        {
            RectTransform rt = transform.parent.gameObject.GetComponent<RectTransform>();
            if(rt!=null)
            {
                myWidth = rt.rect.width;
                myHeitht = rt.rect.height;
            }
        }

        // Adjust position to ensure it's displayed fully
        if (_weaponTip.transform.position.x  <= width * 0.6)
        {
            // The tip starts at the cell's position; in the left 60% of the screen it moves right
            // by half its scaled width.
            _weaponTip.transform.position = new Vector3 (transform.position.x   + tipWidth*widthScale/2,
                transform.position.y,
                transform.position.z);
        }
        if (_weaponTip.transform.position.x  >= width * 0.6)
        {
            // This test reads the moved x, so a shift that crosses 60% flips the tip to the left.
            // For example, width 1000, cell x 550 and tip width 200 at scale 1 give 650, then 450.
            _weaponTip.transform.position = new Vector3 (transform.position.x   - tipWidth * widthScale / 2,
                transform.position.y,
                transform.position.z);
        }
        // Adjust position to ensure it's displayed fully
        if (_weaponTip.transform.position.y + tipHeitht/ 2 > height)
        {
            // If the top edge (y plus half the unscaled height) passes the screen height, the tip
            // moves down by the overshoot, measured with the scaled half height, relative to the
            // cell's y.
            _weaponTip.transform.position = new Vector3(_weaponTip.transform.position.x,
                transform.position.y + (height - (_weaponTip.transform.position.y+tipHeitht * widthScale / 2)),
                transform.position.z);
        }
        // Adjust position to ensure it's displayed fully
        if (_weaponTip.transform.position.y  - tipHeitht / 2 < 50 * widthScale)
        {
            // A bottom edge below 50 design units scaled by widthScale lifts the tip to the cell's
            // y plus that margin plus half its scaled height.
            _weaponTip.transform.position = new Vector3(_weaponTip.transform.position.x,
                transform.position.y + (50 * widthScale + tipHeitht * widthScale / 2),
                transform.position.z);
        }
    }

    void HideToolTip()
    {
        // _tipDisplayed stays set until the next press, so the click that ends this press is ignored.
        // RectTransform may have been destroyed when it is called
        if(_weaponTip != null)
        {
            _weaponTip.SetActive(false);
        }
    }

    void ShowToolTip()
    {
        // Stopping the timer here keeps Update from calling this again each frame while the press
        // continues.
        _tipDisplayTimerStarted = false;
        _tipDisplayed = true;

        // RectTransform may have been destroyed when it is called
        if (_weaponTip != null)
        {
            // The text is rebuilt before SetContent, and the position is set before the coroutine
            // adjusts it.
            GetDisplayMessage();
            _weaponTip.SetActive(true);
            _weaponTip.transform.position = gameObject.transform.position;
            var weaponTip = _weaponTip.GetComponent<WeaponTip>();
            weaponTip.SetContent(_icon.sprite, _frame.sprite, _name, _class, _damage, _range, _attributes, _funnyDescription);

            StartCoroutine(SetTipPosition());
        }
    }

    public void GetDisplayMessage()
    {
        List<ConfigRecord> weaponFeverAttributes = new List<ConfigRecord>();
        var weaponRecord = ConfigCenter.instance.GetConfigTable("Weapon").GetRecord(_id);

        // Damage
        _damage = weaponRecord.GetString("damage");
        // Range
        string targetCountText = "单";
        // A target count of 1 gives the single-target word, 2 gives the digit 2, and anything else
        // gives the word for many, wrapped in a fixed phrase.
        int targetCount = weaponRecord.GetInteger("target_count");
        switch (targetCount)
        {
            case 1:
                targetCountText = "单";
                break;
            case 2:
                targetCountText = "2";
                break;
            default:
                targetCountText = "多";
                break;
        }
        _range = "攻击" + targetCountText + "个目标";

        // Class
        _class = GetWeaponClass(weaponRecord.GetInteger("class")) + weaponRecord.GetString("type_name");

        // Name
        _name = weaponRecord.GetString("name");

        // Funny description
        _funnyDescription = weaponRecord.GetString("description");

        // Fever attributes
        weaponFeverAttributes.Clear();
        var weaponFeverAttributeTable = ConfigCenter.instance.GetConfigTable("WeaponFeverAttribute");
        // Reads columns fever_attr1 up to the configured maximum; an id of 0 marks an empty slot
        // and is skipped.
        for (int i = 1; i <= (int)ConfigCenter.instance.GetCommonConfig("weapon_fever_attribute_count_max"); i++)
        {
            int attributeId = weaponRecord.GetInteger("fever_attr" + i);
            if (attributeId != 0) 
            {
                weaponFeverAttributes.Add(weaponFeverAttributeTable.GetRecord(attributeId));
            } 
        }
            
        // The descriptions
        _attributes.Clear();
        foreach (var record in weaponFeverAttributes)
        {
            // Each record is looked up again by its own id, and its description is used as a
            // format string with the three integer parameters as {0} to {2}. For example, "+{0}%
            // for {1}s" with 10 and 3 gives "+10% for 3s".
            var idx = record.GetInteger("id");
            var attributeRecord = ConfigCenter.instance.GetConfigTable("WeaponFeverAttribute").GetRecord(idx);
            var bufferDes = attributeRecord.GetString("description");
            var p1 = attributeRecord.GetInteger("des_para1").ToString();
            var p2 = attributeRecord.GetInteger("des_para2").ToString();
            var p3 = attributeRecord.GetInteger("des_para3").ToString();
            var bufferStr = string.Format(bufferDes, p1, p2, p3);

            _attributes.Add(bufferStr);
        }
    }

    // 获得武器品质
    public string GetWeaponClass(int classType)  
    {
        // Maps WeaponClass values to class labels; an unknown value returns an empty string, so
        // _class holds just the type name.
        if  (classType == (int)WeaponClass.Normal) 
        {
            return "普通";
        } 
        else if (classType == (int)WeaponClass.Fine) 
        {
            return "精良";
        } 
        else if (classType == (int)WeaponClass.Rare) 
        {
            return "罕见";
        } 
        else if (classType == (int)WeaponClass.Epic) 
        {
            return "稀有";
        } 
        else if (classType == (int)WeaponClass.Myth) 
        {
            return "神话";
        }

        return string.Empty;
    }
}
