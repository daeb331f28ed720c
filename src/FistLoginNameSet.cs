/*
 * First-login name prompt. It destroys itself at once when a name is already stored; otherwise the
 * player types or rolls a name, and OK is enabled only for non-empty input. OK saves the name with
 * the default portrait, sends both to the server, and then calls FinishiLoading on the
 * initializer.
 */
using UnityEngine;
using UnityEngine.UI;

public class FistLoginNameSet : MonoBehaviour
{
    [SerializeField]
    private InputField _inputeText;
    [SerializeField]
    private Text _textText;
    [SerializeField]
    private Button _okButton;

    [SerializeField]
    private GameInitializer _initializer;

    private void Awake()
    {
        if(!string.IsNullOrEmpty(InfoCenter.instance._playerInfo._name))
        {
            Destroy(gameObject);
        }
    }

    public void GetRandomName()
    {
        string str = TitleSetting.RandomName();
        _inputeText.text = str;
        _textText.text = str;
    }

    public void CheckText()
    {
        if(string.IsNullOrEmpty( _inputeText.text))
        {
            _okButton.interactable = false;
        }
        else
        {
            _okButton.interactable = true;
        }
    }

    public void OnOKButtonClick()
    {
        InfoCenter.instance._playerInfo._name = _inputeText.text;
        InfoCenter.instance._playerInfo._headImageSoureString = "headDefault";
        InfoCenter.instance._playerInfo.Save();
        NetManager.instance.UpdateName(null);
        NetManager.instance.UpdatePotrait(null);
        // Destroy only takes effect at frame end, so the call below still runs.
        Destroy(gameObject);
        _initializer.FinishiLoading();
    }
}
