/*
 * Serializable set of named sound effects that plays nothing while AudioManager reports sound off.
 * One-shot clips play at a position; loop clips play on the one AudioSource given to init, which
 * must be called before playLoop or stopLoop.
 */
using UnityEngine;

[System.Serializable]
public class SoundPlayer {

	private AudioSource audio;

	[System.Serializable]
	public class SingleSound {
		public string idName;
		public AudioClip clip;
		[Range(0.0f, 1.0f)]
		public float volume = 1f;
	}

	[System.Serializable]
	public class MultiSound {
		public string idName;
		public AudioClip[] clip;
		[Range(0.0f, 1.0f)]
		public float volume = 1f;
	}

	public SingleSound[] instantSound;
	public MultiSound[] instantRandomSound;
	public SingleSound[] loopSound;

	public void init(AudioSource source){
		audio = source;
		audio.loop = true;
	}

	public void playOnce(string id, Vector2 pos){
		if(!AudioManager.Instance.isSound()){
			return;
		}
		// Single clips are searched before random sets, and the first entry with a matching id
		// wins.
		foreach(SingleSound sou in instantSound){
			if(sou.idName == id && sou.clip != null){
				AudioSource.PlayClipAtPoint(sou.clip, pos, sou.volume);
				return;
			}
		}
		
		foreach(MultiSound sou in instantRandomSound){
			if(sou.idName == id && sou.clip.Length > 0){
				// The upper bound is exclusive, so with three clips num is 0, 1 or 2.
				int num = Random.Range(0, sou.clip.Length);
				AudioSource.PlayClipAtPoint(sou.clip[num], pos, sou.volume);
				return;
			}
		}
		Debug.LogWarning("Sound " + id + " not found");
	}
	
	public void playLoop(string id){
		if(!AudioManager.Instance.isSound()){
			return;
		}
		foreach(SingleSound sou in loopSound){
			if(sou.idName == id && sou.clip != null ){
				if(audio.clip != sou.clip || !audio.isPlaying){
					audio.clip = sou.clip;
					audio.volume = sou.volume;
					if(!audio.isPlaying){
						audio.Play();
					}
					return;
				}
			}
		}
	}

	public void stopLoop(){
		if(audio.isPlaying){
			// Clearing the clip makes the next playLoop see a difference and start again.
			audio.clip = null;
			audio.Stop();
		}
	}
}
