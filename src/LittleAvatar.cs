using UnityEngine;

/// <summary>
/// L'avatar du joueur, qui saute de baril en baril. Sans animation, chaque état se voit par le
/// sprite de son SpriteRenderer.
/// </summary>
public class LittleAvatar : MonoBehaviour {

	public Sprite spriteStanding;				// Debout sur un baril
	public Sprite spriteJumping;				// En plein saut
	public Sprite spriteTumbling;				// Trébuche sur une mauvaise couleur
	public Sprite spriteFalling;				// Tombe à l'eau
	public Sprite spriteDragon;					// Porté par le dragon

	public float jumpTime = 0.15f;				// Durée d'un saut
	public float dragonDuration = 1.5f;			// Durée du pouvoir du dragon avant la reprise

	private int pos = 0;						// Index du baril sous l'avatar, depuis le premier de la liste
	private float jumpTimer = 0f;				// Temps restant avant d'atterrir
	private Vector3 jumpStart;					// Position locale au départ du saut

	/// <summary>
	/// Rapproche l'avatar de l'origine de son nouveau baril pendant le saut
	/// </summary>
	void Update () {
		if (jumpTimer > 0) {
			jumpTimer -= Time.deltaTime;
			if (jumpTimer <= 0) {
				land (spriteStanding);
			} else {
				transform.localPosition = jumpStart * (jumpTimer / jumpTime);
			}
		}
	}

	public int getPos () {
		return pos;
	}

	public void setPos (int p) {
		pos = p;
	}

	/// <summary>
	/// Le premier baril a quitté la liste
	/// </summary>
	public void decPos () {
		pos--;
	}

	/// <summary>
	/// Saute vers le baril suivant, déjà devenu son parent
	/// </summary>
	public void jump () {
		pos++;
		jumpStart = transform.localPosition;
		jumpTimer = jumpTime;
		show (spriteJumping);
	}

	public bool isReadyToJump () {
		return jumpTimer <= 0;
	}

	public void tumbling () {
		show (spriteTumbling);
	}

	public void falling () {
		show (spriteFalling);
	}

	/// <summary>
	/// Le dragon pose l'avatar sur son nouveau baril
	/// </summary>
	public void dragon () {
		land (spriteDragon);
	}

	public void endDragon () {
		show (spriteStanding);
	}

	private void land (Sprite sp) {
		jumpTimer = 0;
		transform.localPosition = Vector3.zero;
		show (sp);
	}

	private void show (Sprite sp) {
		GetComponent<SpriteRenderer>().sprite = sp;
	}
}
