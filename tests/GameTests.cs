/*
 * Plays the game end to end through the Play harness. Each test calls start to load the scene,
 * then presses buttons or sends UI messages. It moves simulated time on with Host.run, Host.frame
 * or until, and reads back texts, shown objects, stored rows, PlayerPrefs and logged output. Order
 * inside a test matters, because a popup or menu must be on screen before the button that answers
 * it is pressed.
 */
using System.Linq;
using System.Threading;
using Parse;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of the game, played through its scene.</summary>
public class GameTests : Play {

	[Fact]
	public void firstStartAsksTheGenuineCheckThenTheNameAndPostsBothScores() {
		// start with no name, so the first launch shows the genuine-copy warning over a main menu
		// in Normal mode.
		start();
		string screen = Program.show();
		Assert.Contains("MainMenu/Mode: \"Normal\"", screen);
		Assert.Contains("PopUp(Clone)/Text: \"This copy of the game could not be checked as genuine.\"", screen);
		// The first button closes the warning and brings up the name prompt.
		button(0);
		Assert.Equal("Your name...", text("Input/Placeholder"));
		// Confirming while the field is empty keeps the prompt open.
		button(0);
		Assert.True(shown("PopUp(Clone)"));
		Program.find("Input").GetComponent<InputField>().text = "Ann";
		button(0);
		Assert.False(shown("PopUp(Clone)"));
		// Scores are posted asynchronously, so the test polls until slots 0 and 1 both have a row.
		// Each row's code must equal getSecureString(0, 3, slot == 1) for its slot.
		until(() => rows("BestScore").Length == 2);
		Assert.All(rows("BestScore"), r => Assert.Equal(("Ann", MainBehavior.Instance.getSecureString(0, 3, r.Get<int>("slot") == 1)), (r.Get<string>("playerName"), r.Get<string>("securityCode"))));
		Assert.Equal(new[]{ 0, 1 }, rows("BestScore").Select(r => r.Get<int>("slot")).OrderBy(s => s));
		// On the second start, one press clears the warning and no name prompt follows, because
		// the saved name is used.
		start();
		button(0);
		Assert.False(shown("PopUp(Clone)"));
		Assert.Equal("Ann", MainBehavior.Instance.getPlayerName());
	}

	[Fact]
	public void aRunCountsDownJumpsOnTheRightColourAndEndsOnAWrongOne() {
		start("Ann");
		// Starting with a name skips the prompt, and _PB_Play begins a run.
		send("UIManager", "_PB_Play");
		// The countdown steps every half second through 3, 2, 1 and Go, so the whole count takes
		// two seconds.
		foreach(string count in new[]{ "3", "2", "1", "Go" }) {
			Assert.Equal(count, text("InGame/Countdown"));
			Host.run(0.5f);
		}
		jump();
		Assert.Equal("1", text("InGame/Score"));
		Assert.Contains("Sound Jump", output.ToString());
		Assert.Equal("standing", avatarShows());
		// A tumble ends the run, and LostMenu keeps the score it reached.
		tumble();
		Assert.Equal("tumbling", avatarShows());
		Assert.True(shown("LostMenu") && !shown("InGame"));
		Assert.Equal("1", text("LostMenu/Score"));
	}

	[Fact]
	public void standingStillTheBottomBarrelCarriesTheAvatarAwayAndTheGameEnds() {
		start("Ann");
		play();
		// With no input the run still goes at 3.5 s, but by 5 s the bottom barrel has carried the
		// avatar off, logging the fall sound.
		Host.run(3.5f);
		Assert.False(shown("LostMenu"));
		Host.run(1.5f);
		Assert.Contains("Sound Fall", output.ToString());
		Assert.True(shown("LostMenu"));
	}

	[Fact]
	public void theEndScreenShowsARecordThenTheBestScoreAndGoesToAReplayOrTheMenu() {
		start("Ann");
		play();
		jump();
		tumble();
		// A first score of 1 beats the stored 0, so Record shows instead of BestScore, and 1 is
		// saved locally and posted to slot 0.
		Assert.True(shown("LostMenu/Record") && !shown("LostMenu/BestScore"));
		Assert.Equal(1, PlayerPrefs.GetInt("_Best_Score_"));
		until(() => rows("BestScore").Any(r => r.Get<int>("slot") == 0 && r.Get<int>("score") == 1));
		// Replay resets the score to 0 and restarts the countdown; 2.1 s covers the two-second
		// count before the tumble.
		send("UIManager", "_PB_Replay");
		Assert.True(shown("InGame/Countdown"));
		Assert.Equal("0", text("InGame/Score"));
		Host.run(2.1f);
		tumble();
		// A score of 0 does not beat 1, so the best line shows instead of Record.
		Assert.True(!shown("LostMenu/Record") && shown("LostMenu/BestScore"));
		Assert.Equal("Best: 1", text("LostMenu/BestScore"));
		send("UIManager", "_PB_Menu");
		Assert.True(shown("MainMenu") && !shown("LostMenu"));
		Assert.Equal("1", text("MainMenu/Score"));
	}

	[Fact]
	public void pauseStopsTheRiverAndTheBackKeyPausesARunOrAsksToQuit() {
		start("Ann");
		play();
		send("UIManager", "_PB_Pause");
		Assert.True(shown("PauseMenu") && !shown("InGame"));
		// While paused the avatar's height stays fixed for a whole second; after resuming, it
		// drops within 3 s.
		float y = avatar().transform.position.y;
		Host.run(1f);
		Assert.Equal(y, avatar().transform.position.y);
		send("UIManager", "_PB_Resume");
		Host.run(3f);
		Assert.True(avatar().transform.position.y < y);
		// Escape during a run pauses it, while from the menu it raises the quit question.
		Host.key(KeyCode.Escape, false);
		Assert.True(shown("PauseMenu"));
		send("UIManager", "_PB_Menu");
		Host.key(KeyCode.Escape, false);
		Assert.Equal("Do you really want to quit?", text("PopUp(Clone)/Text"));
	}

	[Fact]
	public void hardModeUnlocksAtFiftyAndNeedsBothButtonsOfADoubleColour() {
		start("Ann");
		send("UIManager", "_PB_Mode");
		// Mode stays Normal while the best is below 50. The scene is started again after storing
		// 50, so the unlock is read.
		Assert.False(MainBehavior.Instance.getHardMode());
		PlayerPrefs.SetInt("_Best_Score_", 50);
		start("Ann");
		send("UIManager", "_PB_Mode");
		Assert.Equal(("Hard", Color.red), (text("MainMenu/Mode"), Program.find("MainMenu/Mode").GetComponent<Text>().color));
		Assert.True(shown("Environement/Hard") && !shown("Environement/Normal"));
		Assert.Equal(UIManager.Instance.backgroundColorHardCore, Camera.main.backgroundColor);
		Assert.Contains("Sound HardMode", output.ToString());
		play();
		Assert.True(shown("WaterManager/Lava(Clone)") && !shown("WaterManager/Water(Clone)"));
		// setColor forces the next barrel to a double colour. Red is held down while yellow is
		// pressed, which scores 1.
		nextBarrel().setColor(_color.RED_YELLOW);
		send("Portrait/Red", "OnPointerDown");
		send("MainBehavior", "event_Button", (int)_color.YELLOW);
		Assert.Equal("1", text("InGame/Score"));
		Host.run(0.2f);
		send("Portrait/Red", "OnPointerUp");
		// Pressing only green on a blue-green barrel is a miss, and after a second the avatar
		// tumbles.
		nextBarrel().setColor(_color.BLUE_GREEN);
		send("MainBehavior", "event_Button", (int)_color.GREEN);
		Host.run(1f);
		Assert.Equal("tumbling", avatarShows());
	}

	[Fact]
	public void theDragonCarriesTheAvatarUpInsteadOfEndingAndTheRunGoesOn() {
		// Three stored dragon points make the dragon button show during the run.
		PlayerPrefs.SetInt("_Dragon_Point_", 3);
		start("Ann");
		play();
		Assert.True(shown("InGame/BDragon"));
		send("UIManager", "_PB_ToogleDragon");
		Assert.True(MainBehavior.Instance.getDragonMode() && shown("BDragon/Particule"));
		// After 2.5 s the countdown is over. The tumble then lifts the avatar to position 1 and
		// higher, spends one point (3 to 2) and hides the button.
		Host.run(2.5f);
		float y = avatar().transform.position.y;
		tumble();
		Assert.Equal("dragon", avatarShows());
		Assert.True(avatar().getPos() == 1 && avatar().transform.position.y > y);
		Assert.Equal((2, false), (MainBehavior.Instance.getDragonPoint(), shown("InGame/BDragon")));
		// Waiting dragonDuration plus 2.1 s lets the flight end. The avatar stands again and a
		// jump still scores.
		Host.run(avatar().dragonDuration + 2.1f);
		Assert.Equal("standing", avatarShows());
		jump();
		Assert.Equal("1", text("InGame/Score"));
		Assert.False(shown("LostMenu"));
	}

	[Fact]
	public void aRewardedAdGivesTwoDragonPointsUpToNinetyNine() {
		start("Ann");
		send("UIManager", "_PB_AddDragon");
		// button(1) accepts the rewarded ad, and one frame lets the reward land: 0 + 2 = 2.
		button(1);
		Host.frame();
		Assert.Equal("2", text("MainMenu/DragonPoint"));
		// With 96 more the total is 98, and 98 + 2 = 100 is capped at 99, which also hides the add
		// button.
		MainBehavior.Instance.addDragonPoint(96);
		send("UIManager", "_PB_AddDragon");
		button(1);
		Host.frame();
		Assert.Equal("99", text("MainMenu/DragonPoint"));
		Assert.False(shown("DragonPoint/Add"));
	}

	[Fact]
	public void newsOfTheLanguageShowsItsPopUpGivesItsPointsThenTheNextOne() {
		// Two news rows are in language 0 and one is in language 1. The first start shows the
		// earliest language-0 item and grants its actionCode 3 as dragon points. The language-1
		// item is skipped, and the next start shows the following language-0 item, whose code 0
		// leaves the points at 3.
		putRows("{\"News\":[{\"title\":\"First\",\"contents\":\"Hi\",\"actionCode\":3,\"language\":0,\"createdAt\":\"2026-01-01\"},"
			+ "{\"title\":\"Premier\",\"contents\":\"Salut\",\"actionCode\":5,\"language\":1,\"createdAt\":\"2026-01-02\"},"
			+ "{\"title\":\"Second\",\"contents\":\"Again\",\"actionCode\":0,\"language\":0,\"createdAt\":\"2026-01-03\"}]}");
		start("Ann");
		until(() => shown("PopUp(Clone)"));
		Assert.Equal(("First", "Hi", "3"), (text("PopUp(Clone)/Title"), text("PopUp(Clone)/Text"), text("MainMenu/DragonPoint")));
		start("Ann");
		until(() => shown("PopUp(Clone)"));
		Assert.Equal(("Second", "3"), (text("PopUp(Clone)/Title"), text("MainMenu/DragonPoint")));
	}

	[Fact]
	public void theTopScoresListTheModesEntriesBestFirstWithAStarOnTheOwnOrTheLocalLine() {
		start();
		send("UIManager", "_PB_TopScore");
		until(() => text("TopScore/ScoreContent/MaskContent/Content") != "Loading...");
		// With no stored rows the board falls back to one starred local line with score 0.
		Assert.Equal("\n1\t- JohnDoe* 0", text("Content"));
		// The slot 1 row scoring 90 belongs to the other mode and is left out. Slot 0 rows sort
		// best first (30, 20, 10), and the row whose playerUniqueID equals _UID_ gets the star.
		putRows("{\"BestScore\":[{\"playerName\":\"Zed\",\"score\":10,\"slot\":0,\"playerUniqueID\":\"z\"},{\"playerName\":\"Bob\",\"score\":90,\"slot\":1,\"playerUniqueID\":\"b\"},"
			+ "{\"playerName\":\"Me\",\"score\":20,\"slot\":0,\"playerUniqueID\":\"me\"},{\"playerName\":\"Amy\",\"score\":30,\"slot\":0,\"playerUniqueID\":\"a\"}]}");
		PlayerPrefs.SetString("_UID_", "me");
		start("Me");
		send("UIManager", "_PB_TopScore");
		until(() => text("Content") != "Loading...");
		Assert.Equal("\n1\t- Amy 30\n2\t- Me* 20\n3\t- Zed 10\n", text("Content"));
		// Pressed twice in a row, the board shows one reply, not both.
		Program.send(Program.find("UIManager"), "_PB_TopScore");
		send("UIManager", "_PB_TopScore");
		// The pause gives both replies time to arrive before the list is checked.
		Thread.Sleep(200);
		until(() => text("Content") != "Loading...");
		Assert.Equal("\n1\t- Amy 30\n2\t- Me* 20\n3\t- Zed 10\n", text("Content"));
	}

	[Fact]
	public void settingsToggleSoundMusicLanguageAndOrientationAndKeepThem() {
		start("Ann");
		// Off iPhone, Restore stays hidden. Turning sound and music off sets both labels to OFF
		// and stops the camera's audio.
		send("UIManager", "_PB_Setting", true);
		Assert.False(shown("Ads/Restore"));
		send("UIManager", "_PB_SettingSound");
		send("UIManager", "_PB_SettingMusic");
		Assert.Equal(("OFF", "OFF"), (text("Sound/Button/Text"), text("Music/Button/Text")));
		Assert.False(Camera.main.GetComponent<AudioSource>().isPlaying);
		// Language 1 relabels the buttons, greys Lang0 and later swaps the logo sprite.
		send("UIManager", "_PB_SettingLanguage", 1);
		Assert.Equal("NON", text("Sound/Button/Text"));
		Assert.Equal((Color.grey, Color.white), (Program.find("Lang0/Text").GetComponent<Text>().color, Program.find("Lang1/Text").GetComponent<Text>().color));
		send("UIManager", "_PB_SettingScreenPortrait", false);
		Assert.True(shown("ScreenOrient/Landscape") && !shown("ScreenOrient/Portrait"));
		send("UIManager", "_PB_Setting", false);
		Assert.Equal("logo fr", Program.find("MainMenu/Logo").GetComponent<Image>().sprite.name);
		// Restarting as iPhone checks that sound, music, language and landscape were kept. Restore
		// now shows, and a run uses the landscape buttons.
		Application.platform = RuntimePlatform.IPhonePlayer;
		start();
		send("UIManager", "_PB_Setting", true);
		Assert.Equal(("NON", "NON"), (text("Sound/Button/Text"), text("Music/Button/Text")));
		Assert.False(Camera.main.GetComponent<AudioSource>().isPlaying);
		Assert.True(shown("Ads/Restore") && shown("ScreenOrient/Landscape"));
		send("UIManager", "_PB_Play");
		Assert.True(shown("InGame/Landscape/Red") && !shown("InGame/Portrait"));
	}

	[Fact]
	public void noAdsShowsThePriceStaysUnpaidFailsToRestoreAndOnceGivenSkipsTheAds() {
		start("Ann");
		send("UIManager", "_PB_SettingAds");
		Assert.Equal("Remove the ads for 0.99", text("PopUp(Clone)/Text"));
		// button(1) declines the purchase, so the no-ads version stays unpaid.
		button(1);
		Assert.False(PurchaseManager.Instance.checkNoAdsVersion());
		send("UIManager", "_PB_SettingRestoreAds");
		Assert.Equal("No purchase to restore was found.", text("PopUp(Clone)/Text"));
		Assert.True(shown("MainMenu"));
		Assert.True(PurchaseManager.Instance.giveNoAdsVersion());
		Assert.True(PurchaseManager.Instance.checkNoAdsVersion());
		// The ad chance is set to 100, so only the no-ads flag can explain why no ad is logged on
		// returning to the menu.
		AdSystem.Instance.randomAdApparition = 100;
		play();
		send("UIManager", "_PB_Menu");
		Host.frame();
		Assert.DoesNotContain("Ad shown", output.ToString());
	}

	[Fact]
	public void sharingCarriesTheEscapedMessageWithTheRecordWordingOnATie() {
		start("Ann");
		// Score 0 ties best 0, so the record wording is used. The message is URL-encoded, with
		// spaces as plus and ? as %3F.
		send("UIManager", "_PB_ShareTW");
		Assert.Contains("OpenURL http://twitter.com/intent/tweet?text=New+record!+I+crossed+0+barrels+on+the+river!+Can+you+beat+me%3F&lang=en", output.ToString());
		// With best 5 the score no longer ties, so the description drops the record wording.
		MainBehavior.Instance.setBestScore(5);
		send("UIManager", "_PB_ShareFB");
		Assert.Contains("&description=I+crossed+0+barrels+on+the+river!+Can+you+beat+me%3F&picture=", output.ToString());
	}

	[Fact]
	public void theQuitQuestionsYesQuitsAndCreditsOpenTheirAddress() {
		start("Ann");
		send("UIManager", "_PB_Credit");
		Assert.Contains("OpenURL http://www.", output.ToString());
		// Escape only raises the quit question, and button(1) answers yes.
		Host.key(KeyCode.Escape, false);
		Assert.False(Host.quit);
		button(1);
		Assert.True(Host.quit);
	}

	[Theory]
	[InlineData(1920, 1080, 0.342f, 0f, 0.316f, 1f)]
	[InlineData(1080, 2400, 0f, 0.1f, 1f, 0.8f)]
	public void theCameraKeepsItsRatioWithBars(int width, int height, float x, float y, float w, float h) {
		// The screen size is set before start, since it decides the camera rect. At 1920x1080 the
		// bars go on the sides: width 0.316, x = (1 − 0.316) / 2 = 0.342. At 1080x2400 they go top
		// and bottom: height 0.8, y = 0.1.
		Screen.width = width;
		Screen.height = height;
		start();
		Rect r = Camera.main.rect;
		// The floats are compared within 0.001.
		Assert.Equal(new[]{ x, y, w, h }, new[]{ r.x, r.y, r.width, r.height }, (a, b) => System.Math.Abs(a - b) < 0.001f);
	}
}
