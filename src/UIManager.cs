/*
 * Drives the game's single UI canvas. The public _PB_ methods are button handlers, and the _ev_
 * methods are callbacks that popup, ad, purchase or network singletons reach by name through
 * EventLinker. Screens switch by activating one child panel of "Canvas" (InGame, MainMenu,
 * PauseMenu, LostMenu, SettingMenu, TopScore) and deactivating the rest. The update methods copy
 * score, mode, setting and dragon state from MainBehavior and the other managers into Text and
 * Image components. The only state kept here is the portrait flag: Start reads it from PlayerPrefs
 * and the orientation setting rewrites it, while Awake shows the main menu before Start applies
 * the layout.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// Several methods are named in EventLinker strings ("replay", "updateTopScore",
/// "_PB_startRewardAds", "_ev_QuitGame", "_ev_BuyNoAds", "_ev_BuyingNoAdsSucces",
/// "_ev_RestoreNoAdsSuccess"), so renaming any of them breaks those links without a compile error.
/// </summary>
public class UIManager : SingletonBehaviour<UIManager> {
	
	// store key
	private const string SCREEN_ORIENT = "_Screen_Orientation_";
	/// <summary>
	/// Cached orientation, true for portrait; it mirrors the PlayerPrefs value under SCREEN_ORIENT,
	/// stored as 1 or 0.
	/// </summary>
	private bool portrait;

	// particule
	public GameObject prefabParticuleDragonOn;
	/// <summary>
	/// Spawned at the dragon button's particle point when dragon mode is toggled: the On prefab
	/// when the mode ends up active, the Off prefab otherwise.
	/// </summary>
	public GameObject prefabParticuleDragonOff;
	/// <summary>
	/// Applied to the main camera by updateMode, one color per mode.
	/// </summary>
	public Color backgroundColorNormal;
	public Color backgroundColorHardCore;

	/// <summary>
	/// The menu is shown and true returned only when the base Awake returns true; otherwise nothing
	/// else runs here and false is passed back.
	/// </summary>
	protected override bool Awake () {
		if(base.Awake()) {
			showMenu();
			return true;
		}
		return false;
	}

	// Use this for initialization
	void Start () {
		// A missing key defaults to 1, so a first launch is portrait; any stored value other than
		// 1 means landscape left.
		portrait = PlayerPrefs.GetInt(SCREEN_ORIENT, 1) == 1;
		Screen.orientation = portrait ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft;
		// The canvas layout is switched to match the orientation just applied, so the in-game and
		// settings children agree with the screen.
		usePortraitLayout(portrait);
	}
	
	// Update is called once per frame
	void Update () {
	}

	//BUTTONS event

	public void _PB_Play() {
		// The in-game panel is shown first, then MainBehavior starts a run; replay uses the same
		// order.
		showGame();
		MainBehavior.Instance.init();
	}

	public void _PB_Mode() {
		// When hard mode is still locked the tap is ignored; otherwise the flag flips and
		// updateMode refreshes label, badges, environment and camera color.
		if(MainBehavior.Instance.isHardModeUnlock()) {
			MainBehavior.Instance.toggleHardMode();
			updateMode();
		}
	}

	public void _PB_AddDragon() {
		// Only the accept button carries an event (_PB_startRewardAds on this object); the refuse
		// button has none.
		PopUpButton yesB  = new PopUpButton(LanguageManager.Instance.GetText("popup.adsaccept"), new EventLinker(gameObject, "_PB_startRewardAds"));
		PopUpButton noB  = new PopUpButton(LanguageManager.Instance.GetText("popup.adsrefuse"), null);
		string contents = LanguageManager.Instance.GetText("popup.adscontents");
		string title = LanguageManager.Instance.GetText("popup.adstitle");
		PopUpManager.Instance.creatPopUpQuestion(5, title, contents, yesB, noB);
	}

	public void _PB_startRewardAds() {
		// The reward callback targets MainBehavior's event_rewardDragon, not this object, and is
		// registered before the ad is requested.
		EventLinker el = new EventLinker(MainBehavior.Instance.gameObject, "event_rewardDragon");
		AdSystem.Instance.setEventRewarded(el);
		AdSystem.Instance.showInterstitial(true, true);
	}

	public void _PB_Pause() {
		showPause();
		MainBehavior.Instance.setPause(true);
	}

	public void _PB_Menu() {
		showMenu();
		MainBehavior.Instance.backToMenu();
	}

	public void _PB_ToogleDragon() {
		MainBehavior.Instance.toggleDragonMode();
		updateDragonMode();
		// The particle child's position serves both as the 2D sound position (x and y only) and as
		// the spawn point. The mode was toggled above, so getDragonMode already gives the new
		// state: turning on plays "Dragon" and spawns the On prefab.
		Vector3 v3 = transform.FindChild("Canvas").FindChild("InGame").FindChild("BDragon").FindChild("Particule").position;
		MainBehavior.Instance.sound.playOnce(MainBehavior.Instance.getDragonMode() ?"Dragon" : "StopDragon", new Vector2(v3.x, v3.y));
		UnityEngine.Object go = Instantiate(MainBehavior.Instance.getDragonMode() ? prefabParticuleDragonOn : prefabParticuleDragonOff, v3, Quaternion.identity);
		// Each spawned effect is destroyed 2 seconds later, so repeated taps do not pile up
		// instances.
		Destroy(go, 2f);
	}

	public void _PB_Replay() {
		// No-ads owners replay at once. Otherwise replay is registered as the show-result
		// callback, and it is also called directly when showInterstitial returns false, so a new
		// run starts whether or not an ad is shown.
		if(PurchaseManager.Instance.checkNoAdsVersion()) {
			replay();
		}
		else {
			EventLinker el = new EventLinker(gameObject, "replay");
			AdSystem.Instance.setEventShowResult(el);
			bool success = AdSystem.Instance.showInterstitial(false, false);
			if(success == false) {
				replay();
			}
		}
	}

	/// <summary>
	/// The show-result callback set by _PB_Replay is cleared before the panel switch and init,
	/// which follow the same order as _PB_Play.
	/// </summary>
	public void replay() {
		MainBehavior.Instance.clearScene();
		AdSystem.Instance.clearEventShowResult();
		showGame();
		MainBehavior.Instance.init();
	}

	public void _PB_Resume() {
		showGame();
		MainBehavior.Instance.setPause(false);
	}

	public void _PB_TopScore() {
		// The callback is registered before the request; meanwhile the panel opens with the
		// loading text, which updateTopScore later replaces.
		NetworkManager.Instance.setScoreEvent(new EventLinker(gameObject, "updateTopScore"));
		// The second argument is the slot of the current mode. The hardcore badge below
		// follows the same flag.
		NetworkManager.Instance.updateTopScore(50, MainBehavior.Instance.getHardMode() ? (int)_topScoreType.HARDMODE_SCORE : (int)_topScoreType.NORMALMODE_SCORE);
		transform.FindChild("Canvas").FindChild("TopScore").FindChild("Hardcore").gameObject.SetActive(MainBehavior.Instance.getHardMode());
		transform.FindChild("Canvas").FindChild("TopScore").FindChild("ScoreContent").FindChild("MaskContent").FindChild("Content").GetComponent<Text>().text = LanguageManager.Instance.GetText("topscore.loading");
		showTopScore();
	}

	public void _PB_CloseTopScore() {
		showMenu();
	}

	public void _PB_Credit() {
		Application.OpenURL("http://www.lannonex-studio.com/");
	}

	/// <summary>
	/// True opens the settings panel and refreshes its labels at once; false just returns to the
	/// main menu.
	/// </summary>
	public void _PB_Setting(bool setactive) {
		if(setactive) {
			showSetting();
			updateSetting();

		}
		else {
			showMenu();
		}
	}

	public void _PB_SettingSound() {
		AudioManager.Instance.toggleSound();
		updateSetting();
	}

	public void _PB_SettingMusic() {
		AudioManager.Instance.toggleMusic();
		updateSetting();
	}

	public void _PB_SettingLanguage(int lang) {
		// Reselecting the current language does nothing; a new one is set and the language buttons
		// are recolored by updateSetting.
		if(lang != LanguageManager.Instance.getLanguageSelected()) {
			LanguageManager.Instance.setLanguage(lang);
			updateSetting();
		}
	}

	public void _PB_SettingScreenPortrait(bool wantPortrait) {
		// Acts only on a real change: it persists 1 or 0, rotates the screen, then swaps the
		// layouts; the call goes through UIManager.Instance, not this.
		if(wantPortrait != portrait) {
			portrait = wantPortrait;
			PlayerPrefs.SetInt(SCREEN_ORIENT, portrait ? 1 : 0);
			Screen.orientation = portrait ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft;
			UIManager.Instance.usePortraitLayout(portrait);
		}
	}

	public void _PB_SettingAds() {
		// The offer appears only while the no-ads version is not owned; the contents are the
		// localized text followed directly by the price string.
		if(!PurchaseManager.Instance.checkNoAdsVersion()) {
			PopUpButton yesB  = new PopUpButton(LanguageManager.Instance.GetText("popup.quityes"), new EventLinker(gameObject, "_ev_BuyNoAds"));
			PopUpButton noB  = new PopUpButton(LanguageManager.Instance.GetText("popup.quitno"), null);
			string contents = LanguageManager.Instance.GetText("popup.noads") + PurchaseManager.Instance.getPriceNoAdsVersion();
			string title = LanguageManager.Instance.GetText("popup.noadstitle");
			PopUpManager.Instance.creatPopUpQuestion(1, title, contents, yesB, noB);
		}
	}

	public void _PB_SettingRestoreAds() {
		if(!PurchaseManager.Instance.checkNoAdsVersion()) {
			// Any purchase callback left by _ev_BuyNoAds is cleared, and _ev_RestoreNoAdsSuccess,
			// which takes a bool, is registered before the restore starts.
			PurchaseManager.Instance.setMarketPurchaseEvent(null);
			PurchaseManager.Instance.setRestoreTransactionsEvent(new EventLinker(gameObject, "_ev_RestoreNoAdsSuccess"));
			PurchaseManager.Instance.restoreNoAdsVersion();
		}
	}

	public void _PB_ShareTW() {
		string strShare = string.Empty;
		// A score equal to the best counts as a record. Example: score 120 and best 120 pick
		// "share.scorerecord1"; score 80 and best 120 pick "share.score1". Both end with
		// "share.score2".
		if(MainBehavior.Instance.getScore() >= MainBehavior.Instance.getBestScore()) {
			strShare = LanguageManager.Instance.GetText("share.scorerecord1") + MainBehavior.Instance.getScore().ToString() + LanguageManager.Instance.GetText("share.score2");
		}
		else {
			strShare = LanguageManager.Instance.GetText("share.score1") + MainBehavior.Instance.getScore().ToString() + LanguageManager.Instance.GetText("share.score2");
		}

		SocialNetwork.Instance.ShareToTwitter(strShare);
	}

	public void _PB_ShareFB() {
		string strShare = string.Empty;
		// Builds the same text as _PB_ShareTW; only the target network differs.
		if(MainBehavior.Instance.getScore() >= MainBehavior.Instance.getBestScore()) {
			strShare = LanguageManager.Instance.GetText("share.scorerecord1") + MainBehavior.Instance.getScore().ToString() + LanguageManager.Instance.GetText("share.score2");
		}
		else {
			strShare = LanguageManager.Instance.GetText("share.score1") + MainBehavior.Instance.getScore().ToString() + LanguageManager.Instance.GetText("share.score2");
		}

		SocialNetwork.Instance.ShareToFacebook(strShare);
	}
	
	// EVENTs
	public void _ev_Lost() {
		// In-game particles are turned off before the end screen, and showEnd also saves the best
		// score.
		MainBehavior.Instance.setParticuleActive(false);
		showEnd();
	}

	public void _ev_AskQuit() {
		// Only the yes button has an event, which quits the application through _ev_QuitGame.
		PopUpButton yesB  = new PopUpButton(LanguageManager.Instance.GetText("popup.quityes"), new EventLinker(gameObject, "_ev_QuitGame"));
		PopUpButton noB  = new PopUpButton(LanguageManager.Instance.GetText("popup.quitno"), null);
		string title = LanguageManager.Instance.GetText("popup.quittitle");
		string contents = LanguageManager.Instance.GetText("popup.quittext");
		PopUpManager.Instance.creatPopUpQuestion(1, title, contents, yesB, noB);
	}

	public void _ev_QuitGame() {
		Application.Quit();
	}

	public void _ev_ErrGenuine() {
		// A single-button information popup; its title reuses the quit popup's key.
		PopUpButton okB  = new PopUpButton(LanguageManager.Instance.GetText("popup.cheatok"), null);
		string title = LanguageManager.Instance.GetText("popup.quittitle");
		string contents = LanguageManager.Instance.GetText("popup.cheattext");
		PopUpManager.Instance.creatPopUpInformation(11, title, contents, okB);
	}

	public void _ev_BuyNoAds() {
		// The success callback is registered before the purchase starts.
		PurchaseManager.Instance.setMarketPurchaseEvent(new EventLinker(gameObject, "_ev_BuyingNoAdsSucces"));
		PurchaseManager.Instance.buyNoAdsVersion();
	}

	public void _ev_BuyingNoAdsSucces() {
		PopUpButton okB  = new PopUpButton(LanguageManager.Instance.GetText("popup.cheatok"), null);
		string title = LanguageManager.Instance.GetText("popup.noadstitle");
		string contents = LanguageManager.Instance.GetText("popup.thxnoads");
		PopUpManager.Instance.creatPopUpInformation(12, title, contents, okB);
		// After the thank-you popup, the screen goes back to the main menu through
		// _PB_Setting(false).
		_PB_Setting(false);
	}

	public void _ev_RestoreNoAdsSuccess(bool success) {
		PopUpButton okB  = new PopUpButton(LanguageManager.Instance.GetText("popup.cheatok"), null);
		string title = LanguageManager.Instance.GetText("popup.noadstitle");
		// The bool from the restore decides between the success and failure texts; both paths end
		// on the main menu.
		string contents = LanguageManager.Instance.GetText(success ? "popup.successnoads" : "popup.failnoads");
		PopUpManager.Instance.creatPopUpInformation(12, title, contents, okB);
		_PB_Setting(false);
	}

	private void showNews() {
		//search actual news
		News news = NetworkManager.Instance.getNews();
		// A null result shows nothing. A news item with a positive m_code also grants that many
		// dragon points; zero or negative codes grant none.
		if(news != null) {
			PopUpManager.Instance.creatPopUpInformation(5, news.m_title, news.m_contents, null);
			if(news.m_code > 0) {
				MainBehavior.Instance.addDragonPoint(news.m_code);
			}
			NetworkManager.Instance.skipLastNews();
		}
	}

	// MENU ACTION

	private void showMenu() {
		// Each show method sets every panel explicitly, so the result does not depend on which
		// panel was active before.
		transform.FindChild("Canvas").FindChild("InGame").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("MainMenu").gameObject.SetActive(true);
		transform.FindChild("Canvas").FindChild("PauseMenu").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("LostMenu").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("SettingMenu").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("TopScore").gameObject.SetActive(false);
	}

	private void showSetting() {
		transform.FindChild("Canvas").FindChild("InGame").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("MainMenu").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("PauseMenu").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("LostMenu").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("SettingMenu").gameObject.SetActive(true);
		transform.FindChild("Canvas").FindChild("TopScore").gameObject.SetActive(false);
	}

	private void showEnd() {
		// MainMenu is not touched here, so it keeps whatever state it had, which is inactive after
		// showGame.
		transform.FindChild("Canvas").FindChild("InGame").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("PauseMenu").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("LostMenu").gameObject.SetActive(true);
		transform.FindChild("Canvas").FindChild("SettingMenu").gameObject.SetActive(false);
		// testAndSaveBestScore runs every time the end screen opens, and its result shows exactly
		// one of the Record and BestScore labels.
		bool isRecord = MainBehavior.Instance.testAndSaveBestScore();
		transform.FindChild("Canvas").FindChild("LostMenu").FindChild("Record").gameObject.SetActive(isRecord);
		transform.FindChild("Canvas").FindChild("LostMenu").FindChild("BestScore").gameObject.SetActive(!isRecord);
		transform.FindChild("Canvas").FindChild("TopScore").gameObject.SetActive(false);
	}

	private void showPause() {
		transform.FindChild("Canvas").FindChild("InGame").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("MainMenu").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("SettingMenu").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("PauseMenu").gameObject.SetActive(true);
		transform.FindChild("Canvas").FindChild("LostMenu").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("TopScore").gameObject.SetActive(false);
	}

	private void showGame() {
		transform.FindChild("Canvas").FindChild("InGame").gameObject.SetActive(true);
		transform.FindChild("Canvas").FindChild("MainMenu").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("PauseMenu").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("LostMenu").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("SettingMenu").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("TopScore").gameObject.SetActive(false);
	}

	private void showTopScore() {
		transform.FindChild("Canvas").FindChild("InGame").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("MainMenu").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("PauseMenu").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("LostMenu").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("SettingMenu").gameObject.SetActive(false);
		transform.FindChild("Canvas").FindChild("TopScore").gameObject.SetActive(true);
	}

	// Update UI info

	public void updateScore(int score) {
		// The same value goes to three panels, so whichever one is visible shows the current
		// score.
		transform.FindChild("Canvas").FindChild("LostMenu").FindChild("Score").GetComponent<Text>().text = score.ToString();
		transform.FindChild("Canvas").FindChild("PauseMenu").FindChild("Score").GetComponent<Text>().text = score.ToString();
		transform.FindChild("Canvas").FindChild("InGame").FindChild("Score").GetComponent<Text>().text = score.ToString();
	}

	public void updateBestScore(int bestscore) {
		transform.FindChild("Canvas").FindChild("MainMenu").FindChild("Score").GetComponent<Text>().text = bestscore.ToString();
		transform.FindChild("Canvas").FindChild("PauseMenu").FindChild("BestScore").GetComponent<Text>().text = bestscore.ToString();
		// The end screen label puts the localized "end.bestscore" text before the number; the
		// other two show the bare number.
		transform.FindChild("Canvas").FindChild("LostMenu").FindChild("BestScore").GetComponent<Text>().text = LanguageManager.Instance.GetText("end.bestscore") + bestscore.ToString();
		// The same string, built from the best score with the argument 3 and the mode's key, is
		// shown on both the main menu and the end screen.
		string hashScore = MainBehavior.Instance.getSecureString(bestscore, 3, MainBehavior.Instance.getHardMode());
		transform.FindChild("Canvas").FindChild("MainMenu").FindChild("Hash").GetComponent<Text>().text = hashScore;
		transform.FindChild("Canvas").FindChild("LostMenu").FindChild("Hash").GetComponent<Text>().text = hashScore;
	}

	public void updateTopScore() {
		// Fallback used when the network list is null or empty: one line ranking the local player
		// first with the saved best score, marked with "*" and without a trailing newline.
		string txt = "\n1\t- " + MainBehavior.Instance.getPlayerName() + "* " + MainBehavior.Instance.getBestScore().ToString();
		LinkedList<Score> topscore = NetworkManager.Instance.getTopScore();
		if(topscore != null && topscore.Count > 0) {
			txt = "\n";
			int i = 1;
			foreach(Score sc in topscore) {
				// Entries are numbered from 1 in list order, and the player's own entry gets the
				// "*" marker. Example: A with 300 and B with 250, where B is the player, gives
				// "\n1\t- A 300\n2\t- B* 250\n".
				txt += i.ToString() + "\t- " + sc.m_name + ((sc.m_itsYou) ? "* " : " ") + sc.m_score + "\n"; 
				++i;
			}
		}
		transform.FindChild("Canvas").FindChild("TopScore").FindChild("ScoreContent").FindChild("MaskContent").FindChild("Content").GetComponent<Text>().text = txt;
	}

	public void updateSetting() {
		string strON = LanguageManager.Instance.GetText("setting.on");
		string strOFF = LanguageManager.Instance.GetText("setting.off");
		int idLangSelect = LanguageManager.Instance.getLanguageSelected();
		// Language buttons are expected as children Lang0 to Lang(count-1); the selected one is
		// white and the others grey.
		for(int i = 0; i < LanguageManager.Instance.getCountLanguage(); ++i) {
			transform.FindChild("Canvas").FindChild("SettingMenu").FindChild("Language").FindChild("Lang" + i).FindChild("Text").GetComponent<Text>().color = ((i == idLangSelect) ? Color.white : Color.grey);
		}
		transform.FindChild("Canvas").FindChild("SettingMenu").FindChild("Sound").FindChild("Button").FindChild("Text").GetComponent<Text>().text = AudioManager.Instance.isSound() ? strON : strOFF;
		transform.FindChild("Canvas").FindChild("SettingMenu").FindChild("Music").FindChild("Button").FindChild("Text").GetComponent<Text>().text = AudioManager.Instance.isMusic() ? strON : strOFF;
		transform.FindChild("Canvas").FindChild("SettingMenu").FindChild("Ads").FindChild("Button").FindChild("Text").GetComponent<Text>().text = LanguageManager.Instance.GetText(PurchaseManager.Instance.checkNoAdsVersion() ? "setting.vnoads" : "setting.vads");
		// The restore button appears only while the no-ads version is not owned and the platform
		// is not Android.
		transform.FindChild("Canvas").FindChild("SettingMenu").FindChild("Ads").FindChild("Restore").gameObject.SetActive(!PurchaseManager.Instance.checkNoAdsVersion() && Application.platform != RuntimePlatform.Android);
	}

	public void updateMode() {
		// The frame shows whenever hard mode is unlocked, whichever mode is selected.
		transform.FindChild("Canvas").FindChild("MainMenu").FindChild("Mode").FindChild("Cadre").gameObject.SetActive(MainBehavior.Instance.isHardModeUnlock());
		if(MainBehavior.Instance.getHardMode()) {
			transform.FindChild("Canvas").FindChild("MainMenu").FindChild("Mode").GetComponent<Text>().color = Color.red;
			transform.FindChild("Canvas").FindChild("MainMenu").FindChild("Mode").GetComponent<Text>().text = LanguageManager.Instance.GetText("main.hard");
			transform.FindChild("Canvas").FindChild("LostMenu").FindChild("Hard").gameObject.SetActive(true);
			transform.FindChild("Canvas").FindChild("MainMenu").FindChild("Hard").gameObject.SetActive(true);
			transform.FindChild("Canvas").FindChild("InGame").FindChild("Hard").gameObject.SetActive(true);
			// The environment is looked up by its "Environement" tag on each call, and its Normal
			// and Hard children are always set to opposite states.
			GameObject.FindGameObjectWithTag("Environement").transform.FindChild("Normal").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("Environement").transform.FindChild("Hard").gameObject.SetActive(true);
			Camera.main.backgroundColor = backgroundColorHardCore;
		}
		else {
			transform.FindChild("Canvas").FindChild("MainMenu").FindChild("Mode").GetComponent<Text>().color = Color.white;
			transform.FindChild("Canvas").FindChild("MainMenu").FindChild("Mode").GetComponent<Text>().text = LanguageManager.Instance.GetText("main.normal");
			transform.FindChild("Canvas").FindChild("LostMenu").FindChild("Hard").gameObject.SetActive(false);
			transform.FindChild("Canvas").FindChild("MainMenu").FindChild("Hard").gameObject.SetActive(false);
			transform.FindChild("Canvas").FindChild("InGame").FindChild("Hard").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("Environement").transform.FindChild("Normal").gameObject.SetActive(true);
			GameObject.FindGameObjectWithTag("Environement").transform.FindChild("Hard").gameObject.SetActive(false);
			Camera.main.backgroundColor = backgroundColorNormal;
		}
	}

	public void updateDragonMode() {
		// The button is visible only with at least one dragon point and while getDragonAlreadyUsed
		// is false.
		transform.FindChild("Canvas").FindChild("InGame").FindChild("BDragon").gameObject.SetActive((MainBehavior.Instance.getDragonPoint() > 0) && (!MainBehavior.Instance.getDragonAlreadyUsed()));
		Color colornotselect = Color.white;
		// Off shows the button white at 0.7 alpha; on shows it fully opaque, with its particle
		// child active.
		colornotselect.a = 0.7f;
		transform.FindChild("Canvas").FindChild("InGame").FindChild("BDragon").FindChild("Button").GetComponent<Image>().color = (MainBehavior.Instance.getDragonMode()) ? Color.white : colornotselect;
		transform.FindChild("Canvas").FindChild("InGame").FindChild("BDragon").FindChild("Particule").gameObject.SetActive(MainBehavior.Instance.getDragonMode());
	}

	public void updateDragonPoint(int dp) {
		transform.FindChild("Canvas").FindChild("MainMenu").FindChild("DragonPoint").GetComponent<Text>().text = dp.ToString();
		// The Add button shows while points are below the maximum. Example: a maximum of 3 with dp
		// 2 shows it, and dp 3 hides it.
		transform.FindChild("Canvas").FindChild("MainMenu").FindChild("DragonPoint").FindChild("Add").gameObject.SetActive((dp < MainBehavior.Instance.getMaxDragonPoint()));
	}

	public void setCountdown(int val) {
		string txt = string.Empty;
		// 0 shows "Go" and 1 to 3 show the digit; any other value, such as 4 or -1, clears the
		// text.
		if(val == 0) txt = "Go";
		else if(val > 0 && val <= 3) txt = val.ToString();
		transform.FindChild("Canvas").FindChild("InGame").FindChild("Countdown").GetComponent<Text>().text = txt;
	}

	// Portrait Activation
	public void usePortraitLayout(bool portrait) {
		// The parameter shadows the portrait field and is not stored; each landscape/portrait pair
		// is set to opposite states.
		transform.FindChild("Canvas").FindChild("InGame").FindChild("Landscape").gameObject.SetActive(!portrait);
		transform.FindChild("Canvas").FindChild("InGame").FindChild("Portrait").gameObject.SetActive(portrait);
		transform.FindChild("Canvas").FindChild("SettingMenu").FindChild("ScreenOrient").FindChild("Portrait").gameObject.SetActive(portrait);
		transform.FindChild("Canvas").FindChild("SettingMenu").FindChild("ScreenOrient").FindChild("Landscape").gameObject.SetActive(!portrait);
	}

	/// <summary>
	/// Returns the cached flag, which Start and _PB_SettingScreenPortrait keep equal to the stored
	/// preference.
	/// </summary>
	public bool isPortrait() {
		return portrait;
	}
}
