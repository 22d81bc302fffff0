/*
 * Holds a barrel's _color and shows it: with V3 set, as a sprite on the child named
 * Sprites_Bouton, otherwise as a material on the first child.
 */
using UnityEngine;

public class Barrel : MonoBehaviour {
	private _color barrelColor;
	public Material[] colors;
	public Sprite[] spriteColors;

	public bool V3 = false;


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public _color getBarrelColor(){
		return barrelColor;
	}

	public void setColor(_color col){
		barrelColor = col;
		if(V3){
			// The enum's integer value is the index, so both arrays must be ordered like _color.
			transform.FindChild("Sprites_Bouton").GetComponent<SpriteRenderer>().sprite =  spriteColors[(int)barrelColor];
		} else {
			transform.GetChild(0).GetComponent<SpriteRenderer> ().material = colors[(int)barrelColor];
		}
	}
	
	public void falling(){
	}
}
