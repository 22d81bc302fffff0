using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns every live pop-up, keyed by an increasing id, and keeps only the highest-priority one
/// visible.
/// </summary>
public class PopUpManager : SingletonBehaviour<PopUpManager> {

	//attribut
	public GameObject prefabStandardPopUp;		//prefab a utitiliser pour les popup standard
	/// <summary>
	/// Ids are never reused, so an id held by a caller after closing simply fails lookups instead
	/// of hitting a newer window.
	/// </summary>
	private int nextId;							//prochain Id à attribué a un nouveau popUp
	
	//stock la ref en mémoire de tout les popups actif

	private Dictionary<int,PopUpWindow> _popups;

	protected override bool Awake()
	{
		if(base.Awake()){
			nextId = 0;
			_popups = new Dictionary<int, PopUpWindow>();
			return true;
		}
		return false;
	}

	//affiche une PopUp de choix Multiple
	public int creatPopUpQuestion( int priority, string title = "Title" , string txt = "", PopUpButton pbChoiceOne = null, PopUpButton pbChoiceTwo = null)
	{
		PopUpWindow newWin = ((GameObject)Instantiate(prefabStandardPopUp)).GetComponent<PopUpWindow>();
		// worldPositionStays false keeps the prefab's UI layout relative to this canvas parent
		// rather than its world placement.
		newWin.transform.SetParent(transform,false);
		newWin.transform.localPosition=Vector3.zero;
		newWin.transform.localScale=Vector3.one;
		// init must run before setButton because it creates the button event dictionary.
		newWin.init(nextId,_windowsType.QUESTION,priority,title,txt);
		if(pbChoiceOne!=null)
		{
			newWin.setButton(_buttonID.CHOICE_ONE,pbChoiceOne);
		}
		if(pbChoiceTwo!=null)
		{
			newWin.setButton(_buttonID.CHOICE_TWO,pbChoiceTwo);
		}
		_popups.Add(nextId,newWin);
		nextId++;
		showRightWindow();
		// nextId was already incremented, so the id of the new window is nextId - 1.
		return nextId-1;
	}

	//affiche une PopUp "informative"
	public int creatPopUpInformation( int priority, string title = "Title" , string txt = "" , PopUpButton pbSingleChoice = null)
	{
		PopUpWindow newWin = ((GameObject)Instantiate(prefabStandardPopUp)).GetComponent<PopUpWindow>();
		newWin.transform.SetParent(transform,false);
		newWin.transform.localPosition=Vector3.zero;
		newWin.transform.localScale=Vector3.one;
		newWin.init(nextId,_windowsType.INFORMATION,priority,title,txt);
		if(pbSingleChoice!=null)
		{
			newWin.setButton(_buttonID.SINGLE_CHOICE,pbSingleChoice);
		}
		_popups.Add(nextId,newWin);
		nextId++;
		showRightWindow();
		return nextId-1;
	}

	//affiche une PopUp pour demander une entrée au joueur
	public int creatPopUpInput( int priority, string title = "Title" , string txt = "",PopUpButton pbSingleChoice = null)
	{
		PopUpWindow newWin = ((GameObject)Instantiate(prefabStandardPopUp)).GetComponent<PopUpWindow>();
		newWin.transform.SetParent(transform,false);
		newWin.transform.localPosition=Vector3.zero;
		newWin.transform.localScale=Vector3.one;
		newWin.init(nextId,_windowsType.INPUT,priority,title,txt);
		if(pbSingleChoice!=null)
		{
			newWin.setButton(_buttonID.SINGLE_CHOICE,pbSingleChoice);
		}
		_popups.Add(nextId,newWin);
		nextId++;
		showRightWindow();
		return nextId-1;
	}

	//permet d'instancier un prefab specifique pour envoyé un popUp personnalisé 
	//(on peut se passer de titre et de text si absent du prefab)
	public int creatPopUpSpecific( int priority, GameObject prefab, string title = "", string txt = "" )
	{
		// The prefab must carry a PopUpWindow component, otherwise newWin is null and the next
		// line throws.
		PopUpWindow newWin = ((GameObject)Instantiate(prefab)).GetComponent<PopUpWindow>();
		newWin.transform.SetParent(transform,false);
		newWin.transform.localPosition=Vector3.zero;
		newWin.transform.localScale=Vector3.one;
		newWin.init(nextId,_windowsType.SPECIFIC,priority,title,txt);
		_popups.Add(nextId,newWin);
		nextId++;
		showRightWindow();
		return nextId-1;
	}

	//permet de cache un popUp
	//true si le popUp à bien ete cache, false si problème (id non trouve)
	public bool closePopUp(int id)
	{
		//il n'y a pas de popUp avec cette id;
		if(!_popups.ContainsKey(id))
		{
			return false;
		}
		//cache le popUp
		_popups[id].hide();
		// The reference is taken before removal so the object can still be destroyed after it
		// leaves the dictionary.
		GameObject popUpObject = _popups[id].gameObject;
		_popups.Remove(id);
		// showRightWindow runs after removal, so the window being closed cannot be picked again.
		GameObject.Destroy(popUpObject,0.01f);
		showRightWindow();
		return true;
	}

	//permet de cacher tout les popUp d'un coup
	public void closeAll()
	{
		// Destroy is deferred, so the loop does not change the dictionary; it is cleared after the
		// loop.
		foreach(KeyValuePair<int,PopUpWindow> popUp in _popups)
		{
			popUp.Value.hide();
			GameObject.Destroy(popUp.Value.gameObject,0.01f);
		}
		_popups.Clear();
	}

	//permet de verifier si des popUps sont en cours d'affichage
	public bool isTherePopup()
	{
		return (_popups.Count!=0);
	}

	// fonction qui requpere l'id du popUp le plus recent (dont le dictionnaire contient la plus grande valeur de l'id
	public int getCurrentPopup()
	{
		// Returns the highest id, meaning the newest pop-up, not the one shown; -1 when there are
		// none.
		int id = -1;
		if(isTherePopup())
		{
			foreach(KeyValuePair<int,PopUpWindow> popUp in _popups)
			{
				id = Mathf.Max(popUp.Key,id);
			}
		}
		return id;
	}

	//renvoi la priorité du popUp correspondant (-1 si id non trouve)
	public int getPriority(int idwin)
	{
		if(!_popups.ContainsKey(idwin))
		{
			return -1;
		}
		return _popups[idwin].getPriority();
	}

	//renvoi la ref du popUpWindow correspondant
	public PopUpWindow getPopUpWindow(int idwin)
	{
		if(!_popups.ContainsKey(idwin))
		{
			return null;
		}
		return _popups[idwin];
	}

	//configure un des boutons du popUp
	public bool configurePopUpButton(int idwin , _buttonID idBut, PopUpButton pb)
	{
		if(!_popups.ContainsKey(idwin))
		{
			return false;
		}
		_popups[idwin].setButton(idBut,pb);
		return true;
	}

	//configure le contenu des element different de l'image et des boutons
	public bool configurePopUpCore(int idwin , string title , string txt = "")
	{
		if(!_popups.ContainsKey(idwin))
		{
			return false;
		}
		_popups[idwin].setText(txt);
		_popups[idwin].setTitle(title);
		return true;
	}

	//configure les elements personnalise du popUpspecifique
	public bool configurePopUpSpecificElement(int idwin ,string elementName, string txt)
	{
		if(!_popups.ContainsKey(idwin))
		{
			return false;
		}
		return _popups[idwin].setSpecificElement(elementName,txt);
	}
	
	//configure les elements personnalise du popUpspecifique
	public bool configurePopUpSpecificElement(int idwin ,string elementName, Sprite sprite)
	{
		if(!_popups.ContainsKey(idwin))
		{
			return false;
		}
		return _popups[idwin].setSpecificElement(elementName,sprite);
	}
	//configure les elements personnalise du popUpspecifique
	public bool configurePopUpSpecificElement(int idwin ,string elementName, PopUpButton popupButton)
	{
		if(!_popups.ContainsKey(idwin))
		{
			return false;
		}
		return _popups[idwin].setSpecificElement(elementName,popupButton);
	}
	//configure les elements personnalise du popUpspecifique
	public bool configurePopUpSpecificElement(int idwin ,string elementName, bool active)
	{
		if(!_popups.ContainsKey(idwin))
		{
			return false;
		}
		return _popups[idwin].setSpecificElement(elementName,active);
	}

	//permet de verifier quel fenetre doit apparaitre en cas de plusieurs fenetres actives en une fois
	private void showRightWindow()
	{
		if(!isTherePopup())
		{
			return;
		}
		// Starting from id 0 works because getPriority returns -1 for a missing id, so any window
		// beats it; on equal priority the earlier candidate stays.
		int id = 0;
		foreach(KeyValuePair<int,PopUpWindow> popUp in _popups)
		{
			id= (getPriority(popUp.Key)>getPriority(id))?popUp.Key:id;
			// Every window is hidden first and then only the winner is shown, so exactly one is
			// visible.
			popUp.Value.hide();
		}
		_popups[id].show();
	}
}
