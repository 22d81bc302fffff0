using UnityEngine;

//classe pour pouvoir referencer un évènement par un string 
[System.Serializable]
public class EventLinker{

	//Source
	public GameObject targetObject;

	//Fonction
	public string methodName;

	//constructeur
	public EventLinker( GameObject targetGO, string functionName )
	{
		targetObject = targetGO;
		methodName = functionName;
	}

	//declence l'event dans l'objet concerne
	public void triggerEvent()
	{
		// A destroyed or missing target is ignored, no message is sent.
		if(targetObject!=null)
		{
			targetObject.SendMessage(methodName);
		}
	}

	public void triggerEvent(object param)
	{
		if(targetObject!=null)
		{
			targetObject.SendMessage(methodName,param);
		}
	}
}
