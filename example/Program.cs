using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads a scene on the engine stand-in, then runs frames and reads typed commands, one a line
/// (see README.md).
/// </summary>
public static class Program {

	public static int Main(string[] args) {
		string scene = args.Length > 0 ? args[0] : "game";
		if(scene != "game" && scene != "popups") {
			Console.WriteLine("usage: Example game|popups");
			return 2;
		}
		// The back key is Android's.
		Application.platform = RuntimePlatform.Android;
		Host.reset();
		if(scene == "game") {
			Scenes.game();
		} else {
			Scenes.popups();
		}
		Host.frame();
		string line;
		while(!Host.quit && (line = Console.ReadLine()) != null) {
			try {
				command(line.Trim());
			} catch(Exception e) {
				Console.WriteLine("Error: " + e.Message);
			}
			Console.Out.Flush();
		}
		// Lets the server's last answers land before the program ends.
		Thread.Sleep(200);
		return 0;
	}

	private static void command(string line) {
		string[] w = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if(w.Length == 0) {
			return;
		}
		switch(w[0]) {
			case "show":
				Console.Write(show());
				return;
			case "wait":
				// Game time, with a little real time for the server's answers.
				for(float left = float.Parse(w[1], CultureInfo.InvariantCulture); left > 0; left -= Host.frameTime) {
					Host.frame();
					Thread.Sleep(1);
				}
				return;
			case "key":
				KeyCode k = Enum.Parse<KeyCode>(w[1], true);
				Host.key(k, true);
				Host.key(k, false);
				return;
			case "click":
				find(w[1]).GetComponent<Button>().onClick.Invoke();
				break;
			case "type":
				find(w[1]).GetComponent<InputField>().text = w.Length > 2 ? w[2] : "";
				break;
			default:
				send(find(w[0]), w[1], w.Length > 2 ? w[2] : null);
				break;
		}
		Host.frame();
	}

	/// <summary>Sends the message as the scene's button would; the value reads as an int, else a bool, else text.</summary>
	public static void send(GameObject target, string method, string value = null) {
		if(value == null) {
			target.SendMessage(method);
		} else if(int.TryParse(value, out int i)) {
			target.SendMessage(method, i);
		} else if(bool.TryParse(value, out bool b)) {
			target.SendMessage(method, b);
		} else {
			target.SendMessage(method, value);
		}
	}

	/// <summary>The first active object whose name or path ends so.</summary>
	public static GameObject find(string name) {
		return Host.scene().FirstOrDefault(go => ("/" + path(go)).EndsWith("/" + name)) ?? throw new ArgumentException("No active object " + name);
	}

	public static string path(GameObject go) {
		Transform parent = go.transform.parent;
		return parent == null ? go.name : path(parent.gameObject) + "/" + go.name;
	}

	/// <summary>The screen as text: what each active object shows, the camera, and the sounds that play.</summary>
	public static string show() {
		StringBuilder s = new StringBuilder();
		foreach(GameObject go in Host.scene()) {
			Text text = go.GetComponent<Text>();
			Image image = go.GetComponent<Image>();
			SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
			InputField input = go.GetComponent<InputField>();
			AudioSource audio = go.GetComponent<AudioSource>();
			if(text != null && text.text != "") {
				s.AppendLine(path(go) + ": \"" + text.text + "\"");
			}
			if(image != null && image.sprite != null) {
				s.AppendLine(path(go) + ": image " + image.sprite.name);
			}
			if(sprite != null && sprite.sprite != null) {
				s.AppendLine(path(go) + ": sprite " + sprite.sprite.name + " at y " + go.transform.position.y.ToString("0.00", CultureInfo.InvariantCulture));
			}
			if(input != null) {
				s.AppendLine(path(go) + ": input \"" + input.text + "\"");
			}
			if(audio != null && audio.isPlaying) {
				s.AppendLine(path(go) + ": plays " + audio.clip.name);
			}
		}
		if(Camera.main != null) {
			s.AppendLine("camera: rect " + Camera.main.rect + ", background " + Camera.main.backgroundColor);
		}
		return s.ToString();
	}
}
