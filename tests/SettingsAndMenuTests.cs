/*
 * Drives the game through its command runner to check the settings dialog, the bottom menu bar,
 * several pop-ups, and the devil's bubble and subtitle screen. Each test starts a new game and
 * sends click, type and call commands through Run. It then reads back UI text, sprites and toggle
 * states together with the Player fields behind them. Most tests restart part-way to see that a
 * change survived saving, and each ends by checking that the engine logged no errors.
 */
using System.Linq;
using BigIntegerLibrary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Settings, menus and dialogs, the devil talk and the subtitle.
public class SettingsAndMenuTests : GameTest
{
	static string TextOf(string path)
	{
		return Find<Text>(path).text;
	}

	/// <summary>
	/// Returns the names of children of Canvas/MenuGroup that end in "Menu" and have their own
	/// active flag set, so the tests can see which menus are open.
	/// </summary>
	static string[] OpenMenus()
	{
		Transform group = Commands.Find("Canvas/MenuGroup", false).transform;
		return Enumerable.Range(0, group.childCount).Select(i => group.GetChild(i).gameObject)
			.Where(g => g.name.EndsWith("Menu") && g.activeSelf).Select(g => g.name).ToArray();
	}

	[Fact]
	public void SettingsChangePortraitNameAndTitle()
	{
		NewGame("Alice");
		// Enough money for one hero upgrade, which makes the second head item available; picking
		// index 1 later gives head_hero0.
		Player._money = new BigInteger("1000");
		Run("click HeroButton");
		Run("click HeroItem(Clone)/UpgradeButton");
		// A second click on an open menu's button closes it again.
		Run("click HeroButton");
		// Marks title 2 as earned, so the title list holds two items; the second one, picked
		// below, is title 2, and after the restart _titleId is 2.
		InfoCenter.instance._achievementInfo._titles[2] = 1;

		Run("click SettingButton");
		Assert.Equal("Alice", TextOf("Setting/Basic/Name"));
		Run("click Basic/HeadButton");
		Transform heads = Commands.Find("HeadPanel/Heads", true).transform;
		Assert.Equal(2, heads.childCount);
		Run("click Heads/HeadItem(Clone)[1]");
		Assert.False(IsOn("HeadPanel"));
		Assert.Equal("Heroes/Heads/head_hero0", Find<Image>("Setting/Basic/Head").sprite.name);
		Assert.Equal("head_hero0", Player._headImageSoureString);

		Run("click Basic/TitleButton");
		Assert.Equal("Alice", Find<InputField>("TitlePanel/NameInput").text);
		// A type command with no text clears the field; OK then stays disabled, and Run reports
		// the button's path and "not interactable" instead of clicking it.
		Run("type TitlePanel/NameInput");
		Assert.Equal("Canvas/Dialogs/Setting/TitlePanel/OKButton: not interactable", Run("click TitlePanel/OKButton"));
		Run("click TitlePanel/RandomButton");
		Assert.NotEmpty(Find<InputField>("TitlePanel/NameInput").text);
		Assert.True(Find<Button>("TitlePanel/OKButton").interactable);
		Run("type TitlePanel/NameInput Carol");
		Run("click TitlePanel/TitleBox");
		Transform titles = Commands.Find("TitleList/Titles", true).transform;
		Assert.Equal(2, titles.childCount);
		Run("click Titles/TitleItem(Clone)[1]");
		Assert.False(IsOn("TitleList"));
		Run("click TitlePanel/OKButton");
		Assert.False(IsOn("TitlePanel"));
		Assert.Equal("Carol", TextOf("Setting/Basic/Name"));
		Assert.Equal(RecordManager.instance.GetTitle(2), TextOf("Setting/Basic/Title"));

		// Restart reloads from saved state, so the name, title and portrait must have been stored
		// when OK was pressed.
		Restart();
		Assert.Equal(2, Player._titleId);
		Run("click SettingButton");
		Assert.Equal("Carol", TextOf("Setting/Basic/Name"));
		Assert.Equal("Heroes/Heads/head_hero0", Find<Image>("Setting/Basic/Head").sprite.name);
		NoEngineErrors();
	}

	[Fact]
	public void SoundTogglesAreKeptAndAppliedAtStart()
	{
		NewGame();
		AudioSource music = Camera.main.GetComponent<AudioSource>();
		// Music mutes only the camera's source; Sfx mutes this source on the menu group.
		AudioSource menuSound = Find<AudioSource>("Canvas/MenuGroup");
		Run("click SettingButton");
		Run("click Basic/Music");
		Assert.True(music.mute);
		Assert.False(menuSound.mute);
		Run("click Basic/Sfx");
		Assert.True(menuSound.mute);
		// Each toggle is kept in PlayerPrefs under MUSIC and SFX, as 0 when off and 1 when on.
		Assert.Equal(0, PlayerPrefs.GetInt("MUSIC"));
		Assert.Equal(0, PlayerPrefs.GetInt("SFX"));

		Restart();
		// Restart builds a new scene, so the camera's source is fetched again to check that it was
		// muted at start.
		music = Camera.main.GetComponent<AudioSource>();
		Assert.True(music.mute);
		Assert.True(Find<AudioSource>("Canvas/MenuGroup").mute);
		Assert.False(SoundLoad.instance._musicIsOn);
		Assert.False(SoundLoad.instance._sfxIsOn);
		Run("click SettingButton");
		Assert.False(Find<Toggle>("Basic/Music").isOn);
		Run("click Basic/Music");
		Assert.False(music.mute);
		Assert.Equal(1, PlayerPrefs.GetInt("MUSIC"));
		NoEngineErrors();
	}

	[Fact]
	public void MenusOpenOneAtATimeAndButtonsOpenAndCloseDialogs()
	{
		NewGame();
		// Opening one menu closes the previous one, so exactly one menu is active after each
		// click.
		foreach (string menu in new[] { "Player", "Hero", "Achievement", "Shop", "Rune", "Rank" })
		{
			Run("click " + menu + "Button");
			Assert.Equal(new[] { menu + "Menu" }, OpenMenus());
		}
		// Clicking the open Rank button closes it; the closed RankMenu is moved below the screen,
		// with a position y under zero.
		Run("click RankButton");
		Assert.Empty(OpenMenus());
		Assert.True(Find<RectTransform>("Canvas/MenuGroup/RankMenu").position.y < 0);

		Run("click TaskButton");
		Assert.True(IsOn("TaskPanel"));
		Run("click TaskPanel/CloseButton");
		Assert.False(IsOn("TaskPanel"));
		Run("click HUD/ShareButton");
		Assert.True(IsOn("ShareDialog"));
		Run("click HUD/ShareButton");
		Assert.False(IsOn("ShareDialog"));
		Run("click HUD/ShareButton");
		Run("click ShareDialog/CloseButton");
		Assert.False(IsOn("ShareDialog"));

		Run("click SettingButton");
		Run("click Basic/HeadButton");
		Run("click Basic/TitleButton");
		// The head and title panels can be open at the same time.
		Assert.True(IsOn("HeadPanel") && IsOn("TitlePanel"));
		Run("click TitlePanel/CancelButton");
		Assert.False(IsOn("TitlePanel"));
		Run("click Basic/CloseButton");
		Assert.False(IsOn("Setting"));
		// Reopening settings shows the Basic page with the head panel closed, although it was
		// still open when the dialog was closed.
		Run("click SettingButton");
		Assert.True(IsOn("Setting/Basic"));
		Assert.False(IsOn("HeadPanel"));
		Run("click SettingButton");
		Assert.False(IsOn("Setting"));
		NoEngineErrors();
	}

	[Fact]
	public void DevilTalksInTheBubbleAndTheSubtitleFadesLinesIn()
	{
		NewGame();
		// An empty text opens nothing.
		SubtitleManager.instance.OpenSubtitle("");
		Assert.False(IsOn("DevilTalk"));
		Run("call SubtitleManager SubtitleManager OpenSubtitle Welcome@to@the@tower");
		Assert.True(IsOn("DevilTalk/Devil"));
		Assert.False(IsOn("DevilTalk/Bubble"));
		// Timeline: the devil appears at once, the bubble after 1.5 s, the text one word per line
		// by 2 s, and the whole DevilTalk is gone by 5 s.
		Wait(1.5f);
		Assert.True(IsOn("DevilTalk/Bubble"));
		Assert.False(IsOn("DevilTalk/Bubble/Dialog"));
		Wait(0.5f);
		Assert.Equal("Welcome\nto\nthe\ntower\n", TextOf("DevilTalk/Bubble/Dialog"));
		Wait(3f);
		Assert.False(IsOn("DevilTalk"));

		// The subtitle image fades its alpha from 0 to 1, about half at 1 s and full at 3 s, with
		// only the first word shown.
		Run("call Subtitle Subtitle SetMessage The@devil@wakes");
		Run("call Subtitle GameObject SetActive true");
		Image screen = Find<Image>("Dialogs/Subtitle");
		Wait(1f);
		Assert.InRange(screen.color.a, 0.3f, 0.7f);
		Wait(2f);
		Assert.Equal(1f, screen.color.a, 3);
		Assert.Equal("The\n", TextOf("Subtitle/Text"));
		// While words remain, a click reveals the rest over 2 s instead of closing. A click after
		// the last word fades alpha back to 0 and hides the subtitle within 0.5 s.
		Run("click Subtitle");
		Assert.True(IsOn("Subtitle"));
		Wait(2f);
		Assert.Equal("The\ndevil\nwakes\n", TextOf("Subtitle/Text"));
		Run("click Subtitle");
		Wait(0.5f);
		Assert.False(IsOn("Subtitle"));
		Assert.Equal(0f, screen.color.a, 3);
		NoEngineErrors();
	}
}
