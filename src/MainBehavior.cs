/*
 * Runs the core loop of a scrolling colour-matching game and keeps its persistent progress. init
 * builds a column of water (lava in hard mode) tiles and eight coloured barrels with the avatar on
 * the bottom one. Update then drives the _gameState machine: STARTING scrolls only the water, GAME
 * scrolls everything and recycles tiles and barrels, and ENDING only scrolls. Button presses reach
 * event_Button, which checks the next barrel's colour, moves the avatar up and raises score and
 * speed. A miss or a barrel leaving the screen under the avatar goes through event_Tumbling or
 * event_Falling, which either spends a dragon point or ends the run. Coroutines chain the states
 * (countdown to GAME, ending to END, dragon pause back to STARTING), and best scores, dragon
 * points and mode are saved to obscured prefs and sent with a short hash-derived check string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Text;

using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Script qui gère l'application de façon globale.
/// </summary>
public class MainBehavior : SingletonBehaviour<MainBehavior> {
	#region Constant
	
	/// <summary>
	/// Upper bound (exclusive) of the random colour index in normal mode, and also the offset
	/// between the portrait and landscape halves of buttonList in testButtonColor.
	/// </summary>
	private const int COUNT_COLOR_NORMAL = 4;				// Couleurs de barrel en mode normal
	/// <summary>
	/// Upper bound (exclusive) of the random colour index in hard mode, so hard barrels can also
	/// take the double colours that follow the four single ones.
	/// </summary>
	private const int COUNT_COLOR_HARD = 8;				// Couleurs de barrel en mode difficile
	/// <summary>
	/// Number of barrels kept alive at once; the avatar's position index therefore runs from 0
	/// (bottom barrel) to 7, and event_Button refuses a jump from index 7 because there is no next
	/// barrel.
	/// </summary>
	private const int MAX_BARREL = 8;				// Nombre maximal de barrels
	/// <summary>
	/// Ceiling applied by incDragonPoint and by the clamp in addDragonPoint.
	/// </summary>
	private const int MAX_DRAGON_POINT = 99;			// Nombre de point Dragon maximal
	/// <summary>
	/// Compared only with the normal-mode best score in isHardModeUnlock.
	/// </summary>
	private const int SCORE_UNLOCK_HARD_MODE = 50;		// Score nécessaire pour débloquer le mode difficile
	private const string PLAYER_NAME = "_Player_Name_";	// Id du PlayerPrefs pour le nom
	private const string DEFAULT_PLAYER_NAME = "JohnDoe";	// Id du PlayerPrefs pour le nom par défaut
	private const string BEST_SCORE = "_Best_Score_";	// Id du PlayerPrefs pour le score
	private const string BEST_HARD_SCORE = "_Best_Hard_Score_";	// Id du PlayerPrefs pour le score en difficile
	private const string HARD_MODE = "_Hard_Mode_";		// Id du PlayerPrefs pour le mode difficile
	private const string DRAGON_POINT = "_Dragon_Point_";	// Id du PlayerPrefs pour les points draons accumulés
	
	/// <summary>
	/// Both keys are appended to the score before hashing in getSecureString; the hard-mode one is
	/// used for hard-mode scores.
	/// </summary>
	[Header("Security")]
	private const string secretHash = "SECRET_HASH_PLACEHOLDER";						// Cle de securiter
	private const string secretHashHC = "SECRET_HASH_HC_PLACEHOLDER";						// Cle de securiter HC
	
	#endregion
	#region Variables
	
	/// <summary>
	/// prefabBarrel, prefabBarrelStart, prefabWater and prefabLava: the barrel arrays are indexed
	/// by getHardModeIndex, so they need an entry at 0 (normal) and 1 (hard); the water arrays are
	/// picked from at random.
	/// </summary>
	[Header("Prefab")]
	public GameObject[] prefabBarrel;			// Prefab barel à instancier
	public GameObject[] prefabBarrelStart;		// Prefab du barel départ à instancier
	public GameObject prefabAvatar;				// Prefab de l'avatar
	public GameObject[] prefabWater;			// Prefab de l'eau à instancier
	public GameObject[] prefabLava;             // Prefab de la lave à instancier
	
	/// <summary>
	/// Ordered bottom to top; First is the lowest barrel on screen and the avatar's position index
	/// matches its place in this list.
	/// </summary>
	protected LinkedList<GameObject> barrels;		// Liste des barels
	/// <summary>
	/// Ordered bottom to top, like barrels; First is the tile checked against limitWaterY.
	/// </summary>
	protected LinkedList<GameObject> water;			// Liste des bouts d'eau
	protected LittleAvatar avatar;                  // L'avatar courant
	
	/// <summary>
	/// Filled in Start with the four portrait buttons at 0 to 3 and the four landscape buttons at 4
	/// to 7, in the order Red, Blue, Green, Yellow.
	/// </summary>
	private List<InputMobileButton> buttonList;   // Liste des boutons dans l'UI

	[Header("Game Parameter")]
	public float initialSpeed = 0.4f;				// Vitesse d'origine de défilement
	public float waterWidth = 0.64f;				// Largeur de l'eau
	/// <summary>
	/// Used as a float loop bound in init: with 3, i runs -1, 0, 1, 2, giving four tiles, one of
	/// them starting below the screen.
	/// </summary>
	public float numberOfWaterPart = 3;				// Nombre de bout d'eau par écran
	public float limitWaterY = -1f;					// Limite de sortie écran de l'eau
	public float limitBarrilY = -0.68f;				// Limite de sortie écran des barils
	public float spaceBetweenBarrel = 0.375f;			// Espac entre chaque barel
	public float barrelStartingPoint = 0.9f;		// Position du premier barel
	/// <summary>
	/// Window, in seconds, during which the second button of a double-coloured barrel must also be
	/// held; when updateDoubleTime runs it down to zero the player tumbles.
	/// </summary>
	public float timeAcceptDouble = 0.1f;			// Temps accepté entre deux presses en mode difficile

	[Header("Sound")]
	public SoundPlayer sound;					// Les sons dans le jeu
	
	private bool hardMode;						// Si le jeu est en mode difficile
	private bool dragonMode;					// Si le jeu est en mode dragon actif
	private bool dragonAlreadyUsed;				// Si le joueur a déjà utilisé le mode dragon lors de la partie
	/// <summary>
	/// Zero means no double-colour press is pending; event_Button sets it to timeAcceptDouble on
	/// the first half of a double press.
	/// </summary>
	private float timerDouble;					// Timer pour le système des couleurs doubles du mode difficile
	
	/// <summary>
	/// Obscured types keep these values obscured in memory; they convert implicitly to and from
	/// float and int where the code reads and writes them.
	/// </summary>
	private ObscuredFloat speed = 1;			// Vitesse actuelle du jeu
	private ObscuredInt score = 0;				// Le score actuel 
	private ObscuredInt bestScore = 0;			// Le meilleur score
	private ObscuredInt bestHardScore = 0;		// Le meilleur score en mode difficile
	private ObscuredInt dragonPoint = 0;		// Nombre de point dragon dispo.

	private string playerName = DEFAULT_PLAYER_NAME;		// Le nom du joueur

	/// <summary>
	/// MENU before a run, STARTING during the countdown, GAME while playing, PAUSE during pause or
	/// the dragon animation, ENDING during the 0.7 s after a loss, END once the loss screen is
	/// shown.
	/// </summary>
	public enum _gameState : int{ MENU, STARTING, GAME, PAUSE, ENDING, END};
	private _gameState gameState;				// L'état actuel du jeu
	
	#endregion
	#region Start / Update
	
	/// <summary>
	/// Sets the initial MENU state only when the base singleton Awake returns true; otherwise
	/// nothing more is done here.
	/// </summary>
	protected override bool Awake() {
		if (base.Awake ()) {
			gameState = _gameState.MENU;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Initialisation
	/// </summary>
	private void Start () {
		// The name is read first because initBestScore only pushes scores to the network when a
		// non-default name is set.
		initPlayerName ();
		initBestScore ();
		initNews ();
		sound.init(this.GetComponent<AudioSource>());
		
		// Application.genuine is false when Unity detects the installed build was altered; the UI
		// is told so but the game carries on.
		if (!Application.genuine) {
			UIManager.Instance._ev_ErrGenuine();
		}
		
		// These paths must match the UI hierarchy exactly, and the add order fixes the index
		// mapping that testButtonColor relies on.
		buttonList = new List<InputMobileButton>();
		buttonList.Add(UIManager.Instance.transform.FindChild("Canvas").FindChild("InGame").FindChild("Portrait").FindChild("Red").GetComponent<InputMobileButton>());
		buttonList.Add(UIManager.Instance.transform.FindChild("Canvas").FindChild("InGame").FindChild("Portrait").FindChild("Blue").GetComponent<InputMobileButton>());
		buttonList.Add(UIManager.Instance.transform.FindChild("Canvas").FindChild("InGame").FindChild("Portrait").FindChild("Green").GetComponent<InputMobileButton>());
		buttonList.Add(UIManager.Instance.transform.FindChild("Canvas").FindChild("InGame").FindChild("Portrait").FindChild("Yellow").GetComponent<InputMobileButton>());

		buttonList.Add(UIManager.Instance.transform.FindChild("Canvas").FindChild("InGame").FindChild("Landscape").FindChild("Red").GetComponent<InputMobileButton>());
		buttonList.Add(UIManager.Instance.transform.FindChild("Canvas").FindChild("InGame").FindChild("Landscape").FindChild("Blue").GetComponent<InputMobileButton>());
		buttonList.Add(UIManager.Instance.transform.FindChild("Canvas").FindChild("InGame").FindChild("Landscape").FindChild("Green").GetComponent<InputMobileButton>());
		buttonList.Add(UIManager.Instance.transform.FindChild("Canvas").FindChild("InGame").FindChild("Landscape").FindChild("Yellow").GetComponent<InputMobileButton>());

	}
	
	/// <summary>
	/// Boucle de mise à jour
	/// </summary>
	private void Update () {
		// The Android back key pauses a running game; outside a run it asks to quit, or quits
		// directly when a popup is already open.
		if (Input.GetKeyUp (KeyCode.Escape) && Application.platform == RuntimePlatform.Android) {
			if (gameState == _gameState.GAME || gameState == _gameState.STARTING) {
				UIManager.Instance._PB_Pause();
			} else {
				if(!PopUpManager.Instance.isTherePopup()){
					UIManager.Instance._ev_AskQuit();
				} else {
					UIManager.Instance._ev_QuitGame();
				}
			}
		}
		
		// MENU, PAUSE and END do no per-frame work here, so nothing moves while in them.
		switch (gameState) {
			case _gameState.GAME:
				updateDoubleTime();
				gameUpdate ();
				break;
			case _gameState.STARTING:
				gameUpdate (true);
				break;
			case _gameState.ENDING:
				moveElements ();
				break;
		}
	}
	
	#endregion
	#region Init all elements in NEW game
	/// <summary>
	/// Initialise tous les éléments du début de la partie
	/// </summary>
	public void init () {
		// Builds a fresh run; it expects hardMode to be settled already, since prefabs, tile type
		// and barrel colours all depend on it.
		timerDouble = 0f;
		// Création de l'eau
		water = new LinkedList<GameObject> ();
		// Tiles are placed at waterWidth * i, e.g. with 0.64 and three parts: -0.64, 0, 0.64 and
		// 1.28.
		for(float i=-1; i<numberOfWaterPart; i++) {
			GameObject n = (GameObject)Instantiate (getRandomPrefabWater(), new Vector3 (0, waterWidth * i, 0), Quaternion.identity);
			n.transform.parent = GameObject.FindWithTag("WaterManager").transform;
			water.AddLast(n);
		}

		// Création des barrels
		barrels = new LinkedList<GameObject> ();
		
		// The bottom barrel comes from the start prefab and gets no random colour; the avatar is
		// parented to it below.
		GameObject go = (GameObject)Instantiate (prefabBarrelStart[getHardModeIndex()], new Vector3 (0, barrelStartingPoint, 0), Quaternion.identity);
		go.transform.parent = GameObject.FindWithTag("BarrelManager").transform;
		barrels.AddLast (go);
		
		// Barrels 1 to 7 sit at barrelStartingPoint + spaceBetweenBarrel * i, e.g. 0.9, 1.275 … up
		// to 3.525 with the default values.
		for (int i=1; i<MAX_BARREL; i++) {
			go = (GameObject)Instantiate (prefabBarrel[getHardModeIndex()], new Vector3 (0, barrelStartingPoint + spaceBetweenBarrel * i, 0), Quaternion.identity);
			go.transform.parent = GameObject.FindWithTag("BarrelManager").transform;
			if(hardMode){
				go.GetComponent<Barrel>().setColor(getRandomHardColor());
			} else {
				go.GetComponent<Barrel>().setColor(getRandomColor());
			}
			barrels.AddLast(go);
		}

		// The avatar is a child of the bottom barrel at local zero, so it scrolls with that barrel
		// until a jump reparents it.
		avatar = ((GameObject)Instantiate (prefabAvatar, Vector3.zero, Quaternion.identity)).GetComponent<LittleAvatar>();
		avatar.transform.parent = barrels.First.Value.transform;
		avatar.transform.localPosition = Vector3.zero;
		dragonMode = false;
		dragonAlreadyUsed = false;
		UIManager.Instance.updateDragonMode();

		// Speed and score are reset before event_starting begins the countdown in STARTING state.
		initSpeed ();
		initScore ();
		
		event_starting ();
	}
	
	/// <summary>
	/// Retoure au menu principal
	/// </summary>
	public void backToMenu () {
		// State is switched to MENU first so Update stops moving the objects that clearScene is
		// about to destroy.
		gameState = _gameState.MENU;
		clearScene ();
		AudioManager.Instance.checkMusic();

		setParticuleActive(true);

		// When the no-ads purchase check returns true, the interstitial below is skipped.
		if (PurchaseManager.Instance.checkNoAdsVersion()) {
			return;
		}
		
		AdSystem.Instance.clearEventShowResult();
		AdSystem.Instance.showInterstitial(false, false);

	}
	
	/// <summary>
	/// Le jeu est en pause ?
	/// </summary>
	/// <param name="ps">Si le jeu est active</param>
	public void setPause (bool ps) {
		// Pausing stops the looping river sound and all particles; resuming always goes back
		// through the full countdown in event_starting rather than straight to GAME.
		if (ps) {
			gameState = _gameState.PAUSE;
			sound.stopLoop();
			setParticuleActive(false);

		} else {
			event_starting();
		}
	}
	
	/// <summary>
	/// Mise à jour du jeu
	/// </summary>
	/// <param name="justWater">Si le jeu devrait bouger juste l'eau</param>
	public void gameUpdate (bool justWater = false) {
		// Move first, then recycle: the checks below compare positions already updated for this
		// frame.
		moveElements (justWater);
		testAndGenerateWater ();
		testAndGenerateBarril ();
	}
	
	/// <summary>
	/// Met à jour le timer pour les couleurs doubles du mode difficile
	/// </summary>
	private void updateDoubleTime () {
		// Only a pending double-colour press runs this timer; when it expires without the second
		// button the player tumbles.
		if (hardMode && timerDouble > 0) {
			timerDouble -= Time.deltaTime;
			if (timerDouble <= 0) {
				timerDouble = 0;
				event_Tumbling();
			}
		}
	}
	#endregion
	#region Move element
	/// <summary>
	/// Fait défiler tous les éléments
	/// </summary>
	/// <param name="justWater">Si le jeu devrait bouger juste l'eau</param>
	public void moveElements (bool justWater = false) {
		// Each object moves down by speed * deltaTime, so scrolling is frame-rate independent;
		// with justWater the barrels and avatar stay still during the countdown.
		foreach (GameObject go in water) {
			go.transform.Translate(0, -(getSpeed ()) * Time.deltaTime, 0);
		}

		if (!justWater) {
			foreach (GameObject go in barrels) {
				go.transform.Translate(0, -(getSpeed ()) * Time.deltaTime, 0);
			}
		}
	}

	/// <summary>
	/// Test s'il faut générer un bout d'eau et si oui, le génère
	/// </summary>
	private void testAndGenerateWater () {
		// At most one tile is recycled per frame: a new one is stacked waterWidth above the top
		// tile, then the bottom one is destroyed and dropped from the list.
		if (water.First.Value.transform.position.y < limitWaterY) {
			float ny = water.Last.Value.transform.position.y + waterWidth;
			
			GameObject n = (GameObject)Instantiate (getRandomPrefabWater(), new Vector3 (0, ny, 0), Quaternion.identity);
			n.transform.parent = GameObject.FindWithTag("WaterManager").transform;

			water.AddLast(n);

			GameObject.Destroy(water.First.Value);
			water.RemoveFirst();
		}
	}
	
	/// <summary>
	/// Test s'il faut générer un baril et si oui, le génère
	/// </summary>
	private void testAndGenerateBarril () {
		// When the bottom barrel leaves the screen and the avatar is still on it (index 0), the
		// player falls; the barrel list is still recycled either way.
		if (barrels.First.Value.transform.position.y < limitBarrilY) {
			
			if(avatar.getPos() == 0){
				event_Falling();
			}

			// The new barrel goes spaceBetweenBarrel above the current top one, keeping the list
			// at MAX_BARREL entries.
			float ny = barrels.Last.Value.transform.position.y + spaceBetweenBarrel;

			GameObject go = (GameObject)Instantiate (prefabBarrel[getHardModeIndex()], new Vector3 (0, ny, 0), Quaternion.identity);
			go.transform.parent = GameObject.FindWithTag("BarrelManager").transform;
			if(hardMode){
				go.GetComponent<Barrel>().setColor(getRandomHardColor());
			} else {
				go.GetComponent<Barrel>().setColor(getRandomColor());
			}
			barrels.AddLast(go);

			// The old bottom barrel is handed to a coroutine that drops and destroys it, and
			// removed from the list at once so First points to the next barrel.
			StartCoroutine (fallingBarril (0.7f,barrels.First.Value));
			barrels.RemoveFirst();

			// Every barrel below the avatar has shifted down one list slot, so its index is
			// decremented to stay aligned with barrels.
			avatar.decPos();
		}
	}
	#endregion
	#region Random
	/// <summary>
	/// Récupère une prefab d'eau aléatoire
	/// </summary>
	/// <returns>Prefab d'eau</returns>
	private GameObject getRandomPrefabWater () {
		if (hardMode) {
			return prefabLava[UnityEngine.Random.Range (0, prefabLava.Length)];
		} else {
			return prefabWater[UnityEngine.Random.Range (0, prefabWater.Length)];
		}
	}
	
	/// <summary>
	/// Génère une couleur aléatoire disponible
	/// </summary>
	/// <returns>La couleur choisie</returns>
	private _color getRandomColor () {
		// Random.Range with int bounds excludes the maximum, so this yields 0 to 3.
		return (_color) UnityEngine.Random.Range (0, COUNT_COLOR_NORMAL);
	}
	
	/// <summary>
	/// Génère une couleur aléatoire disponible pour le mode difficile 
	/// </summary>
	/// <returns>La couleur choisie</returns>
	private _color getRandomHardColor () {
		// Yields 0 to 7, which includes the double colours that event_Button treats as values from
		// RED_YELLOW upward.
		return (_color) UnityEngine.Random.Range (0, COUNT_COLOR_HARD);
	}
	#endregion
	#region Test
	/// <summary>
	/// Vérifie si c'est le menu
	/// </summary>
	/// <returns>Si c'est le menu</returns>
	public bool isMenu () {
		return gameState == _gameState.MENU;
	}


	/// <summary>
	/// Efface tout les élements de la scène
	/// </summary>
	public void clearScene () {
		// Objects are destroyed after a short delay, but the lists are emptied immediately so
		// nothing iterates them afterwards.
		foreach (GameObject go in water) {
			GameObject.Destroy(go, 0.01f);
		}
		water.Clear ();
		foreach (GameObject go in barrels) {
			GameObject.Destroy(go, 0.01f);
		}
		barrels.Clear ();
		if(avatar != null) {
			GameObject.Destroy(avatar.gameObject, 0.01f);
		}
	}

	/// <summary>
	/// Plays only particle systems whose GameObject is itself active; every other one, and every
	/// one when isactive is false, is stopped.
	/// </summary>
	public void setParticuleActive(bool isactive) {
		ParticleSystem[] particles = GameObject.FindObjectsOfType<ParticleSystem>();

		foreach (ParticleSystem p in particles) {
			if(isactive && p.gameObject.activeSelf){
				p.Play();
			} else {
				p.Stop();
			}
		}
	}

	/// <summary>
	/// Evenement du clic
	/// </summary>
	/// <param name="color">Couleur du bouton cliqué</param>
	public void event_Button (int color) {
		// Presses count only in GAME; from index 7 there is no next barrel, and a jump in progress
		// is ignored.
		if (gameState == _gameState.GAME) {
			
			int avatarPos = avatar.getPos();
			// Test si l'avatar ne vas pas faire une chute inutile
			if (avatarPos < (MAX_BARREL - 1) && avatar.isReadyToJump()) {
			
				// The target is the barrel just above the one the avatar is parented to, found by
				// walking the list.
				LinkedListNode<GameObject> barrelAvatarNode = barrels.Find(avatar.transform.parent.gameObject);
				_color barrelTestColor = barrelAvatarNode.Next.Value.GetComponent<Barrel>().getBarrelColor();
				bool isColorOk = false;
				
				// Gére le mode difficile et les couleurs doubles ou normal
				if(hardMode && barrelTestColor >= _color.RED_YELLOW) {	// La couleur barrel est double ?
					if(testMultiColor(barrelTestColor, (_color)color)) {	// Et que la couleur du bouton rentre dans doubléCouleur
						_color complementColor = complementaryColor(barrelTestColor, (_color) color);
						
						// Si le joueur est appuiyé sur la touche complémentaire
						if(testButtonColor(complementColor)) {
							isColorOk = true;
							timerDouble = 0;
						} else {
							// Sinon s'il peut encore attendre pour gagner
							if(timerDouble <= 0) {
								// For RED_YELLOW, pressing Red alone starts a timeAcceptDouble
								// window; a later press in that window succeeds only if Yellow is
								// then held, or testButtonColor finds Red still held when Yellow
								// is pressed.
								timerDouble = timeAcceptDouble;	// Démarre ou relance le timer
								return;
							} else {
								return;
							}
						}
					} else {
						// A button that is not part of the double colour is a plain miss.
						isColorOk = false;
					}
				} else {
					// Single colours compare the enum value directly with the button's int.
					isColorOk = ((int)barrelTestColor == color);
				}
				
				if(isColorOk) {
				
					// Change le parent
					avatar.transform.parent = barrelAvatarNode.Next.Value.transform;
					// Déclenche le saut
					avatar.jump();
					// Joue le sond
					sound.playOnce ("Jump", avatar.transform.position);

					// Incrémente le score
					incScore ();
					// Accélère le jeu
					increaseSpeed ();
					
				} else {
					// Méchante erreur
					event_Tumbling();
				}
			}
		}
	}

	/// <summary>
	/// Evenement du trébuchement
	/// </summary>
	public void event_Tumbling () {
		// With dragon mode armed, a mistake triggers the dragon rescue instead of ending the run.
		if (dragonMode) {
			event_DragonPower ();
		} else {
			sound.playOnce ("Tumble", avatar.transform.position);
			avatar.tumbling();
			event_ending ();
		}
	}

	/// <summary>
	/// Evenement de la chute
	/// </summary>
	public void event_Falling () {
		// Same split as event_Tumbling, but with the fall sound and animation.
		if (dragonMode) {
			// Utilisation des pouvoir du dragon
			event_DragonPower();
		} else {
			sound.playOnce("Fall", avatar.transform.position);
			avatar.falling ();
			event_ending ();
		}
	}

	/// <summary>
	/// Evenement du Dragon
	/// </summary>
	private void event_DragonPower () {
		// Walks up from the bottom to the first barrel at or above y = 0, stopping at index 7, and
		// places the avatar there with a matching position index.
		LinkedListNode<GameObject> barrelNode = barrels.First;
		int barrelIndex = 0;
		// Le dernier baril du haut
		while(barrelNode.Value.transform.position.y < 0 && barrelIndex < MAX_BARREL - 1){
			barrelNode = barrelNode.Next;
			barrelIndex++;
		}
		
		avatar.transform.parent = barrelNode.Value.transform;

		avatar.setPos (barrelIndex);

		// PAUSE freezes scrolling during the dragon animation; dragon mode is disarmed and a point
		// spent, and dragonCountdown later restarts play.
		gameState = _gameState.PAUSE;
		dragonMode = false;
		dragonAlreadyUsed = true;
		decDragonPoint ();
		
		sound.playOnce ("Dragon", avatar.transform.position);
		avatar.dragon ();
		
		UIManager.Instance.updateDragonMode();
		
		StartCoroutine (dragonCountdown ());
	}
	
	/// <summary>
	/// Evenement de fin du jeu
	/// </summary>
	private void event_ending () {
		// Clears any pending double press so updateDoubleTime cannot fire another tumble during
		// the ending.
		timerDouble = 0;

		// The coroutine is started before the state change, but its first step only runs after a
		// 0.7 s wait.
		StartCoroutine (endingCountdown ());
		gameState = _gameState.ENDING;
	}
	
	/// <summary>
	/// Evenement du début du jeu
	/// </summary>
	private void event_starting () {
		// STARTING lets Update scroll only the water until startingCountdown switches to GAME.
		gameState = _gameState.STARTING;
		// Initialisation des sons
		AudioManager.Instance.checkMusic();

		sound.playLoop ("River");
		
		StartCoroutine (startingCountdown ());
	}
	
	/// <summary>
	/// Evenement à la récompense pour le mode dragon
	/// </summary>
	private void event_rewardDragon () {
		// Goes through incDragonPoint twice, so each point respects the 99 cap on its own.
		MainBehavior.Instance.incDragonPoint ();
		MainBehavior.Instance.incDragonPoint ();
	}

	#endregion
	#region Coroutines
	/// <summary>
	/// Démarre la partie en affichant le décompte
	/// </summary>
	IEnumerator startingCountdown () {
		// Shows 3, 2, 1, 0 half a second apart, then -1; the sound is skipped when no avatar
		// exists yet.
		UIManager.Instance.setCountdown (3);
		if (avatar != null) {
			sound.playOnce ("Countdown", avatar.transform.position);
		}
		yield return new WaitForSeconds (0.5f);
		
		UIManager.Instance.setCountdown (2);
		if (avatar != null) {
			sound.playOnce ("Countdown", avatar.transform.position);
		}
		yield return new WaitForSeconds (0.5f);
		
		UIManager.Instance.setCountdown (1);
		if (avatar != null) {
			sound.playOnce ("Countdown", avatar.transform.position);
		}
		yield return new WaitForSeconds (0.5f);
		
		UIManager.Instance.setCountdown (0);
		if (avatar != null) {
			sound.playOnce ("Countdown", avatar.transform.position);
		}
		yield return new WaitForSeconds (0.5f);
		
		UIManager.Instance.setCountdown (-1);
		// Switches to GAME only if still STARTING, so a pause or loss during the countdown is not
		// overridden.
		if(gameState == _gameState.STARTING) {
			gameState = _gameState.GAME;
			
			setParticuleActive(true);
		}
	}
	
	/// <summary>
	/// Affiche la fin du jeu avec le ressenti de la dernière action du joueur
	/// </summary>
	IEnumerator endingCountdown () {
		// ENDING keeps scrolling during these 0.7 s; the state only becomes END if nothing else
		// changed it meanwhile.
		yield return new WaitForSeconds (0.7f);
		
		if (gameState == _gameState.ENDING) {
			gameState = _gameState.END;
		}
		// Arrête le son de fond de l'eau
		sound.stopLoop ();
		
		UIManager.Instance._ev_Lost();

		AudioManager.Instance.playDied();
	}
	
	/// <summary>
	/// Drops a recycled barrel at twice the current scroll speed for duration seconds, then
	/// destroys it; speed is read each frame.
	/// </summary>
	IEnumerator fallingBarril (float duration, GameObject fbarril) {
		float timer = duration;

		while(timer > 0) {
			fbarril.transform.Translate(0, -(getSpeed () * 2) * Time.deltaTime, 0);
			timer -= Time.deltaTime;
			yield return null;
		}
		
		GameObject.Destroy (fbarril);
	}
	
	/// <summary>
	/// Coroutine que lance le rechargement de l'eau et les barils    
	/// </summary>
	IEnumerator dragonCountdown () {
		// Waits for the avatar's dragon animation, then reruns the full starting countdown before
		// ending the dragon state.
		yield return new WaitForSeconds (avatar.dragonDuration);

		event_starting();		
		avatar.endDragon ();
	}

	#endregion
	#region PlayerName
	/// <summary>
	/// Inits the name of the player.
	/// </summary>
	private void initPlayerName () {
		// The default name also stands for no stored name, and in both cases a name-input popup is
		// shown.
		playerName = PlayerPrefs.GetString (PLAYER_NAME, DEFAULT_PLAYER_NAME);
		if (playerName == DEFAULT_PLAYER_NAME) {
			// The popup button refers to setPlayerName by its name as a string, so the two must
			// stay in step.
			PopUpButton pb0 = new PopUpButton (LanguageManager.Instance.GetText("popup.pseudovalidate"), new EventLinker (this.gameObject, "setPlayerName"));
			PopUpManager.Instance.creatPopUpInput (10, LanguageManager.Instance.GetText("popup.pseudotitle"), LanguageManager.Instance.GetText("popup.pseudomsg"), pb0);
		}
	}

	/// <summary>
	/// Sets the name of the player.
	/// </summary>
	/// <param name="pn">Pn.</param>
	public void setPlayerName (string pn) {
		// An empty name is ignored; a valid one is saved and both best scores are sent again under
		// the new name.
		if (pn != string.Empty) {
			playerName = pn;
			PlayerPrefs.SetString(PLAYER_NAME, playerName);

			NetworkManager.Instance.setTopScore (playerName, bestHardScore, MainBehavior.Instance.getSecureString(bestHardScore, 3, true), (int)_topScoreType.HARDMODE_SCORE);
			NetworkManager.Instance.setTopScore (playerName, bestScore, MainBehavior.Instance.getSecureString(bestScore, 3, false), (int)_topScoreType.NORMALMODE_SCORE);
		}
	}
	
	/// <summary>
	/// Gets the name of the player.
	/// </summary>
	/// <returns>The player name.</returns>
	public string getPlayerName () {
		return playerName;
	}
	#endregion
	#region Gestion Mode Difficile / Dragon
	/// <summary>
	/// Retourne l'index du mode actuel : 0 = Normale, 1 = Difficile
	/// </summary>
	/// <returns>L'index.</returns>
	public int getHardModeIndex () {
		// Used as the index into the barrel prefab arrays.
		return (hardMode) ? 1 : 0;
	}
	
	/// <summary>
	/// Active le mode difficile si possible.
	/// </summary>
	public void toggleHardMode () {
		// Flips the mode without checking isHardModeUnlock, saves it, and refreshes the best score
		// shown, since getBestScore depends on the mode.
		hardMode = !hardMode;
		
		ObscuredPrefs.SetInt (HARD_MODE, (hardMode) ? 1 : 0);
		UIManager.Instance.updateBestScore (getBestScore ());

		if (hardMode) {
			sound.playOnce ("HardMode", transform.position);
		}
	}
	
	/// <summary>
	/// Active le mode dragon
	/// </summary>
	public void toggleDragonMode () {
		// Toggles the armed state that event_Tumbling and event_Falling check; event_DragonPower
		// sets it back to false.
		dragonMode = !dragonMode;
	}
	
	/// <summary>
	/// Gets a value indicating whether the player already use the Dragon Mode in this game.
	/// </summary>
	/// <returns><c>true</c>, if the player already use the Dragon Mode <c>false</c> otherwise.</returns>
	public bool getDragonAlreadyUsed () {
		return dragonAlreadyUsed;
	}
	#endregion
	#region Gestion Point Dragon
		/// <summary>
	/// Incrémente le nombre de point dragon
	/// </summary>
	public void incDragonPoint () {
		// Below the cap, adds one, saves and updates the UI; at 99 nothing happens.
		if (dragonPoint < MAX_DRAGON_POINT) {
			dragonPoint += 1;
			ObscuredPrefs.SetInt(DRAGON_POINT, dragonPoint);
			UIManager.Instance.updateDragonPoint (dragonPoint);
		}
	}

	/// <summary>
	/// Addition Dragon Point.
	/// </summary>
	/// <param name="val">Valeur de point.</param>
	public void addDragonPoint (int val) {
		// Negative values subtract; the sum is clamped to 0 to 99, e.g. 95 + 10 is saved as 99.
		dragonPoint += val;
		dragonPoint = Mathf.Clamp(dragonPoint, 0, MAX_DRAGON_POINT);
		ObscuredPrefs.SetInt(DRAGON_POINT, dragonPoint);
		UIManager.Instance.updateDragonPoint (dragonPoint);
	}
	
	/// <summary>
	/// Décrémente le nombre de point dragon
	/// </summary>
	public void decDragonPoint () {
		// At zero nothing is spent or saved, but event_DragonPower still runs the rescue.
		if (dragonPoint > 0) {
			dragonPoint -= 1;
			ObscuredPrefs.SetInt (DRAGON_POINT, dragonPoint);
			UIManager.Instance.updateDragonPoint (dragonPoint);
		}
	}
	
	/// <summary>
	/// Gets the dragon point.
	/// </summary>
	/// <returns>The dragon point.</returns>
	public int getDragonPoint () {
		return dragonPoint;
	}

	/// <summary>
	/// Gets the max dragon point.
	/// </summary>
	/// <returns>The max dragon point.</returns>
	public int getMaxDragonPoint () {
		return MAX_DRAGON_POINT;
	}

	/// <summary>
	/// Gets a value indicating whether the Dragon Mode is now.
	/// </summary>
	/// <returns><c>true</c>, if the dragon mode is now., <c>false</c> otherwise.</returns>
	public bool getDragonMode () {
		return dragonMode;
	}
	
	/// <summary>
	/// Gets a value indicating whether this instance is hard mode.
	/// </summary>
	/// <returns><c>true</c> if this instance is hard mode; otherwise, <c>false</c>.</returns>
	public bool getHardMode () {
		return hardMode;
	}
	#endregion
	#region Gestion Score
	/// <summary>
	/// Incrémentation du score
	/// </summary>
	private void incScore () {
		// Only the UI is updated; best scores are compared later through testAndSaveBestScore.
		score++;
		UIManager.Instance.updateScore(score);
	}
	
	/// <summary>
	/// Inits the score.
	/// </summary>
	private void initScore () {
		score = 0;
		UIManager.Instance.updateScore(score);
	}

	/// <summary>
	/// Loads best scores, dragon points and the saved mode; the mode is restored only if the normal
	/// best score reaches 50, otherwise it starts as normal.
	/// </summary>
	private void initBestScore () {
		bestScore = ObscuredPrefs.GetInt(BEST_SCORE, 0);
		bestHardScore = ObscuredPrefs.GetInt(BEST_HARD_SCORE, 0);
		dragonPoint = ObscuredPrefs.GetInt (DRAGON_POINT, 0);
		
		if (isHardModeUnlock()) {
			hardMode = (ObscuredPrefs.GetInt (HARD_MODE, 0) == 1);
		} else {
			hardMode = false;
		}

		UIManager.Instance.updateMode ();
		UIManager.Instance.updateBestScore (getBestScore ());
		UIManager.Instance.updateDragonPoint (dragonPoint);

		// Scores are sent only once the player has chosen a name other than the default.
		if (playerName != DEFAULT_PLAYER_NAME) {
			NetworkManager.Instance.setTopScore (playerName, bestHardScore, MainBehavior.Instance.getSecureString(bestHardScore, 3, true), (int)_topScoreType.HARDMODE_SCORE);
			NetworkManager.Instance.setTopScore (playerName, bestScore, MainBehavior.Instance.getSecureString(bestScore, 3, false), (int)_topScoreType.NORMALMODE_SCORE);
		}
	}

	/// <summary>
	/// Determines whether this instance is hard mode unlock.
	/// </summary>
	/// <returns><c>true</c> if this instance is hard mode unlock; otherwise, <c>false</c>.</returns>
	public bool isHardModeUnlock () {
		return (bestScore >= SCORE_UNLOCK_HARD_MODE);
	}

	/// <summary>
	/// Gets the score.
	/// </summary>
	/// <returns>The score.</returns>
	public int getScore () {
		return score;
	}

	/// <summary>
	/// Gets the best score.
	/// </summary>
	/// <returns>The best score.</returns>
	public int getBestScore () {
		// Returns the record of the current mode, so the UI and testAndSaveBestScore always
		// compare within one mode.
		return (hardMode) ? bestHardScore : bestScore;
	}

	/// <summary>
	/// Sets the best score.
	/// </summary>
	/// <param name="newbestScore">Newbest score.</param>
	public void setBestScore (int newbestScore) {
		if (hardMode) {
			bestHardScore = newbestScore;
		} else {
			bestScore = newbestScore;
		}
	}

	/// <summary>
	/// Tests if there is new Score
	/// </summary>
	/// <returns><c>true</c>, if save best score was ok, <c>false</c> otherwise.</returns>
	public bool testAndSaveBestScore () {
		// A tie does not count as a new record; only the current mode's record is saved, sent and
		// shown.
		if (score > getBestScore ()) {
			setBestScore (score);
			if (hardMode) {
				ObscuredPrefs.SetInt(BEST_HARD_SCORE, bestHardScore);
				NetworkManager.Instance.setTopScore (playerName, bestHardScore, MainBehavior.Instance.getSecureString(bestHardScore, 3, true), (int)_topScoreType.HARDMODE_SCORE);
			} else {
				ObscuredPrefs.SetInt(BEST_SCORE, bestScore);
				NetworkManager.Instance.setTopScore (playerName, bestScore, MainBehavior.Instance.getSecureString(bestScore, 3, false), (int)_topScoreType.NORMALMODE_SCORE);
			}
			UIManager.Instance.updateBestScore (getBestScore());

			return true;
		} else {
			return false;
		}
	}
	#endregion
	#region Gestion Speed
	/// <summary>
	/// Augmente la vitesse
	/// </summary>
	private void increaseSpeed () {
		// Speed is initialSpeed scaled down linearly to zero at score 100, plus atan(score / 50):
		// with 0.4, score 0 gives 0.4, 50 gives 0.2 + 0.785 = 0.985, and 100 or more gives just
		// atan(score / 50), about 1.107 at 100.
		speed = (initialSpeed - ((score <= 100) ? (initialSpeed * score / 100f) : initialSpeed) + Mathf.Atan((float)score / 50f));
	}
	
	/// <summary>
	/// Initialise la vitesse
	/// </summary>
	private void initSpeed () {
		speed = initialSpeed;
	}

	/// <summary>
	/// Gets the speed.
	/// </summary>
	/// <returns>The speed.</returns>
	private float getSpeed () {
		return speed;
	}
	#endregion
	#region Gestion News
	/// <summary>
	/// Demande les actualités au serveur
	/// </summary>
	public void initNews () {
		// The news callback is registered before the request so the reply can be shown by
		// UIManager's showNews.
		NetworkManager.Instance.setNewsEvent(new EventLinker(UIManager.Instance.gameObject, "showNews"));
		NetworkManager.Instance.updateLastNews(LanguageManager.Instance.getLanguageSelected());
	}
	#endregion
	#region Gestion Multi-couleur
	/// <summary>
	/// Vérifie si la touche adéquate est pressée
	/// </summary>
	/// <param name="testedColor">La couleur à vérifier</param>
	/// <returns>la réponse</returns>
	public bool testButtonColor (_color testedColor) {
		// Adds 4 in landscape to reach the second half of buttonList; only valid for the four
		// single colours, whose int values must match the Red, Blue, Green, Yellow order of the
		// list.
		return buttonList[((int)testedColor) + (UIManager.Instance.isPortrait() ? 0 : COUNT_COLOR_NORMAL)].getPressed();
	}
	
	/// <summary>
	/// Teste si la couleur testée est concernée pour le multiColor
	/// </summary>
	/// <param name="multiColor">Couleur multiple du barrel</param>
	/// <param name="testedColor">couleur testée</param>
	/// <returns></returns>
	public bool testMultiColor (_color multiColor, _color testedColor) {
		//RED_YELLOW, RED_GREEN, BLUE_YELLOW, BLUE_GREEN
		bool ok = false;
		
		// Each double colour accepts exactly its two component colours; anything else falls back
		// to an exact match.
		if(multiColor == _color.RED_YELLOW) {
			if(testedColor == _color.RED || testedColor == _color.YELLOW) {
				return true;
			}
		}
		if(multiColor == _color.RED_GREEN) {
			if(testedColor == _color.RED || testedColor == _color.GREEN) {
				return true;
			}
		}
		if(multiColor == _color.BLUE_YELLOW) {
			if(testedColor == _color.BLUE || testedColor == _color.YELLOW) {
				return true;
			}
		}
		if(multiColor == _color.BLUE_GREEN) {
			if(testedColor == _color.BLUE || testedColor == _color.GREEN) {
				return true;
			}
		}
		
		if(multiColor == testedColor) {
			ok = true;
		}
		return ok;
	}
	
	/// <summary>
	/// Retourne la couleur complémentaire
	/// </summary>
	/// <param name="multiColor">Couleur multiple du barrel</param>
	/// <param name="testedColor">couleur testée</param>
	/// <returns></returns>
	public _color complementaryColor (_color multiColor, _color testedColor) {
		//RED_YELLOW, RED_GREEN, BLUE_YELLOW, BLUE_GREEN
		switch(multiColor) {
			// Returns the other half of the pair; any colour that is not the first component is
			// treated as the second.
			case _color.RED_YELLOW	: 
				if(testedColor == _color.RED) {
					return _color.YELLOW;
				} else {
					return _color.RED;
				}
			case _color.RED_GREEN	:
				if(testedColor == _color.RED) {
					return _color.GREEN;
				} else {
					return _color.RED;
				}
			case _color.BLUE_YELLOW	:
				if(testedColor == _color.BLUE) {
					return _color.YELLOW;
				} else {
					return _color.BLUE;
				}
			case _color.BLUE_GREEN	:
				if(testedColor == _color.BLUE) {
					return _color.GREEN;
				} else {
					return _color.BLUE;
				}
			// For a non-double colour, the tested colour is returned unchanged after a warning.
			default					: 
				Debug.LogWarning("It's should be a multiple color");
				return testedColor;
		}
	}
	#endregion
	#region Sécurité
	/// <summary>
	/// Hashes the decimal text of the score followed by the mode's key with SHA-1 and returns it as
	/// Base64; the 20-byte digest always gives 28 characters.
	/// </summary>
	private string getSecureString(int data, bool hardCore) {
		string dataToHash = data + ((hardCore) ? secretHashHC : secretHash);
		
		byte[] bytes = Encoding.ASCII.GetBytes(dataToHash);
		
		SHA1 sha1 = new SHA1CryptoServiceProvider();
		return Convert.ToBase64String(sha1.ComputeHash(bytes));
	}
	
	/// <summary>
	/// Takes length characters from the middle of the Base64 hash: for 28 characters and length 3,
	/// l = (28 - 3) / 2 = 12 with integer division, so characters 12 to 14 are returned.
	/// </summary>
	public string getSecureString(int data, int length, bool hardCore) {
		string sd = getSecureString (data, hardCore);
		int sdl = sd.Length;
		int l = sdl - length;
		l /= 2;
		return sd.Substring (l,length);
	}

	#endregion
}

/// <summary>
/// Moves the renderer of the particle system on this object to the named sorting layer and order
/// once in Start, by default the HUD layer at order 1, so the particles draw in that layer.
/// </summary>
public class ParticuleSortingLayer : MonoBehaviour {
	public string sortingLayerName = "HUD";
	public int sortingOrder = 1;

	void Start () {
		GetComponent<ParticleSystem> ().GetComponent<Renderer> ().sortingLayerName = sortingLayerName;
		GetComponent<ParticleSystem> ().GetComponent<Renderer> ().sortingOrder = sortingOrder;
	}
}
