// Stand-in for the Unity engine's object model (UnityEngine), written from the project's callers:
// a plain stand-in with no rendering, physics or real sound. It keeps the scene's objects and runs
// the behaviours' Awake, Start, Update, coroutines and timed destroys frame by frame; Host is the
// engine's side, for the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		// A destroyed object compares equal to null and tests false, as in Unity.
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return (aNull || bNull) ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && this == null; }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Unlike Unity, whose Instantiate accepts any Object (a component too) and keeps the
		/// original's position and rotation, this stub casts the original to a GameObject, so a
		/// component throws, and it places the copy at the original's local position with no
		/// rotation.
		/// </summary>
		public static Object Instantiate(Object original) {
			return Instantiate(original, ((GameObject)original).transform.localPosition, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = ((GameObject)original).copy();
			copy.name = original.name + "(Clone)";
			copy.transform.localPosition = position;
			Host.wake(copy);
			return copy;
		}

		/// <summary>
		/// Unity can destroy a component alone; here every doomed entry is cast to a GameObject
		/// when it falls due, so destroying a component throws then.
		/// </summary>
		public static void Destroy(Object obj, float t = 0f) {
			Host.doomed.Add((obj, Host.time + t));
		}

		/// <summary>
		/// An empty body here; Unity keeps the object alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) {
		}

		public static T[] FindObjectsOfType<T>() where T : Component {
			return Host.live().SelectMany(go => go.components.OfType<T>()).ToArray();
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform { get; private set; }
		internal List<Component> components = new List<Component>();
		internal bool prefab;
		private bool isActive = true;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			attach(transform);
			Host.objects.Add(this);
		}

		public bool activeSelf { get { return isActive; } }

		// A prefab's objects are never active in the hierarchy: never updated, found or woken.
		public bool activeInHierarchy {
			get { return isActive && !destroyed && (transform.parent == null ? !prefab : transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Unity also calls OnEnable or OnDisable when the active state changes; this stub only
		/// runs a pending Awake.
		/// </summary>
		public void SetActive(bool value) {
			isActive = value;
			Host.wake(this);
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			attach(c);
			Host.wake(this);
			return c;
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) {
			return Host.live().FirstOrDefault(go => go.tag == tag);
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			return FindWithTag(tag);
		}

		public void SendMessage(string methodName) {
			send(methodName, null);
		}

		public void SendMessage(string methodName, object value) {
			send(methodName, value);
		}

		private void send(string methodName, object value) {
			bool received = false;
			foreach(MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) {
				MethodInfo m = Host.method(b.GetType(), methodName);
				if(m != null) {
					received = true;
					Host.invoke(b, m, m.GetParameters().Length == 0 ? null : new object[]{ value });
				}
			}
			if(!received) {
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
			}
		}

		private void attach(Component c) {
			c.gameObject = this;
			components.Add(c);
		}

		// A copy with its children and components, each component with the original's field values.
		internal GameObject copy() {
			GameObject c = new GameObject(name);
			c.tag = tag;
			c.isActive = isActive;
			c.transform.localPosition = transform.localPosition;
			c.transform.localScale = transform.localScale;
			foreach(Component comp in components.Where(x => !(x is Transform))) {
				c.attach(comp.copy());
			}
			foreach(Transform child in transform.children) {
				child.gameObject.copy().transform.SetParent(c.transform, false);
			}
			return c;
		}

		internal void destroy() {
			destroyed = true;
			components.ForEach(c => c.destroyed = true);
			Host.objects.Remove(this);
			foreach(Transform child in transform.children.ToList()) {
				child.gameObject.destroy();
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		internal Component copy() {
			Component c = (Component)MemberwiseClone();
			c.cloned();
			return c;
		}

		internal virtual void cloned() {
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken;
		internal bool started;

		internal override void cloned() {
			awoken = false;
			started = false;
		}

		/// <summary>
		/// Unity's StartCoroutine returns a Coroutine; this one returns nothing. Any yielded value
		/// but WaitForSeconds resumes on the next frame.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) {
			Host.resume(new Host.Routine { owner = this, steps = routine });
		}
	}

	public class Transform : Component {
		private Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays) {
			Vector3 world = position;
			if(parentTransform != null) {
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if(newParent != null) {
				newParent.children.Add(this);
			}
			if(worldPositionStays) {
				position = world;
			}
		}

		// World position: the parent's plus the local one (no rotation or scale here).
		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public int childCount { get { return children.Count; } }

		public void Translate(float x, float y, float z) {
			localPosition = localPosition + new Vector3(x, y, z);
		}

		/// <summary>
		/// Unity's FindChild, like Transform.Find, also accepts a path such as "a/b"; this stub
		/// matches only a direct child's name.
		/// </summary>
		public Transform FindChild(string n) {
			return children.FirstOrDefault(c => c.gameObject.name == n);
		}

		public Transform GetChild(int index) {
			return children[index];
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// The engine's side: makes prefabs, runs frames at a fixed frame time, presses keys and clears the
	/// scene, starting the stand-ins afresh.
	/// </summary>
	public static class Host {
		public static float frameTime = 0.02f;
		public static bool quit;
		internal static double time;
		internal static int frameCount;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(Object obj, double at)> doomed = new List<(Object, double)>();
		internal static List<Action> nextFrame = new List<Action>();
		private static List<Routine> routines = new List<Routine>();
		private static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator steps;
			public int frame;
			public double at;
		}

		/// <summary>A GameObject kept out of the scene, that only Instantiate copies.</summary>
		public static GameObject prefab(string name) {
			GameObject go = new GameObject(name);
			go.prefab = true;
			return go;
		}

		/// <summary>The active scene objects, each root followed by its children.</summary>
		public static IEnumerable<GameObject> scene() {
			return objects.Where(go => go.transform.parent == null).ToList().SelectMany(tree).Where(go => go.activeInHierarchy);
		}

		private static IEnumerable<GameObject> tree(GameObject go) {
			return new[]{ go }.Concat(go.transform.children.ToList().SelectMany(c => tree(c.gameObject)));
		}

		internal static IEnumerable<GameObject> live() {
			return objects.Where(go => go.activeInHierarchy).ToList();
		}

		public static void frame() {
			time += frameTime;
			frameCount++;
			List<Action> due = nextFrame;
			nextFrame = new List<Action>();
			due.ForEach(a => a());
			List<MonoBehaviour> behaviours = live().SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.awoken).ToList();
			foreach(MonoBehaviour b in behaviours.Where(b => !b.started && b.gameObject.activeInHierarchy)) {
				b.started = true;
				call(b, "Start");
			}
			foreach(MonoBehaviour b in behaviours.Where(b => b.gameObject.activeInHierarchy && b.started)) {
				call(b, "Update");
			}
			foreach(Routine r in routines.ToList()) {
				if(r.frame < frameCount && time >= r.at - 1e-6) {
					routines.Remove(r);
					resume(r);
				}
			}
			foreach(var d in doomed.Where(d => d.at <= time + 1e-6).ToList()) {
				doomed.Remove(d);
				GameObject go = (GameObject)d.obj;
				go.transform.parent = null;
				go.destroy();
			}
		}

		/// <summary>Runs frames for that much game time.</summary>
		public static void run(float seconds) {
			for(double end = time + seconds - 1e-6; time < end;) {
				frame();
			}
		}

		/// <summary>One frame in which the key goes down, or up.</summary>
		public static void key(KeyCode k, bool down) {
			(down ? Input.down : Input.up).Add(k);
			frame();
			Input.down.Clear();
			Input.up.Clear();
		}

		/// <summary>Destroys everything and starts the stand-ins afresh, as a new start of the app.</summary>
		public static void reset() {
			objects.ToList().ForEach(go => go.destroy());
			routines.Clear();
			doomed.Clear();
			nextFrame.Clear();
			time = 0;
			frameCount = 0;
			quit = false;
			PlayerPrefs.load();
			Parse.ParseObject.load();
			Soomla.Store.StoreInventory.reset();
		}

		// Unity's Awake: once, as soon as the object is active in the hierarchy.
		internal static void wake(GameObject go) {
			if(!go.activeInHierarchy) {
				return;
			}
			foreach(MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList()) {
				b.awoken = true;
				call(b, "Awake");
			}
			foreach(Transform child in go.transform.children.ToList()) {
				wake(child.gameObject);
			}
		}

		internal static void resume(Routine r) {
			if(r.owner == null || !r.owner.gameObject.activeInHierarchy || !r.steps.MoveNext()) {
				return;
			}
			r.frame = frameCount;
			r.at = r.steps.Current is WaitForSeconds w ? time + w.seconds : 0;
			routines.Add(r);
		}

		private static void call(MonoBehaviour b, string name) {
			MethodInfo m = method(b.GetType(), name);
			if(m != null) {
				invoke(b, m, null);
			}
		}

		// A method of that name, public or private, declared by the type or one of its bases.
		internal static MethodInfo method(Type type, string name) {
			if(!methods.TryGetValue((type, name), out MethodInfo found)) {
				for(Type t = type; t != null && found == null; t = t.BaseType) {
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				}
				methods[(type, name)] = found;
			}
			return found;
		}

		internal static void invoke(object target, MethodInfo m, object[] args) {
			try {
				m.Invoke(target, args);
			} catch(TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}
}
