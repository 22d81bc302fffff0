using UnityEngine;

// note we pass our component-type in as T here!
public abstract class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T> {
	
	protected SingletonBehaviour() { }
	
	public static T Instance { get; protected set; }
	
	/// <summary>
	/// Returns false when this is a duplicate, and that copy is destroyed; subclasses must skip
	/// their own setup in that case.
	/// </summary>
	protected virtual bool Awake() {
		if(Instance == null || Instance == this) {
			Instance = (T)this;
			// The first instance survives scene loads, so later scenes holding the same object
			// destroy their copies.
			DontDestroyOnLoad(gameObject);
			return true;
		} else {
			Destroy(gameObject);
			return false;
		}
	}
}
