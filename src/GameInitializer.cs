/*
 * Runs the startup screen: a coroutine initializes config, save data and resources in that order,
 * waiting frames until each reports loaded, then logs in. It shows the naming panel when the saved
 * player name is blank, otherwise enables the enter button. StartGame then loads the "Main" scene
 * asynchronously.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameInitializer : MonoBehaviour {
	[SerializeField]
	private Button _enterButton;
	[SerializeField]
	private GameObject _initTitle;
	[SerializeField]
	private GameObject _loadTitle;
	[SerializeField]
	private GameObject _startTip;
	[SerializeField]
	private GameObject _nameSet;

	void Start () {
		StartCoroutine (Load ());
	}

	IEnumerator Load () {
		// 加载初始标题
		_initTitle.SetActive(true);
		// 初始化配置管理器
		ConfigCenter.instance.Init();
		// Polls once per frame; if _loaded never turns true, the coroutine waits forever and no
		// later step runs.
		while( !ConfigCenter.instance._loaded) {
			yield return new WaitForEndOfFrame();
		}
		// 初始化存档管理器
		InfoCenter.instance.LoadAll();
		while( !InfoCenter.instance._loaded ) {
			yield return new WaitForEndOfFrame();
		}
		// 加载资源缓存
		ResourceLoader.instance.Load ();
		while(!ResourceLoader.instance._loaded ) {
			yield return new WaitForEndOfFrame();
		}

		NetManager.instance.Login(null);

		// *检查本地有无存档以及存档信息是否是空白
		if(CheckFistLogin()) {
			// 显示改名窗口
			_nameSet.SetActive(true);
			// 隐藏初始标题
			_initTitle.SetActive(false);
		}
		else {
			FinishiLoading ();
		}
	}

	// 检查是否首次登陆
	private bool CheckFistLogin() {
		// A null or empty name counts as a first login, so a blank save also gets the naming
		// panel.
		if(string.IsNullOrEmpty(InfoCenter.instance._playerInfo._name)) {
			return true;
		}
		return false;
	}

	public void FinishiLoading () {
		if(_initTitle.activeSelf) {
			_initTitle.SetActive(false);
		}
		_startTip.SetActive(true);
		_enterButton.interactable = true;
	}

	public void StartGame () {
		// Disabling the button first keeps a second click from starting another scene load.
		_enterButton.interactable = false;
		_startTip.SetActive(false);
		_loadTitle.SetActive(true);
		StartCoroutine(EnterGame());
	}
	
	private IEnumerator EnterGame () {
		// Yielding the AsyncOperation resumes this coroutine only after the scene load completes.
		yield return Application.LoadLevelAsync("Main");
	}
}
