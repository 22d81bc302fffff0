using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Gère les textes du jeu dans la langue choisie. Chaque langue a son fichier sous
/// Resources/Languages, une ligne "clé=valeur" par texte.
/// </summary>
public class LanguageManager : SingletonBehaviour<LanguageManager> {
	private const string LANGUAGE = "_Language_";					// Id du PlayerPrefs pour la langue
	private static readonly string[] LANGUAGE_FILES = {"en", "fr"};	// Fichiers des langues, dans l'ordre des index

	private int languageSelected;							// Index de la langue choisie
	private Dictionary<string, string> texts;				// Les textes de la langue choisie
	private List<LanguageImage> languageImages;				// Les images qui suivent la langue

	protected override bool Awake () {
		if (base.Awake ()) {
			languageImages = new List<LanguageImage>();
			loadTexts (PlayerPrefs.GetInt (LANGUAGE, 0));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Le texte de la clé dans la langue choisie
	/// </summary>
	public string GetText (string key) {
		return texts[key];
	}

	public int getLanguageSelected () {
		return languageSelected;
	}

	public int getCountLanguage () {
		return LANGUAGE_FILES.Length;
	}

	/// <summary>
	/// Choisit la langue, la garde pour le prochain lancement et prévient les images
	/// </summary>
	public void setLanguage (int lang) {
		loadTexts (lang);
		PlayerPrefs.SetInt (LANGUAGE, languageSelected);
		foreach (LanguageImage img in languageImages) {
			img.languageChanged ();
		}
	}

	public void declareLanguageImage (LanguageImage img) {
		languageImages.Add (img);
	}

	private void loadTexts (int lang) {
		languageSelected = lang;
		texts = new Dictionary<string, string>();
		foreach (string line in Resources.Load<TextAsset> ("Languages/" + LANGUAGE_FILES[lang]).text.Split ('\n')) {
			int sep = line.IndexOf ('=');
			if (sep > 0) {
				texts[line.Substring (0, sep)] = line.Substring (sep + 1).TrimEnd ('\r');
			}
		}
	}
}
