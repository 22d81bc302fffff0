/*
 * Plays the game's background music through the AudioSource on the camera tagged MainCamera, and
 * keeps the sound and music on/off flags, saving both to PlayerPrefs. Awake restores the flags,
 * which default to on, and starts looping the menu or in-game clip according to
 * MainBehavior.Instance.isMenu(). The toggles go through the same setters, and playDied replaces
 * the music with the end clip.
 */
using UnityEngine;

public class AudioManager : SingletonBehaviour<AudioManager> {
	/// <summary>
	/// PlayerPrefs keys; each flag is stored as 1 for on and 0 for off.
	/// </summary>
	private const string SOUND = "_Sound_";
	private const string MUSIC = "_Music_";

	private AudioSource audioSys = null;

	public AudioClip musicClipMenu;
	public AudioClip musicClipInGame;
	public AudioClip endMusicClip;

	public bool musicEnable = true;
	public bool soundEnable = true;

	[Range(0.0f, 1.0f)]
	public float musicVolume = 1f;

	[Range(0.0f, 1.0f)]
	public float endMusicVolume = 1f;

	protected override bool Awake (){
		// Setup runs only when base.Awake returns true; otherwise this returns false as well.
		if (base.Awake()) {
			audioSys = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AudioSource>();
			if (audioSys == null)
			{
				Debug.LogWarning("Not audio source found on the MainCamera");
			}
			
			setSoundEnable(PlayerPrefs.GetInt(SOUND, 1) == 1);
			setMusicEnable(PlayerPrefs.GetInt(MUSIC, 1) == 1);
			
			checkMusic();
			return true;
		}
		return false;
	}

	void Start (){
	
	}

	public bool isSound(){
		return soundEnable;
	}

	public bool isMusic(){
		return musicEnable;
	}

	public void setSoundEnable(bool sou){
		soundEnable = sou;
		PlayerPrefs.SetInt(SOUND, soundEnable ? 1 : 0); 
	}
	
	public void setMusicEnable(bool mu){
		musicEnable = mu;
		PlayerPrefs.SetInt(MUSIC, musicEnable ? 1 : 0);
		if(audioSys){
			if(musicEnable){
				audioSys.loop = true;
				
				// The clip is replaced and rewound to 0 only when the wanted one differs, as on a
				// switch from menu to game.
				if(audioSys.clip != (MainBehavior.Instance.isMenu() ? musicClipMenu : musicClipInGame)){
					audioSys.clip = MainBehavior.Instance.isMenu() ? musicClipMenu : musicClipInGame;
					audioSys.time = 0;
				}
				
				audioSys.volume = musicVolume;
				audioSys.Play();
			} else {
				audioSys.Stop();
			}
		}
	}
	
	public void checkMusic(){
		if(audioSys){
			if(musicEnable){
				audioSys.loop = true;
				
				if(audioSys.clip != (MainBehavior.Instance.isMenu() ? musicClipMenu : musicClipInGame)){
					audioSys.clip = MainBehavior.Instance.isMenu() ? musicClipMenu : musicClipInGame;
					audioSys.time = 0;
				}
				
				audioSys.volume = musicVolume;
				audioSys.Play();
			} else {
				audioSys.Stop();
			}
		}
	}

	public void toggleSound(){
		setSoundEnable(!soundEnable);
	}
	
	public void toggleMusic(){
		setMusicEnable(!musicEnable);
	}

	public void playDied(){
		// Nothing happens with sound off or no end clip; otherwise the music stops and the end
		// clip plays once at this object's position.
		if(soundEnable && endMusicClip != null){
			if(audioSys){
				audioSys.Stop();
			}
			AudioSource.PlayClipAtPoint(endMusicClip, transform.position, endMusicVolume);
		}
	}
}
