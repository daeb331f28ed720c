/*
 * Switches between six slide-in menus and keeps at most one visible in _displayingMenu. Each
 * public Show method goes through ShowMenu, which works as a toggle: showing the open menu again
 * hides it, while showing another menu first hides the current one, then activates the new one and
 * moves it to the menu bar height. Hiding parks a menu one full height below zero and deactivates
 * it. Awake also publishes the canvas reference resolution through two static fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuGroup : MonoBehaviour
{
    [SerializeField]
    private ToggleGroup _buttonGroup;

    [SerializeField]
    private float _menuBarHeight;

    [SerializeField]
    private GameObject _playerMenu;

    [SerializeField]
    private GameObject _heroMenu;

    [SerializeField]
    private GameObject _achievementMenu;

    [SerializeField]
    private GameObject _shopMenu;

    [SerializeField]
    private GameObject _runeMenu;

    [SerializeField]
    private GameObject _rankMenu;

    private GameObject _displayingMenu;

    public static float _desighHeight;

    public static float _desighWidth;

    public void Awake()
    {
        // Requires an object named "Canvas" that carries a CanvasScaler, or Awake throws on the
        // null reference.
        GameObject canvas = GameObject.Find("Canvas");
        CanvasScaler scaler = canvas.GetComponent<CanvasScaler>();
        _desighWidth = scaler.referenceResolution.x;
        _desighHeight = scaler.referenceResolution.y;
    }

    public void ShowPlayerMenu() {
        ShowMenu(_playerMenu);
    }

    public void ShowRankMenu()
    {
        ShowMenu(_rankMenu);
    }

    public void ShowRuneMenu()
    {
        ShowMenu(_runeMenu);
    }

    public void ShowHeroMenu()
    {
        ShowMenu(_heroMenu);
    }

    public void ShowAchievementMenu()
    {
        ShowMenu(_achievementMenu);
    }

    public void ShowShopMenu()
    {
        ShowMenu(_shopMenu);
    }

    public void HideShowingMenu()
    {
        // Only switches the group's toggles off and does not call Hide itself.
        _buttonGroup.SetAllTogglesOff();
    }

    private void Hide()
    {
        if (_displayingMenu == null)
        {
            return;
        }

        RectTransform rect = _displayingMenu.GetComponent<RectTransform>();
        float height = rect.rect.height;
        // The y value becomes the negative of the menu's height, so a 400-unit-tall menu goes to y
        // = -400.
        _displayingMenu.transform.position = new Vector3(
            _displayingMenu.transform.position.x,
            -height,
            _displayingMenu.transform.position.z);

        _displayingMenu.SetActive(false);
        _displayingMenu = null;
    }

    private void ShowMenu(GameObject menu)
    {
        // Asking for the menu already on screen closes it, and the click sound still plays.
        if (_displayingMenu == menu)
        {
            GetComponent<AudioSource>().Play();
            Hide();
        }
        else
        {
            if (_displayingMenu != null)
            {
                Hide();
            }

            GetComponent<AudioSource>().Play();
            menu.SetActive(true);
            menu.transform.position = new Vector3(
                menu.transform.position.x,
                _menuBarHeight,
                menu.transform.position.z);
            _displayingMenu = menu;
        }
    }
}
