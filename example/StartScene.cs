using System;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

// Scene "Start": the managers that live through the whole game, and the title screen with the first-login name prompt.
public static class StartScene
{
	public static void Build()
	{
		Obj("ConfigCenter", null, typeof(ConfigCenter));
		Obj("InfoCenter", null, typeof(InfoCenter));
		Obj("ResourceLoader", null, typeof(ResourceLoader));
		NetManager net = Obj("NetManager", null, typeof(NetManager)).GetComponent<NetManager>();
		Set(net, "_serverUrl", ServerUrl());

		GameObject canvas = UiObj("Canvas", null, typeof(CanvasScaler), typeof(GameInitializer));
		canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
		Text("GameTitle", canvas, "Tower");

		GameInitializer init = canvas.GetComponent<GameInitializer>();
		GameObject initTitle = Text("InitTitle", canvas, "Loading...").gameObject;
		initTitle.SetActive(false);
		GameObject loadTitle = Text("LoadTitle", canvas, "Entering the tower...").gameObject;
		loadTitle.SetActive(false);
		GameObject startTip = Text("StartTip", canvas, "Tap to start").gameObject;
		startTip.SetActive(false);
		Button enter = Button("StartButton", canvas, init.StartGame, "Start");
		enter.interactable = false;

		GameObject nameSet = UiObj("NameSet", canvas, typeof(FistLoginNameSet));
		FistLoginNameSet prompt = nameSet.GetComponent<FistLoginNameSet>();
		Text("Title", nameSet, "Name your hero");
		InputField input = InputField("NameInput", nameSet, s => prompt.CheckText());
		Button("RandomButton", nameSet, prompt.GetRandomName, "Random");
		Button ok = Button("OKButton", nameSet, prompt.OnOKButtonClick, "OK");
		ok.interactable = false;
		Set(prompt, "_inputeText", input);
		Set(prompt, "_textText", input.transform.GetChild(0).GetComponent<Text>());
		Set(prompt, "_okButton", ok);
		Set(prompt, "_initializer", init);
		nameSet.SetActive(false);

		Set(init, "_enterButton", enter);
		Set(init, "_initTitle", initTitle);
		Set(init, "_loadTitle", loadTitle);
		Set(init, "_startTip", startTip);
		Set(init, "_nameSet", nameSet);
	}

	public static string ServerUrl()
	{
		string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		return string.IsNullOrEmpty(url) ? "http://127.0.0.1:8700/" : url;
	}
}
