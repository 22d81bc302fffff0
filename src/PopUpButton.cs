using UnityEngine;

//element de bouton pour les popUps
public class PopUpButton{

	//variable du bouton
	//evenements quand on clique sur le bouton
	private EventLinker eventBT;
	//texte du bouton
	private string text;

	//constructeur pour le PopUpButton
	public PopUpButton( string txt = "Ok" , EventLinker ev = null )
	{
		eventBT=ev;
		text = txt;
	}

	//Request the text of the Button
	public string getText()
	{
		return text;
	}

	//Request the function called by the button
	public EventLinker getEvent()
	{
		return eventBT;
	}
}
