using UnityEngine;

public class RatioCameraBehavior : MonoBehaviour {
	
	public float ratioW = 4.0f;
	public float ratioH = 3.0f;
	public float tolerance = 0.01f; // 1 percente of agressivité

	void Start () {
		
		// Within tolerance the camera aspect is forced to the exact ratio and no bars are added.
		if(Mathf.Abs(ratioW/ratioH-Camera.main.aspect)<=tolerance)	//on est dans les clous on update et on sort
		{
			GetComponent<Camera>().aspect = ratioW/ratioH;
		}
		else
		{
			// E.g. 4:3 on a 16:9 screen gives 1.333/1.778 = 0.75: the viewport is 75% wide with
			// 12.5% bars on each side.
			float side = (ratioW/ratioH)/ Camera.main.aspect;
			if(side<1.0f)	//cas easy on modifie la valeur de la camera.main
			{
				GetComponent<Camera>().rect = new Rect((1.0f-side)/2.0f,0.0f,side,1.0f);
			}
			else	//on modif le borderRect
			{
				// When the target is wider than the screen the ratio is inverted and bars go at
				// the top and bottom instead.
				side = 1.0f/side;
				GetComponent<Camera>().rect = new Rect(0.0f,(1.0f-side)/2.0f,1.0f,side);
			}
		}
	}
}
