/*
 * Drives the menu scenes through Play and checks the text screen that Example.Show returns, along
 * with static GameController, MenuManager and Engine state. Each test calls Play.Boot first, which
 * writes the given key=value lines to a new temp prefs file and restarts the example in a scene,
 * so no test reads another's prefs. Commands are key presses, waits, held keys and typed text, run
 * in order.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void BootRestoresSavedPrefsOrTakesFirstModeAndOpensMenu()
	{
		Play.Boot("Start", "musicVolume=0.5", "effectVolume=0.25", "screenMode=2", "fullscreen=true");
		Assert.Contains("== Start ==", Example.Show());
		string menu = Play.Run("wait 0.2");
		Assert.Contains("== Menu ==", menu);
		// Music is expected at three quarters of the saved music volume: 0.75 × 0.5 = 0.375,
		// printed as 0.38.
		Assert.Contains("music: menu at 0.38", menu);
		Assert.Contains("screen: 1920x1080 fullscreen", menu);
		Assert.Equal(0.25f, GameController.effectsVolume);

		Play.Boot();
		// With no saved prefs, the first of the three screen modes is taken.
		Assert.Contains("screen: 800x600 windowed", Example.Show());

		// screenMode 5 is past the last of the three modes, and the last mode, 1920x1080, is
		// expected.
		Play.Boot("Start", "screenMode=5", "fullscreen=true");
		Assert.Contains("screen: 1920x1080 fullscreen", Example.Show());
		Assert.Contains("> Resolution: 1920x1080 <", Play.Run("wait 0.2", "S", "S", "Space"));
	}

	[Fact]
	public void MainMenuHighlightStaysInRangeAndExitQuits()
	{
		Play.Boot();
		Assert.Contains("text: > Career Mode <", Play.Run("wait 0.2", "W", "UpArrow"));
		// The main menu has four rows, so four downward presses from Career Mode stop on Exit
		// rather than moving past it.
		Assert.Contains("Options | > Exit <", Play.Run("S", "DownArrow", "S", "S"));
		Play.Run("Return");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void OptionsSaveVolumesAtOnceAndApplyRestoresMode()
	{
		Play.Boot("Start", "musicVolume=0.5", "effectVolume=0.5", "screenMode=0", "fullscreen=false");
		// Holding D for one second is expected to raise music from 0.5 to between 0.55 and 0.57,
		// and the prefs file holds the new value at once.
		string screen = Play.Run("wait 0.2", "S", "S", "Space", "W", "W", "hold D 1");
		Assert.InRange(GameController.musicVolume, 0.55f, 0.57f);
		Assert.Contains("> Music Volume: " + (int)(GameController.musicVolume * 100) + " <", screen);
		Assert.Contains("music: menu at " + (0.75f * GameController.musicVolume).ToString("0.00"), screen);
		Assert.Contains("musicVolume=" + GameController.musicVolume.ToString(CultureInfo.InvariantCulture), File.ReadAllText(Play.prefs));

		screen = Play.Run("S", "hold A 0.5", "S", "D", "D", "D", "D", "S", "Space");
		Assert.InRange(GameController.effectsVolume, 0.46f, 0.48f);
		Assert.Contains("Resolution: 1920x1080 |", screen);
		Assert.Contains("> Fullscreen: yes <", screen);
		screen = Play.Run("S", "Return");
		Assert.Contains("> Career Mode <", screen);
		Assert.Contains("screen: 1920x1080 fullscreen", screen);

		// Restarting on the same prefs file checks that the applied mode and fullscreen setting
		// were saved.
		Example.Begin("Start", Play.prefs);
		screen = Play.Run("wait 0.2", "S", "S", "Space");
		Assert.Contains("> Resolution: 1920x1080 < | Apply | Fullscreen: yes", screen);
		Assert.Contains("screen: 1920x1080 fullscreen", screen);
	}

	[Fact]
	public void PlayerNameTakesUpTo13CharactersAndBackspace()
	{
		Play.Boot();
		Play.Run("wait 0.2", "S", "Space", "Return");
		// The default name Memeslayer has 10 characters, so of Abcdefghij only Abc fits under the
		// 13-character limit.
		Assert.Contains("^6> ^2Player Name: MemeslayerAbc ^6<", Play.Run("type Abcdefghij", "S"));
		// Two backspaces remove c and b, and then x is appended.
		Assert.Contains("^6> ^2Player Name: MemeslayerAx ^6<", Play.Run("type \\b\\bx"));
		Assert.Contains("> Player Name: MemeslayerAx <", Play.Run("type \\n"));
		Assert.Contains("> Start Race <", Play.Run("S"));
	}

	[Fact]
	public void TrackNumbersMapToSceneNames()
	{
		// The cases fit four places in the order City, Dirt, Desert, Ice, with the letter rising
		// every four tracks and 17 wrapping back to City A.
		Assert.Equal("City A", MenuManager.GetTrackNameByNumber(1));
		Assert.Equal("Dirt A", MenuManager.GetTrackNameByNumber(2));
		Assert.Equal("Desert A", MenuManager.GetTrackNameByNumber(3));
		Assert.Equal("Ice A", MenuManager.GetTrackNameByNumber(4));
		Assert.Equal("City B", MenuManager.GetTrackNameByNumber(5));
		Assert.Equal("Ice D", MenuManager.GetTrackNameByNumber(16));
		Assert.Equal("City A", MenuManager.GetTrackNameByNumber(17));
	}

	[Fact]
	public void FreeplayRefusesTracksAboveSixAndBackReturns()
	{
		Play.Boot();
		Play.Run("wait 0.2", "S", "Space", "W");
		Assert.Contains("> Track: Dirt B < |", Play.Run("D", "D", "D", "D", "D"));
		// Track 7 is drawn grey, and pressing Space on it leaves the Menu scene loaded.
		Assert.Contains("> Track: Desert B < (grey)", Play.Run("D"));
		Play.Run("S", "S", "Space");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Contains("> Back <", Play.Run("S"));
		Assert.Contains("Freeplay | Options | > Exit <", Play.Run("Space"));
	}

	[Fact]
	public void StartCareerMakesCareerAndLoadsCityA()
	{
		Play.Boot();
		Play.Run("wait 0.2", "Space");
		// One D press raises the career length to four tracks.
		Assert.Contains("> Career Type: 4 <", Play.Run("D"));
		Play.Run("S", "S", "Space");
		Assert.Equal("City A", Application.loadedLevelName);
		Assert.Equal(GameController.GameType.CAREER, GameController.gameType);
		Assert.Equal(1, GameController.career.currentPlays);
		Assert.Equal(4, GameController.career.maxPlays);
		Assert.Equal(8, GameController.career.players.Count);
		Assert.Equal(0, GameController.career.players["Memeslayer"]);
		Assert.Equal(0, GameController.career.players["Jared"]);
	}
}
