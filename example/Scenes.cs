using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds the game's scene and the pop-up example's scene from the project's own
/// classes, with the objects, names, tags, components and inspector values that the scripts look
/// up. All art and sound are blank placeholders named after what they stand for.
/// </summary>
public static class Scenes {

	public static void game() {
		GameObject cam = new GameObject("Main Camera");
		// Camera.main finds the camera by this tag, and show() prints that camera's rect and
		// background.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>();
		RatioCameraBehavior ratio = cam.AddComponent<RatioCameraBehavior>();
		ratio.ratioW = 9;
		ratio.ratioH = 16;
		new GameObject("WaterManager").tag = "WaterManager";
		new GameObject("BarrelManager").tag = "BarrelManager";
		GameObject env = new GameObject("Environement");
		env.tag = "Environement";
		node(env, "Normal").AddComponent<SpriteRenderer>().sprite = new Sprite("river banks");
		node(env, "Hard").AddComponent<SpriteRenderer>().sprite = new Sprite("volcano");

		add<LanguageManager>(new GameObject("LanguageManager"));
		GameObject main = new GameObject("MainBehavior");
		main.AddComponent<AudioSource>();
		add<MainBehavior>(main, m => {
			m.prefabBarrelStart = new[]{ spritePrefab("BarrelStart", "start barrel"), spritePrefab("BarrelStartHard", "start barrel hard") };
			m.prefabBarrel = new[]{ barrelPrefab("Barrel"), barrelPrefab("BarrelHard") };
			m.prefabWater = new[]{ spritePrefab("Water", "water") };
			m.prefabLava = new[]{ spritePrefab("Lava", "lava") };
			m.prefabAvatar = spritePrefab("LittleAvatar", "standing");
			LittleAvatar a = m.prefabAvatar.AddComponent<LittleAvatar>();
			// The standing sprite is the prefab's own starting sprite. LittleAvatar shows each
			// state through this SpriteRenderer, so the prefab needs one.
			a.spriteStanding = m.prefabAvatar.GetComponent<SpriteRenderer>().sprite;
			a.spriteJumping = new Sprite("jumping");
			a.spriteTumbling = new Sprite("tumbling");
			a.spriteFalling = new Sprite("falling");
			a.spriteDragon = new Sprite("dragon");
			// sound() names each clip after its id, so "Jump" gets idName Jump and a clip named
			// Jump. The random list is an empty array, not null.
			m.sound = new SoundPlayer {
				instantSound = new[]{ "Jump", "Tumble", "Fall", "Dragon", "StopDragon", "Countdown", "HardMode" }.Select(sound).ToArray(),
				instantRandomSound = new SoundPlayer.MultiSound[0],
				loopSound = new[]{ sound("River") }
			};
		});
		add<AudioManager>(new GameObject("AudioManager"), a => {
			a.musicClipMenu = new AudioClip("menu music");
			a.musicClipInGame = new AudioClip("in-game music");
			a.endMusicClip = new AudioClip("end music");
		});

		GameObject ui = new GameObject("UIManager");
		foreach(string path in new[]{ "InGame/Score", "InGame/Countdown", "MainMenu/Score", "MainMenu/Hash", "MainMenu/Mode", "MainMenu/DragonPoint",
				"PauseMenu/Score", "PauseMenu/BestScore", "LostMenu/Score", "LostMenu/BestScore", "LostMenu/Hash", "SettingMenu/Sound/Button/Text",
				"SettingMenu/Music/Button/Text", "SettingMenu/Ads/Button/Text", "TopScore/ScoreContent/MaskContent/Content" }) {
			// Each gets an empty Text, and show() skips empty texts, so these are listed only once
			// a script writes to them.
			node(ui, "Canvas/" + path).AddComponent<Text>();
		}
		// Labels follow the order of LanguageManager's files: Lang0 for en and Lang1 for fr.
		node(ui, "Canvas/SettingMenu/Language/Lang0/Text").AddComponent<Text>().text = "English";
		node(ui, "Canvas/SettingMenu/Language/Lang1/Text").AddComponent<Text>().text = "Français";
		foreach(string path in new[]{ "InGame/Hard", "InGame/BDragon/Button", "MainMenu/Mode/Cadre", "MainMenu/Hard", "MainMenu/DragonPoint/Add", "LostMenu/Record",
				"LostMenu/Hard", "SettingMenu/Ads/Restore", "SettingMenu/ScreenOrient/Portrait", "SettingMenu/ScreenOrient/Landscape", "TopScore/Hardcore" }) {
			// The placeholder is named after the path, e.g. "InGame/Hard" gives the sprite "InGame
			// Hard", which show() prints as UIManager/Canvas/InGame/Hard: image InGame Hard.
			image(node(ui, "Canvas/" + path), path.Replace('/', ' '));
		}
		foreach(string layout in new[]{ "Portrait", "Landscape" }) {
			foreach(string colour in new[]{ "Red", "Blue", "Green", "Yellow" }) {
				// Two layouts by four colours make eight buttons, such as
				// Canvas/InGame/Portrait/Red with the image "Red button".
				image(node(ui, "Canvas/InGame/" + layout + "/" + colour), colour + " button").gameObject.AddComponent<InputMobileButton>();
			}
		}
		node(ui, "Canvas/InGame/BDragon/Particule").AddComponent<ParticleSystem>();
		GameObject logo = node(ui, "Canvas/MainMenu/Logo");
		// No sprite yet, so show() lists the logo only once its sprite is set.
		image(logo, null);
		// The sprites are listed en then fr, the order of LanguageManager's language indexes.
		logo.AddComponent<LanguageImage>().images = new[]{ new Sprite("logo en"), new Sprite("logo fr") };
		add<UIManager>(ui, u => {
			u.prefabParticuleDragonOn = particlePrefab("DragonOn");
			u.prefabParticuleDragonOff = particlePrefab("DragonOff");
			u.backgroundColorNormal = new Color(0.2f, 0.6f, 0.9f);
			u.backgroundColorHardCore = new Color(0.4f, 0.1f, 0.1f);
		});

		add<PopUpManager>(new GameObject("PopUpManager"), p => p.prefabStandardPopUp = standardPopUp());
		add<NetworkManager>(new GameObject("NetworkManager"));
		add<AdSystem>(new GameObject("AdSystem"));
		add<PurchaseManager>(new GameObject("PurchaseManager"));
		add<SocialNetwork>(new GameObject("SocialNetwork"));
	}

	public static void popups() {
		add<PopUpManager>(new GameObject("PopUpManager"), p => p.prefabStandardPopUp = standardPopUp());
		GameObject spe = Host.prefab("SpecificPopUp");
		spe.AddComponent<PopUpWindow>();
		image(node(spe, "MyImage"), null);
		node(spe, "MyText").AddComponent<Text>();
		node(spe, "MyButton").AddComponent<Button>();
		node(spe, "MyButton/Text").AddComponent<Text>();
		add<ExamplePopUpUseScript>(new GameObject("ExamplePopUpUseScript"), e => {
			e.prefabSpe = spe;
			e.spriteblack = new Sprite("black");
			e.spritepink = new Sprite("pink");
		});
	}

	/// <summary>The child at that path, made with the missing objects on the way.</summary>
	public static GameObject node(GameObject parent, string path) {
		// Each name is looked up one level below the last object and made there if missing. E.g.
		// "Canvas/InGame/Score" on the UI object first makes Canvas, InGame and Score, and a later
		// "Canvas/InGame/Countdown" reuses the first two.
		foreach(string name in path.Split('/')) {
			Transform child = parent.transform.FindChild(name);
			if(child == null) {
				child = new GameObject(name).transform;
				child.SetParent(parent.transform, false);
			}
			parent = child.gameObject;
		}
		return parent;
	}

	// As when a scene loads: the inspector values are in place before Awake runs.
	private static T add<T>(GameObject go, Action<T> inspector = null) where T : MonoBehaviour, new() {
		go.SetActive(false);
		T behaviour = go.AddComponent<T>();
		inspector?.Invoke(behaviour);
		// The object ends active whatever its state was before.
		go.SetActive(true);
		return behaviour;
	}

	private static Image image(GameObject go, string art) {
		Image img = go.AddComponent<Image>();
		// A null art name leaves the Image without a sprite, which show() does not print.
		img.sprite = art == null ? null : new Sprite(art);
		return img;
	}

	private static SoundPlayer.SingleSound sound(string id) {
		return new SoundPlayer.SingleSound { idName = id, clip = new AudioClip(id) };
	}

	private static GameObject spritePrefab(string name, string art) {
		GameObject prefab = Host.prefab(name);
		prefab.AddComponent<SpriteRenderer>().sprite = new Sprite(art);
		return prefab;
	}

	private static GameObject barrelPrefab(string name) {
		GameObject prefab = Host.prefab(name);
		Barrel barrel = prefab.AddComponent<Barrel>();
		barrel.V3 = true;
		// One sprite per member of _color, each named after it, in the order of the enum's values.
		barrel.spriteColors = Enum.GetNames(typeof(_color)).Select(c => new Sprite(c)).ToArray();
		node(prefab, "Sprites_Bouton").AddComponent<SpriteRenderer>();
		return prefab;
	}

	private static GameObject particlePrefab(string name) {
		GameObject prefab = Host.prefab(name);
		prefab.AddComponent<ParticleSystem>();
		prefab.AddComponent<Renderer>();
		prefab.AddComponent<ParticuleSortingLayer>();
		return prefab;
	}

	private static GameObject standardPopUp() {
		GameObject prefab = Host.prefab("PopUp");
		prefab.AddComponent<PopUpWindow>();
		// Input is made here as the parent of Placeholder, so the InputField below lands on that
		// same object.
		foreach(string path in new[]{ "Title", "Text", "Button0/Text", "Button1/Text", "Button2/Text", "Input/Placeholder" }) {
			node(prefab, path).AddComponent<Text>();
		}
		node(prefab, "Input").AddComponent<InputField>();
		return prefab;
	}
}
