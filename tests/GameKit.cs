using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test plays the game as the start program does: its scenes, its frames and its typed commands, on a fresh data folder.
public abstract class GameTest : IDisposable
{
	protected readonly string DataPath;

	protected GameTest()
	{
		DataPath = Path.Combine(Path.GetTempPath(), "tower-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
		// No game server unless a test starts one: requests fail at once and the game plays on.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9/");
		Engine.Reset();
		Game.Register();
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(DataPath))
			Directory.Delete(DataPath, true);
	}

	// A typed command of the start program; it fails the test when the command reports an error.
	protected static string Run(string command)
	{
		string result = Commands.Run(command);
		Assert.False(result != null && result.StartsWith("error"), command + " -> " + result);
		return result;
	}

	protected static void Wait(float seconds)
	{
		Engine.Advance(seconds, Commands.FrameTime);
	}

	// Scene Start on the current data folder, as the program starts it.
	protected static void Boot()
	{
		Engine.LoadScene("Start");
		Wait(0.5f);
	}

	// A fresh save: the name prompt takes a name, then Start enters Main.
	protected static void NewGame(string name = "Tester")
	{
		Boot();
		Run("type NameInput " + name);
		Run("click OKButton");
		EnterMain();
	}

	// The next run of the program on the same save.
	protected static void Restart()
	{
		Engine.Quit();
		Engine.Reset();
		Game.Register();
		Boot();
		EnterMain();
	}

	protected static void EnterMain()
	{
		Run("click StartButton");
		Wait(0.5f);
		Assert.NotNull(TowerManager.instance);
	}

	protected static PlayerInfo Player
	{
		get { return InfoCenter.instance._playerInfo; }
	}

	protected static T Find<T>(string path) where T : Component
	{
		return Commands.Find(path, false).GetComponent<T>();
	}

	protected static bool IsOn(string path)
	{
		return Commands.Find(path, false).activeInHierarchy;
	}

	// Taps the current floor's monsters until one dies; returns the taps it took.
	protected static int KillOneByTaps()
	{
		Monster monster = Commands.FirstMonster();
		Assert.NotNull(monster);
		int taps = 0;
		while (monster._hp > 0)
		{
			Assert.True(++taps < 500, "the monster does not die");
			Run("tap " + Commands.PathOf(monster.gameObject));
		}
		return taps;
	}

	protected static void NoEngineErrors()
	{
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors.Take(3)));
	}
}
