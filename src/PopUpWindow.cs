/*
 * Drives one pop-up built from a prefab. init records id, type and priority, and toggles the
 * children named Button0 to Button2, Input and Text to suit the type. setButton and
 * setSpecificElement fill those children and store click events by child name. _eventBT fires the
 * stored event and asks PopUpManager to close this window. init must run before any button setter,
 * since it creates the event dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopUpWindow : MonoBehaviour {

	//permet de definir l'id du PopUp
	private int id;
	//stock le type du popup
	private _windowsType winType;
	//priorité de la fenetre
	private int priority;
	//evenements des differents buttons du popUp
	private Dictionary<string,EventLinker> eventsBT;


	public void init ( int winId, _windowsType wint, int prio, string title = "Title" , string text = ""){
		id=winId;
		winType = wint;
		priority = prio;
		// A fresh dictionary on every init drops events from an earlier configuration.
		eventsBT=new Dictionary<string, EventLinker>();
		switch(winType)
		{
		case _windowsType.QUESTION:
			transform.FindChild("Button0").gameObject.SetActive(false);
			transform.FindChild("Button1").gameObject.SetActive(true);
			transform.FindChild("Button2").gameObject.SetActive(true);
			transform.FindChild("Input").gameObject.SetActive(false);
			setTitle(title);
			setText(text);
			break;
		case _windowsType.INFORMATION:
			transform.FindChild("Button0").gameObject.SetActive(true);
			transform.FindChild("Button1").gameObject.SetActive(false);
			transform.FindChild("Button2").gameObject.SetActive(false);
			transform.FindChild("Input").gameObject.SetActive(false);
			setTitle(title);
			setText(text);
			break;
		case _windowsType.INPUT:
			transform.FindChild("Button0").gameObject.SetActive(true);
			transform.FindChild("Button1").gameObject.SetActive(false);
			transform.FindChild("Button2").gameObject.SetActive(false);
			transform.FindChild("Input").gameObject.SetActive(true);
			// Input windows hide the body text; setText sends their text to the input placeholder
			// instead.
			transform.FindChild("Text").gameObject.SetActive(false);
			setTitle(title);
			setText(text);
			break;
		case _windowsType.SPECIFIC:
			//configuration des elements de base du popUp
			if(title!=string.Empty)
			{
				setTitle(title);
			}
			if(text!=string.Empty)
			{
				setText(text);
			}
			//je n'affiche pas le popup par defaut
			break;
		}
	}
	
	public void show()
	{
		gameObject.SetActive(true);
	}
	
	public void hide()
	{
		gameObject.SetActive(false);
	}

	//fonction appele lorsque qu'un bouton est presse
	public void _eventBT(string idButton)
	{
		if(eventsBT!=null && eventsBT.ContainsKey(idButton) && eventsBT[idButton]!=null)
		{
			// Input windows pass the typed text to the event and close only when it is not empty,
			// so an empty field keeps the window open.
			if(winType==_windowsType.INPUT)
			{
				string txt = transform.FindChild("Input").GetComponent<InputField>().text;
				if(txt!=string.Empty)
				{
					eventsBT[idButton].triggerEvent(txt);
					PopUpManager.Instance.closePopUp(id);
				}
			}
			else
			{
				eventsBT[idButton].triggerEvent();
			}
		}
		// An input window with no event closes too once something was typed.
		else if(winType==_windowsType.INPUT && transform.FindChild("Input").GetComponent<InputField>().text!=string.Empty)
		{
			PopUpManager.Instance.closePopUp(id);
		}
		// Every other type closes after the click, whether or not an event was stored.
		if(winType!=_windowsType.INPUT)
		{
			PopUpManager.Instance.closePopUp(id);
		}
	}

	//fonction pour appliqué les text au fenetre
	public void setTitle(string txt)
	{
		if(transform.FindChild("Title"))
		{
			transform.FindChild("Title").GetComponent<Text>().text = txt;
		}
	}

	public void setText(string txt)
	{
		if(winType== _windowsType.INPUT)
		{
			if(transform.FindChild("Input"))
			{
				transform.FindChild("Input").FindChild("Placeholder").GetComponent<Text>().text = txt;
			}
		}
		else if(transform.FindChild("Text"))
		{
			transform.FindChild("Text").GetComponent<Text>().text = txt;

		}
	}

	public void setButtonText(_buttonID id , string txt)
	{
		// The enum value picks the child: SINGLE_CHOICE is 0 so Button0, CHOICE_ONE is Button1,
		// CHOICE_TWO is Button2.
		transform.FindChild("Button"+(int)id).FindChild("Text").GetComponent<Text>().text = txt;
	}

	public void setButtonEvent(_buttonID id, EventLinker ev)
	{
		string nom = "Button"+(int)id;
		// Setting a button twice replaces its event; a null EventLinker is stored but skipped by
		// _eventBT.
		if(eventsBT.ContainsKey(nom))
		{
			eventsBT[nom]=ev;
		}
		else
		{
			eventsBT.Add(nom,ev);
		}
	}

	public void setButton(_buttonID id , PopUpButton pb)
	{
		setButtonText(id,pb.getText());
		setButtonEvent(id,pb.getEvent());
	}

	public int getPriority()
	{
		return priority;
	}


	//fonction pour personnaliser les prefabs specifique
	public bool setSpecificElement(string elementName, string newTxt)
	{
		// Returns false without changes when the child is missing or has no Text component.
		if(transform.FindChild(elementName)==null || transform.FindChild(elementName).GetComponent<Text>()==null)
		{
			return false;
		}
		transform.FindChild(elementName).GetComponent<Text>().text=newTxt;
		return true;
	}

	public bool setSpecificElement(string elementName, Sprite newSprite)
	{
		if(transform.FindChild(elementName)==null || transform.FindChild(elementName).GetComponent<Image>()==null)
		{
			return false;
		}
		transform.FindChild(elementName).GetComponent<Image>().sprite=newSprite;
		return true;
	}

	public bool setSpecificElement(string elementName, PopUpButton newButton)
	{
		if(transform.FindChild(elementName)==null || transform.FindChild(elementName).GetComponent<Button>()==null)
		{
			return false;
		}

		// The click listener is added only the first time a name is configured; later calls just
		// swap the stored event, so one click never fires it twice.
		if(eventsBT.ContainsKey(elementName))
		{
			eventsBT[elementName]=newButton.getEvent();
		}
		else
		{
			eventsBT.Add(elementName,newButton.getEvent());
			transform.FindChild(elementName).GetComponent<Button>().onClick.AddListener(
				delegate {_eventBT(elementName); }
			);
		}
		// The button must have a child named Text holding a Text component.
		transform.FindChild(elementName).FindChild("Text").GetComponent<Text>().text = newButton.getText();
		return true;
	}

	public bool setSpecificElement(string elementName, bool active)
	{
		if(transform.FindChild(elementName)==null)
		{
			return false;
		}
		// Turns a named child on or off, for example hiding an unused image.
		transform.FindChild(elementName).gameObject.SetActive(active);
		return true;
	}
}
