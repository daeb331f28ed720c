/*
 * Checks the first start with its name prompt, the JSON saves and their reload on a new start, and
 * the encrypted save form and DESTool. SaveText reads the file "<info>.info" from the persistent
 * data path. The first test runs a GameServer on a free port and uses ServerRow to poll its rank
 * endpoint until the player's row arrives. Dispose stops that server.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using BigIntegerLibrary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Start and first login, and saves (JSON under the data path, the UUID, the encrypted form).
public class StartAndSaveTests : GameTest
{
	static readonly HttpClient Http = new HttpClient();
	GameServer _server;

	public override void Dispose()
	{
		base.Dispose();
		if (_server != null)
			_server.Stop();
	}

	static string SaveText(string info)
	{
		return File.ReadAllText(Path.Combine(Application.persistentDataPath, info + ".info"));
	}

	// The ranking row the game server keeps for this player, once the game's requests have arrived.
	string ServerRow(string url, string expected)
	{
		// Polls up to 50 times, each after 0.1 s of game time and 20 ms of real sleep. It returns
		// the last body even if the expected text never came, so the caller's Contains check then
		// fails.
		string rows = "";
		for (int i = 0; i < 50 && !rows.Contains(expected); i++)
		{
			Wait(0.1f);
			Thread.Sleep(20);
			rows = Http.GetStringAsync(url + "rank?uuid=" + Player._UUID).Result;
		}
		return rows;
	}

	[Fact]
	public void FirstLoginAsksANameThatIsSavedAndSyncedThenStartEntersMain()
	{
		// Port 0 lets the system choose a free port; the listener is stopped at once so the server
		// can bind it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		_server = new GameServer();
		_server.Start(port);
		string url = "http://127.0.0.1:" + port + "/";
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);

		// Unlike NewGame, Boot stops at the start screen. With no saved name, the NameSet prompt
		// shows and Start is disabled, yet a uuid already exists.
		Boot();
		Assert.True(IsOn("Canvas/NameSet"));
		Assert.False(Find<Button>("StartButton").interactable);
		Assert.False(string.IsNullOrEmpty(Player._UUID));

		Run("click RandomButton");
		// the name is made of a FirstName and a LastName record, read through the ConfigCenter that GameInitializer loaded
		string random = Find<InputField>("NameInput").text;
		Assert.Contains(ConfigCenter.instance.GetConfigTable("FirstName").Records(), r => random.StartsWith(r.GetString("name")));
		Assert.Contains(ConfigCenter.instance.GetConfigTable("LastName").Records(), r => random.EndsWith(r.GetString("name")));
		Assert.True(Find<Button>("OKButton").interactable);
		// an empty name disables OK, and nothing is saved
		Run("type NameInput ");
		Assert.EndsWith("not interactable", Run("click OKButton"));
		Assert.Null(Player._name);
		Assert.DoesNotContain("_name\":\"", SaveText("PlayerInfo"));

		Run("type NameInput Alice");
		Run("click OKButton");
		// The prompt is gone once OK accepts a name.
		Assert.True(UnityEngine.Object.FindObjectOfType<FistLoginNameSet>() == null);
		Assert.Contains("\"_name\":\"Alice\"", SaveText("PlayerInfo"));
		// The server row carries the default title 0 and the portrait headDefault.
		Assert.Contains("\"name\":\"Alice\",\"title\":0,\"portrait\":\"headDefault\"", ServerRow(url, "Alice"));
		Assert.True(IsOn("StartTip"));

		Run("click StartButton");
		Wait(0.5f);
		Assert.True(TowerManager.instance != null && IsOn("Canvas/HUD"));
		Assert.True(InfoCenter.instance != null && ConfigCenter.instance != null && NetManager.instance != null);
		// Entering main builds floor 1 with three monsters.
		Assert.Equal(3, TowerManager.instance.GetLevel(1).GetAllMonsters().Count);
		NoEngineErrors();
		// quitting saves every info, the runes too
		Engine.Quit();
		Assert.StartsWith("{", SaveText("RuneInfo"));
	}

	[Fact]
	public void ProgressIsSavedAsJsonAndReloadedOnTheNextStart()
	{
		NewGame("Bob");
		string uuid = Player._UUID;
		// Earns at least 15 money by tap kills before the hero upgrade below.
		while (Player._money < new BigInteger(15))
			KillOneByTaps();
		Run("click HeroButton");
		Run("click HeroItem(Clone)/UpgradeButton");
		RuneManager.instance.RuneLevelUp(2);
		string money = Player._money.ToString();
		int kills = InfoCenter.instance._achievementInfo._monster_dead_count[(int)KillMonsterType.KillByClick];
		Assert.True(kills >= 1);

		// Quit saves; Reset and Register then start a fresh engine on the same data path, so
		// everything checked below is read from files.
		Engine.Quit();
		Engine.Reset();
		Game.Register();
		Boot();
		// A saved name skips the prompt and enables Start.
		Assert.False(IsOn("Canvas/NameSet"));
		Assert.True(Find<Button>("StartButton").interactable);
		EnterMain();

		Assert.Equal("Bob", Player._name);
		Assert.Equal(uuid, Player._UUID);
		Assert.Equal(money, Player._money.ToString());
		Assert.True(InfoCenter.instance.GetSingleHeroInfo(0)._owned);
		Assert.Equal(1, InfoCenter.instance.GetSingleHeroInfo(0)._level);
		Assert.Equal(kills, InfoCenter.instance._achievementInfo._monster_dead_count[(int)KillMonsterType.KillByClick]);
		Assert.Equal(1, InfoCenter.instance._runeIfo._level[2]);
		foreach (string info in new[] { "PlayerInfo", "HeroInfo", "AchievementInfo", "RuneInfo" })
			Assert.StartsWith("{", SaveText(info));
		NoEngineErrors();
	}

	[Fact]
	public void EncryptedFormRoundTrips()
	{
		NewGame("周子龙");
		Player._money = new BigInteger("123456789012345678901234567890");
		// With the flag set, Save writes encrypted text, so the field name no longer appears in
		// the file.
		InfoCenter.instance._isEncrypted = true;
		Player.Save();
		string stored = SaveText("PlayerInfo");
		Assert.DoesNotContain("_name", stored);

		// Passing true loads and decrypts the file; OnInfoLoaded is called as after a normal load
		// before the fields are read.
		PlayerInfo loaded = DataStoreProcessor.Load<PlayerInfo>(Path.Combine(DataPath, "PlayerInfo.info"), true);
		loaded.OnInfoLoaded();
		Assert.Equal("周子龙", loaded._name);
		Assert.Equal("123456789012345678901234567890", loaded._money.ToString());
		Assert.Equal(Player._UUID, DataStoreProcessor.LoadFormString<PlayerInfo>(stored)._UUID);
		// LoadFormString parses the encrypted text itself and gives null for text that is not in
		// that form.
		Assert.Null(DataStoreProcessor.LoadFormString<PlayerInfo>("not encrypted"));

		// DESTool: strings and files, with the placeholder key or a given one; a wrong key fails
		Assert.Equal("héllo 世界", DESTool.Decrypt(DESTool.Encrypt("héllo 世界")));
		// With the key "k" and iv "i", decrypting with the default key returns the string
		// "Decrypting fail" instead of the text.
		string other = DESTool.Encrypt("abc", "k", "i");
		Assert.Equal("abc", DESTool.Decrypt(other, "k", "i"));
		Assert.Equal("Decrypting fail", DESTool.Decrypt(other));
		string plain = Path.Combine(DataPath, "plain.txt"), coded = plain + ".enc";
		File.WriteAllText(plain, "file text");
		// Encode with one path returns the file's encrypted text, while Encode and Decode with two
		// paths write the output file and return true.
		Assert.Equal("file text", DESTool.Decrypt(DESTool.Encode(plain, "k", "i"), "k", "i"));
		Assert.True(DESTool.Encode(plain, coded, "k", "i"));
		Assert.Equal("file text", DESTool.Decode(coded, "k", "i"));
		Assert.True(DESTool.Decode(coded, plain + ".dec", "k", "i"));
		Assert.Equal("file text", File.ReadAllText(plain + ".dec"));
		Assert.True(DESTool.Encrypt("to file", coded, "k", "i"));
		// The file holds raw encrypted bytes, so they are turned into Base64 before Decrypt writes
		// the plain text to the given path.
		Assert.True(DESTool.Decrypt(Convert.ToBase64String(File.ReadAllBytes(coded)), plain + ".dec", "k", "i"));
		Assert.Equal("to file", File.ReadAllText(plain + ".dec"));
	}
}
