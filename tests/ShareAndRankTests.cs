/*
 * Checks the share flow and the ranking menu, the latter against a local GameServer. The share
 * tests read the titles, reward rows and button labels of the share dialogs. After claiming, they
 * check Player's diamonds, weapon bag, share count and next share time. The ranking tests start a
 * server on a fixed port and point the game at it through GAME_SERVER_URL. They add players either
 * by starting a second save or by posting to /login directly, then read the rows built under
 * RankMenu/RankList.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Share (rewards, claim, the hour's cool-down) and the ranking from the game server.
public class ShareAndRankTests : GameTest
{
	/// <summary>
	/// One client shared by every test for direct requests to the server.
	/// </summary>
	static readonly HttpClient Http = new HttpClient();
	GameServer _server;
	string _otherSave;

	/// <summary>
	/// Stops the server only if a test still holds it, since the offline part of a test stops it
	/// itself and clears the field. Then it deletes the second save's folder if one was made.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		if (_server != null)
			_server.Stop();
		if (_otherSave != null && Directory.Exists(_otherSave))
			Directory.Delete(_otherSave, true);
	}

	static string TextOf(string path)
	{
		return Find<Text>(path).text;
	}

	/// <summary>
	/// Counts the children under a path, here the reward rows of a dialog.
	/// </summary>
	static int Rows(string path)
	{
		return Commands.Find(path, false).transform.childCount;
	}

	// ---- share ----

	[Fact]
	public void ShareGivesRewardsOnceThenWaitsAnHour()
	{
		NewGame();
		int diamonds = Player._diamond;
		Run("click HUD/ShareButton");
		// A first share shows shareFirst with two reward rows. Claiming adds weapon 4 and at least
		// 20 diamonds, sets the count to 1, and sets the next share about 60 minutes ahead.
		Assert.Equal(StringConst.shareFirst, TextOf("ShareDialog/Title"));
		Assert.Equal(2, Rows("ShareDialog/Rewards"));
		Run("click ShareDialog/ShareButton");
		Assert.False(IsOn("ShareDialog"));
		Assert.Equal(StringConst.shareSuccess, TextOf("ShareResult/Title"));

		Run("click ShareResult/GetButton");
		Assert.False(IsOn("ShareResult"));
		Assert.Contains(4, Player._weaponBag);
		Assert.True(Player._diamond >= diamonds + 20);
		Assert.Equal(1, Player._shareTimes);
		Assert.InRange((Player._nextShareTime - DateTime.Now).TotalMinutes, 59.9, 60);

		// during the cool-down: the wait message, and the claim only closes the pop-up
		Restart();
		diamonds = Player._diamond;
		Run("click HUD/ShareButton");
		Assert.Equal(StringConst.shareHint, TextOf("ShareDialog/Title"));
		Assert.Equal(StringConst.shareStill, TextOf("ShareDialog/ShareButton/Text"));
		// The warning shows the time left, starting with 0:59, because less than an hour has
		// passed since the claim.
		Assert.StartsWith(StringConst.shareWarning + "0:59:", Find<Text>("ShareDialog/Rewards/ShareWarning(Clone)/Text").text);
		Run("click ShareDialog/ShareButton");
		Assert.Equal(StringConst.shareOk, TextOf("ShareResult/GetButton/Text"));
		Run("click ShareResult/GetButton");
		Assert.False(IsOn("ShareResult"));
		// Claiming during the cool-down pays nothing and leaves the share count at 1.
		Assert.Equal(diamonds, Player._diamond);
		Assert.Equal(1, Player._shareTimes);
		NoEngineErrors();
	}

	[Fact]
	public void ShareAfterTheHourPaysWithoutTheFirstBonus()
	{
		NewGame();
		ShareManager share = ShareManager.instance;
		// CheckCanShare compares _nextShareTime with now: two seconds ahead is refused and one
		// second past is allowed.
		Player._nextShareTime = DateTime.Now.AddSeconds(2);
		Assert.False(share.CheckCanShare());
		Player._nextShareTime = DateTime.Now.AddSeconds(-1);
		Assert.True(share.CheckCanShare());

		// With one share already made, the dialog uses shareGift and one reward row, worth exactly
		// 20 diamonds and no weapon 4.
		Player._shareTimes = 1;
		Run("click HUD/ShareButton");
		Assert.Equal(StringConst.shareGift, TextOf("ShareDialog/Title"));
		Assert.Equal(1, Rows("ShareDialog/Rewards"));
		Run("click ShareDialog/ShareButton");
		Assert.Equal(1, Rows("ShareResult/Rewards"));
		int diamonds = Player._diamond;
		Run("click ShareResult/GetButton");
		Assert.DoesNotContain(4, Player._weaponBag);
		Assert.Equal(diamonds + 20, Player._diamond);
		Assert.Equal(2, Player._shareTimes);
		Assert.False(share.CheckCanShare());
		NoEngineErrors();
	}

	// ---- ranking ----

	void StartServer(int port)
	{
		_server = new GameServer();
		_server.Start(port);
		// Set before the game starts so that its requests go to this server.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
	}

	static string ServerRank(int port)
	{
		// Result blocks the test thread until the body has arrived.
		return Http.GetStringAsync("http://127.0.0.1:" + port + "/rank").Result;
	}

	// what another save's login sends
	static void SendPlayer(int port, string uuid, string name, int clearLevel)
	{
		// Posts the fields a login sends. The portrait head_hero1 and title 1 are what the frames
		// test expects on the top row.
		FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> {
			{ "uuid", uuid }, { "name", name }, { "portrait", "head_hero1" }, { "title", "1" }, { "clear_level", clearLevel.ToString() } });
		Http.PostAsync("http://127.0.0.1:" + port + "/login", form).Result.EnsureSuccessStatusCode();
	}

	// frames, with real time for the requests in flight
	static void WaitFor(Func<bool> done)
	{
		// Up to 200 rounds, each with 10 ms of real sleep and 0.05 s of game time, so requests on
		// other threads can finish while frames run.
		for (int i = 0; i < 200 && !done(); i++)
		{
			Thread.Sleep(10);
			Wait(0.05f);
		}
		Assert.True(done(), "the server did not answer");
	}

	/// <summary>
	/// A row without a RankItem component is added as a null entry, as for the gap placeholder.
	/// </summary>
	static List<RankItem> RankRows()
	{
		List<RankItem> rows = new List<RankItem>();
		Transform list = Commands.Find("RankMenu/RankList", false).transform;
		for (int i = 0; i < list.childCount; i++)
			rows.Add(list.GetChild(i).GetComponent<RankItem>());
		return rows;
	}

	static string Field(RankItem row, string child)
	{
		return row.transform.Find(child).GetComponent<Text>().text;
	}

	static string Sprite(RankItem row, string child)
	{
		return row.transform.Find(child).GetComponent<Image>().sprite.name;
	}

	static void OpenRanking(int rows)
	{
		// A click on an open ranking closes it, so it is closed first; the next click then reopens
		// it and fetches again.
		if (IsOn("RankMenu"))
			Run("click RankButton");
		Run("click RankButton");
		WaitFor(() => RankRows().Count == rows);
	}

	[Fact]
	public void RankingShowsPlayersFromTheServerAndKeepsItsRowsWithout()
	{
		const int port = 8741;
		StartServer(port);
		NewGame("Alice");
		// Taps monsters until floor 1 is cleared, and fails after 20 kills.
		for (int i = 0; Player._currentClearLevel < 1; i++)
		{
			Assert.True(i < 20, "no floor cleared");
			KillOneByTaps();
		}
		// Waits for the server to hold the cleared level, so the ranking fetched next includes it.
		WaitFor(() => ServerRank(port).Contains("\"clear_level\":1"));
		OpenRanking(1);
		RankItem alice = RankRows()[0];
		Assert.Equal("Alice", Field(alice, "Name"));
		Assert.Equal("1", Field(alice, "Rank"));
		Assert.Equal("1", Field(alice, "Level"));
		Assert.Equal(RecordManager.instance.GetTitle(0), Field(alice, "Title"));
		Assert.Equal("Heroes/Heads/headDefault", Sprite(alice, "Head"));
		Assert.Equal("1", TextOf("RankMenu/MyRank"));
		Assert.Equal("1", TextOf("RankMenu/MyLevel"));

		// a second save on this machine sends its own player
		Engine.Quit();
		// A second data folder gives a new save with its own player on the same server; Dispose
		// deletes it.
		_otherSave = DataPath + "-other";
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", _otherSave);
		Engine.Reset();
		Game.Register();
		NewGame("Bob");
		OpenRanking(2);
		Assert.Equal(new[] { "Alice", "Bob" }, RankRows().ConvertAll(r => Field(r, "Name")));
		// Second place gets the silver frame; Bob has cleared nothing, so his own level reads 0.
		Assert.Equal("UI/rank_silver", Sprite(RankRows()[1], "Frame"));
		Assert.Equal("2", TextOf("RankMenu/MyRank"));
		Assert.Equal("0", TextOf("RankMenu/MyLevel"));

		// without the server the game plays on and the ranking keeps its rows
		_server.Stop();
		// Cleared so that Dispose does not stop it again.
		_server = null;
		// Reopening starts a request that fails. After a short real and game wait, the old rows
		// remain and tapping still kills.
		Run("click RankButton");
		Run("click RankButton");
		Thread.Sleep(100);
		Wait(0.5f);
		Assert.Equal(new[] { "Alice", "Bob" }, RankRows().ConvertAll(r => Field(r, "Name")));
		Assert.True(KillOneByTaps() > 0);
		NoEngineErrors();
	}

	[Fact]
	public void RankListFramesTheTopThreeAndMarksAGap()
	{
		const int port = 8742;
		StartServer(port);
		// Twelve players with clear levels 30 down to 19, all above the new player's 0, so that
		// player ranks 13th.
		for (int i = 0; i < 12; i++)
		{
			SendPlayer(port, "other-" + i, "P" + i, 30 - i);
		}
		NewGame("Last");
		// the top ten, one placeholder for ranks 11-12, then the player's own row 13
		OpenRanking(12);
		List<RankItem> rows = RankRows();
		// Ranks 1 to 3 get the gold, silver and copper frames with the number hidden; rank 4 gets
		// iron with the number shown.
		string[] frames = { "UI/rank_gold", "UI/rank_silver", "UI/rank_copper", "UI/rank_iron" };
		for (int i = 0; i < 4; i++)
		{
			Assert.Equal(frames[i], Sprite(rows[i], "Frame"));
			Assert.Equal(i == 3, rows[i].transform.Find("Rank").gameObject.activeSelf);
		}
		Assert.Equal("Heroes/Heads/head_hero1", Sprite(rows[0], "Head"));
		Assert.Equal(RecordManager.instance.GetTitle(1), Field(rows[0], "Title"));
		// The tenth row is P9, with 30 - 9 = 21.
		Assert.Equal("21", Field(rows[9], "Level"));
		Assert.Null(rows[10]);
		Assert.Equal("EmptyRow(Clone)", Commands.Find("RankMenu/RankList", false).transform.GetChild(10).name);
		Assert.Equal("Last", Field(rows[11], "Name"));
		Assert.Equal("13", Field(rows[11], "Rank"));
		Assert.True(rows[11].transform.Find("Rank").gameObject.activeSelf);
		Assert.Equal("UI/rank_iron", Sprite(rows[11], "Frame"));
		Assert.Equal("13", TextOf("RankMenu/MyRank"));
		NoEngineErrors();
	}
}
