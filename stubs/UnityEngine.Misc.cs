// Stand-in for the rest of the Unity engine that the project's files call (UnityEngine): maths,
// time, keys, saved settings, the application and screen, the camera, and placeholders for sound
// and art. No rendering or sound device: a played sound prints its clip's name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float k) { return new Vector3(a.x * k, a.y * k, a.z * k); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Quaternion {
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Prints up to three decimals with trailing zeros dropped, e.g. (x:0, y:0, width:1,
		/// height:1), where Unity prints two fixed decimals.
		/// </summary>
		public override string ToString() { return FormattableString.Invariant($"(x:{x:0.###}, y:{y:0.###}, width:{width:0.###}, height:{height:0.###})"); }
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }
		public static Color red { get { return new Color(1, 0, 0); } }

		/// <summary>
		/// Prints up to three decimals with trailing zeros dropped, so white prints RGBA(1, 1, 1,
		/// 1) rather than Unity's fixed three decimals.
		/// </summary>
		public override string ToString() { return FormattableString.Invariant($"RGBA({r:0.###}, {g:0.###}, {b:0.###}, {a:0.###})"); }
	}

	public static class Mathf {
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Max(int a, int b) { return Math.Max(a, b); }
		public static int Clamp(int value, int min, int max) { return Math.Clamp(value, min, max); }
		public static float Atan(float f) { return (float)Math.Atan(f); }
	}

	public static class Random {
		private static System.Random generator = new System.Random();

		// The upper bound is left out, as in Unity.
		public static int Range(int min, int max) { return min < max ? generator.Next(min, max) : min; }
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
	}

	public static class Time {
		/// <summary>
		/// Every frame lasts the host's fixed frameTime, unlike Unity, where deltaTime varies from
		/// frame to frame.
		/// </summary>
		public static float deltaTime { get { return Host.frameTime; } }
	}

	/// <summary>
	/// Only five keys, numbered from 0 in this order. Unity's KeyCode has many more and numbers
	/// Escape 27.
	/// </summary>
	public enum KeyCode { Escape, T, Y, U, I }

	public static class Input {
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> up = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
	}

	/// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath, written at each change.</summary>
	public static class PlayerPrefs {
		private class Saved {
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		private static Saved saved = new Saved();
		private static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		internal static void load() {
			saved = File.Exists(file) ? JsonSerializer.Deserialize<Saved>(File.ReadAllText(file)) : new Saved();
		}

		public static int GetInt(string key, int defaultValue = 0) {
			return saved.ints.TryGetValue(key, out int v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) {
			saved.ints[key] = value;
			save();
		}

		/// <summary>
		/// Writes the whole file at every SetInt or SetString, where Unity keeps changes in memory
		/// until Save or quitting.
		/// </summary>
		private static void save() {
			File.WriteAllText(file, JsonSerializer.Serialize(saved));
		}

		public static string GetString(string key, string defaultValue = "") {
			return saved.strings.TryGetValue(key, out string v) ? v : defaultValue;
		}

		public static void SetString(string key, string value) {
			saved.strings[key] = value;
			save();
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine("Log: " + message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) { }
	}

	public class RangeAttribute : Attribute {
		public RangeAttribute(float min, float max) { }
	}

	public class RequireComponent : Attribute {
		public RequireComponent(Type type) { }
	}

	public enum RuntimePlatform { Android, IPhonePlayer }

	public static class Application {
		// The stand-in cannot vouch for an untouched build.
		public static bool genuine { get { return false; } }
		public static RuntimePlatform platform { get; set; }
		public static string persistentDataPath { get; set; } = ".";

		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

		public static void Quit() {
			Console.WriteLine("Application.Quit");
			Host.quit = true;
		}
	}

	public enum ScreenOrientation { Portrait, LandscapeLeft }

	public static class Screen {
		public static ScreenOrientation orientation { get; set; }
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
	}

	public class Camera : Component {
		public Rect rect = new Rect(0, 0, 1, 1);
		public Color backgroundColor;
		private float? fixedAspect;

		public float aspect {
			get { return fixedAspect ?? Screen.width * rect.width / (Screen.height * rect.height); }
			set { fixedAspect = value; }
		}

		public static Camera main {
			get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); }
		}
	}

	// Blank placeholders for art and sound, with a name.
	public class AudioClip : Object {
		public AudioClip(string name) { this.name = name; }
	}

	public class Sprite : Object {
		public Sprite(string name) { this.name = name; }
	}

	public class Material : Object {
		public Material(string name) { this.name = name; }
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float time;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Playing starts only with a clip set and lasts until Stop, whereas in Unity a non-looping
		/// clip stops playing by itself when it ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) {
			Console.WriteLine("Sound " + clip.name);
		}
	}

	public class Renderer : Component {
		public string sortingLayerName;
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Material material;
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class TextAsset : Object {
		public string text;
	}

	/// <summary>Loads from the Resources folder beside the program, the file's extension left out.</summary>
	public static class Resources {
		public static T Load<T>(string path) where T : TextAsset, new() {
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			return file == null ? null : new T { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}
	}

	public static class WWW {
		// Form encoding: a space becomes '+'.
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}
}
