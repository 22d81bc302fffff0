// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): plain
// components that hold what the project's files set and read, and a button's click listeners.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
		public Color color = Color.white;
	}

	public class Image : Component {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class InputField : Component {
		public string text = "";
	}

	public class Button : Component {
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent : UnityEvent {
		}

		// Listeners added at run time belong to their own button, not to its copies.
		internal override void cloned() {
			onClick = new ButtonClickedEvent();
		}
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		private List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke() {
			foreach(UnityAction call in listeners.ToArray()) {
				call();
			}
		}
	}
}

namespace UnityEngine.EventSystems {
	public class PointerEventData {
	}

	public interface IPointerDownHandler {
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler {
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerExitHandler {
		void OnPointerExit(PointerEventData eventData);
	}
}
