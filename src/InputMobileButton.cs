/*
 * Tracks whether a UI element is held: it counts as pressed from pointer down until the pointer is
 * released or leaves, and is read by polling getPressed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputMobileButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {
	bool _pressed;

	public void OnPointerDown (PointerEventData eventData) {
		_pressed = true;
	}
	public void OnPointerUp (PointerEventData eventData) {
		_pressed = false;
	}
	
	public void OnPointerExit (PointerEventData eventData) {
		_pressed = false;
	}
	
	public bool getPressed(){
		return _pressed;
	}
}
