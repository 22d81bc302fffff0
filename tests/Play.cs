using System;
using System.IO;
using System.Linq;
using System.Threading;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Shared setup: each test has its own PlayerPrefs and server store in a fresh temporary folder,
/// starts the example's scenes, and plays through the engine stand-in as a player would.
/// </summary>
public abstract class Play {
	protected StringWriter output;

	protected Play() {
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		Application.platform = RuntimePlatform.Android;
		Screen.width = 1080;
		Screen.height = 1920;
		Host.reset();
	}

	/// <summary>A new start of the app; with a name, the name is already kept and the genuine pop-up closed.</summary>
	protected void start(string name = null, bool popups = false) {
		if(name != null) {
			PlayerPrefs.SetString("_Player_Name_", name);
		}
		Host.reset();
		output = new StringWriter();
		Console.SetOut(output);
		if(popups) {
			Scenes.popups();
		} else {
			Scenes.game();
		}
		Host.frame();
		if(name != null) {
			button(0);
		}
	}

	protected static void send(string target, string method, object value = null) {
		Program.send(Program.find(target), method, value?.ToString());
		Host.frame();
	}

	/// <summary>Presses a button of the pop-up shown.</summary>
	protected static void button(int i) {
		send("PopUp(Clone)", "_eventBT", "Button" + i);
	}

	protected static string text(string target) {
		return Program.find(target).GetComponent<Text>().text;
	}

	protected static bool shown(string target) {
		return Host.scene().Any(go => ("/" + Program.path(go)).EndsWith("/" + target));
	}

	protected static void until(Func<bool> done) {
		for(int i = 0; i < 1000 && !done(); i++) {
			Host.frame();
			Thread.Sleep(2);
		}
		Assert.True(done());
	}

	protected static ParseObject[] rows(string className) {
		return ParseObject.GetQuery(className).FindAsync().Result.ToArray();
	}

	protected static void putRows(string json) {
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "ParseStore.json"), json);
	}

	protected static LittleAvatar avatar() {
		return UnityEngine.Object.FindObjectsOfType<LittleAvatar>()[0];
	}

	/// <summary>The name of the avatar's sprite: its state.</summary>
	protected static string avatarShows() {
		return avatar().GetComponent<SpriteRenderer>().sprite.name;
	}

	/// <summary>The barrel above the avatar's.</summary>
	protected static Barrel nextBarrel() {
		Transform barrels = GameObject.FindWithTag("BarrelManager").transform;
		int i = Enumerable.Range(0, barrels.childCount).First(k => barrels.GetChild(k) == avatar().transform.parent);
		return barrels.GetChild(i + 1).GetComponent<Barrel>();
	}

	/// <summary>Play, then the countdown to Go.</summary>
	protected static void play() {
		send("UIManager", "_PB_Play");
		Host.run(2.1f);
	}

	protected static void jump() {
		send("MainBehavior", "event_Button", (int)nextBarrel().getBarrelColor());
		Host.run(0.2f);
	}

	protected static void tumble() {
		send("MainBehavior", "event_Button", ((int)nextBarrel().getBarrelColor() + 1) % 4);
		Host.run(1f);
	}
}
