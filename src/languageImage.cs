/*
 * Registers with LanguageManager at Start and shows the sprite whose index matches the selected
 * language; an index beyond the array leaves the sprite unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class LanguageImage : MonoBehaviour {
	
	private Image imageScript;

	public Sprite[] images;
	// Use this for initialization
	void Start () {
		imageScript = GetComponent<Image>();
		LanguageManager.Instance.declareLanguageImage(this);
		languageChanged();
	}
	
	public void languageChanged(){
		int actuLanguage = LanguageManager.Instance.getLanguageSelected();
		if(actuLanguage < images.Length){
			imageScript.sprite = images[actuLanguage];
		}
	}
}
