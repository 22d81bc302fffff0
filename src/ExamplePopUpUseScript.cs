using UnityEngine;

public class ExamplePopUpUseScript : MonoBehaviour {

	//variable pour test de prefab specifique
	public GameObject prefabSpe;
	public Sprite spriteblack;
	public Sprite spritepink;

	// Use this for initialization
	void Start () {
		//Exemple de demand d'affichage de popUp d'information
		PopUpManager.Instance.creatPopUpInformation(0,"PopUp Windows System Example","This scene is an example of the popUp system.\n"+
		    "- Use the 'T' to open a information windows .\n" +
		    "- Use 'Y' to open a question windows.\n"+
		    "- Use 'U' to open a input window.\n"+
		    "- Use 'I' to open a specific window.\n"+
		    "The priority of windows are randomize"

		);
	}
	
	// Update is called once per frame
	void Update () {
		if( Input.GetKeyDown(KeyCode.T) )
		{
			// Random.Range with ints excludes the upper bound, so prio is 1 to 9; the start pop-up
			// has priority 0 and is hidden behind any of these.
			int prio = Random.Range(1,10);
			PopUpManager.Instance.creatPopUpInformation(prio,"Information PopUp Windows","This is a popup with a priority of "+prio,null);
		}
		if( Input.GetKeyDown(KeyCode.Y) )
		{
			int prio = Random.Range(1,10);
			PopUpManager.Instance.creatPopUpQuestion(prio,"Question PopUp Windows","Do you know that the priority of this popup is "+prio+"?",null,null);
		}
		if( Input.GetKeyDown(KeyCode.U) )
		{
			//Exemple d'affichage de popUp d'input
			int prio = Random.Range(1,10);
			// The validate event names a method taking a string, because input windows pass the
			// typed text through SendMessage.
			PopUpButton buttonValidate = new PopUpButton("Validate" , new EventLinker(this.gameObject,"openInfoWinWithResult"));
			PopUpManager.Instance.creatPopUpInput(prio,"Input PopUp Windows","Enter text please...",buttonValidate);
		}
		if( Input.GetKeyDown(KeyCode.I) )
		{
			//Exemple d'affichage d'un prefab specifique "pop-up"
			PopUpButton btBlack = new PopUpButton("Black please",new EventLinker(this.gameObject,"openSpecificWinSpriteblack"));
			// Priority 13 beats every random pop-up (at most 9) and the result window (10), so
			// this one shows on top; title and text are placeholders overwritten just below.
			int win = PopUpManager.Instance.creatPopUpQuestion(13,"I will set this later...","...that too",btBlack);
			PopUpManager.Instance.configurePopUpCore(win,"Big question !","Do you want a black or pink image in your specific windows");
			// The second choice is added after creation through the returned id, showing that a
			// window can be configured once it is already registered.
			PopUpManager.Instance.configurePopUpButton(win,_buttonID.CHOICE_TWO,new PopUpButton("Pink please",new EventLinker(this.gameObject,"openSpecificWinSpritepink")));
		}
	}

	/// <summary>
	/// Receives the input text through SendMessage; the name must match the EventLinker string
	/// exactly.
	/// </summary>
	public void openInfoWinWithResult(string inputTextResult)
	{
		PopUpManager.Instance.creatPopUpInformation(10,"Result of the Input Window","The text enter in the previous Input Window was :\n"+inputTextResult,null);
	}

	public void openSpecificWinSpriteblack()
	{
		//Exemple d'affichage d'un prefab specifique "pop-up"
		int win = PopUpManager.Instance.creatPopUpSpecific(15,prefabSpe,"Specific Window","in my specific windows there are no Text element, so I can let blank this parametre");
		// Element names must match child objects of prefabSpe; a missing name just makes the call
		// return false.
		PopUpManager.Instance.configurePopUpSpecificElement(win,"MyImage",spriteblack);//on definie la valeur de l'element "MyImage"
		PopUpManager.Instance.configurePopUpSpecificElement(win,"MyText","This is my magnificent black sprite");//on definie la valeur de l'element "MyText"
		PopUpManager.Instance.configurePopUpSpecificElement(win,"MyButton",new PopUpButton("Close",null));//on definie la valeur de l'element "MyButton"
	}

	public void openSpecificWinSpritepink()
	{
		//Exemple d'affichage d'un prefab specifique "pop-up"
		int win = PopUpManager.Instance.creatPopUpSpecific(15,prefabSpe,"Specific Window",string.Empty);
		PopUpManager.Instance.configurePopUpSpecificElement(win,"MyImage",spritepink);//on definie la valeur de l'element "MyImage"
		PopUpManager.Instance.configurePopUpSpecificElement(win,"MyText","This is my magnificent pink sprite !");//on definie la valeur de l'element "MyText"
		PopUpManager.Instance.configurePopUpSpecificElement(win,"MyButton",new PopUpButton("Without sprite?",new EventLinker(this.gameObject,"openSpecificWinNoSprite")));//on definie la valeur de l'element "MyButton"
	}

	public void openSpecificWinNoSprite()
	{
		// Priority 16 places this above the pink window (15) that opened it.
		int win = PopUpManager.Instance.creatPopUpSpecific(16,prefabSpe,"Specific Window",string.Empty);
		// The bool overload hides the image child instead of assigning a sprite.
		PopUpManager.Instance.configurePopUpSpecificElement(win,"MyImage",false);//on definie la valeur de l'element "MyImage"
		PopUpManager.Instance.configurePopUpSpecificElement(win,"MyText","It's so sad without sprite");//on definie la valeur de l'element "MyText"
		PopUpManager.Instance.configurePopUpSpecificElement(win,"MyButton",new PopUpButton("Close",null));//on definie la valeur de l'element "MyButton"
	}
}
