/*
 * Checks three rules: colour matching for double colours, when ads show and reward, and how
 * best-score rows in the local server store change. The colour test uses a bare MainBehavior; the
 * others start the game with the name "Ann" already kept.
 */
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on: double colours, ads and the server's best scores.</summary>
public class RuleTests : Play {

	[Fact]
	public void aDoubleColourTakesItsTwoColoursAndGivesTheOtherAsComplement() {
		MainBehavior main = new GameObject("MainBehavior").AddComponent<MainBehavior>();
		var doubles = new[]{ (_color.RED_YELLOW, _color.RED, _color.YELLOW), (_color.RED_GREEN, _color.RED, _color.GREEN),
			(_color.BLUE_YELLOW, _color.BLUE, _color.YELLOW), (_color.BLUE_GREEN, _color.BLUE, _color.GREEN) };
		foreach((_color both, _color a, _color b) in doubles) {
			// Casting 0 to 3 covers the four single colours; a double colour matches just its two
			// parts.
			Assert.Equal(new[]{ a, b }, Enumerable.Range(0, 4).Select(c => (_color)c).Where(c => main.testMultiColor(both, c)));
			Assert.Equal((b, a), (main.complementaryColor(both, a), main.complementaryColor(both, b)));
		}
		// A single colour matches only itself, and its complement is the colour passed second.
		Assert.True(main.testMultiColor(_color.GREEN, _color.GREEN));
		Assert.False(main.testMultiColor(_color.GREEN, _color.RED));
		Assert.Equal(_color.RED, main.complementaryColor(_color.BLUE, _color.RED));
	}

	[Fact]
	public void adsShowEachPeriodOrByChanceOrWhenForcedAndRewardOnlyRewardedOnes() {
		start("Ann");
		AdSystem ads = AdSystem.Instance;
		// With chance at zero, three calls in a row show nothing and the next two show one ad
		// between them.
		ads.randomAdApparition = 0;
		// Counts each "Ad shown" in the console output captured since start: pieces after the
		// split, minus one.
		int shownAds() => output.ToString().Split("Ad shown").Length - 1;
		for(int i = 0; i < 3; i++) {
			Assert.False(ads.showInterstitial());
		}
		Assert.Equal(0, shownAds());
		ads.showInterstitial();
		ads.showInterstitial();
		Assert.Equal(1, shownAds());
		ads.randomAdApparition = 100;
		ads.showInterstitial();
		Assert.Equal(2, shownAds());
		ads.setEventRewarded(new EventLinker(MainBehavior.Instance.gameObject, "event_rewardDragon"));
		// A forced but unrewarded ad returns true yet gives no dragon points; the frame lets the
		// event arrive.
		Assert.True(ads.showInterstitial(true, false));
		Host.frame();
		Assert.Equal(0, MainBehavior.Instance.getDragonPoint());
		ads.showInterstitial(true, true);
		Host.frame();
		Assert.Equal(2, MainBehavior.Instance.getDragonPoint());
		ads.adEnable = false;
		// Once ads are disabled even a forced call fails, so the count stays at four.
		Assert.False(ads.showInterstitial(true, true));
		Assert.Equal(4, shownAds());
	}

	[Fact]
	public void aBestScoreIsCreatedThenRenamedOrRaisedButNeverLowered() {
		start("Ann");
		// Starting with a name creates two rows; the loop polls frames until they exist.
		until(() => rows("BestScore").Length == 2);
		ParseObject row() => rows("BestScore").Single(r => r.Get<int>("slot") == 0);
		NetworkManager.Instance.setTopScore("Ann", 5, "five", 0);
		until(() => row().Get<int>("score") == 5);
		// A lower score renames the row but keeps its score and code.
		NetworkManager.Instance.setTopScore("Bea", 2, "lower", 0);
		until(() => row().Get<string>("playerName") == "Bea");
		Assert.Equal((5, "five"), (row().Get<int>("score"), row().Get<string>("securityCode")));
		NetworkManager.Instance.setTopScore("Bea", 9, "high", 0);
		until(() => row().Get<int>("score") == 9);
		// A higher score replaces score and code without adding a row.
		Assert.Equal(("high", 2), (row().Get<string>("securityCode"), rows("BestScore").Length));
	}
}
