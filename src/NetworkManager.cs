/*
 * Talks to a Parse backend for news items and best-score tables, and keeps a per-device unique ID
 * in PlayerPrefs to recognise the player's own entries. Each query runs asynchronously; its
 * callback only stores the result and sets a flag, and Update then raises the matching EventLinker
 * on a later frame. News and Score are plain records for fetched rows. The read position in the
 * news list is also kept in PlayerPrefs, so it survives restarts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;

public class News {
	public string m_title;
	public string m_contents;
	public int m_code;
	
	public News(string title, string contents, int code){
		m_title = title;
		m_contents = contents;
		m_code = code;
	}
}

public class Score {
	public string m_name;
	public int m_score;
	/// <summary>
	/// True when the row's stored playerUniqueID equals this device's UID.
	/// </summary>
	public bool m_itsYou;
	public int m_slot;
	
	public Score(string name, int score, bool you = false, int slot = 0){
		m_score = score;
		m_name = name;
		m_itsYou = you;
		m_slot = slot;
	}
}

public class NetworkManager : SingletonBehaviour<NetworkManager> {
	private const string UID = "_UID_";
	private const string LAST_NEW_ID = "_LAST_NEW_ID_";

	private News lastUpdatedNews;
	private LinkedList<Score> scoreList;
	private readonly object scoreLock = new object();
	private int scoreRequest;
	private Score playerScore;
	private int lastNewsID;

	private string myUID = string.Empty;

	public EventLinker scoreEvent;
	public EventLinker newsEvent;
	public EventLinker playerScoreEvent;

	/// <summary>
	/// Set by query callbacks and cleared by Update right after it raises the event, so each reply
	/// fires its event once.
	/// </summary>
	private bool isEventNews;
	private bool isEventScore;
	private bool isEventPlayerScore;

	protected override bool Awake (){
		if(base.Awake()){
			scoreList = new LinkedList<Score>();
			playerScore = null;

			// Reads or creates the UID now, before any query callback needs it.
			getUID();
			lastNewsID = PlayerPrefs.GetInt(LAST_NEW_ID, 0);
			return true;
		}	
		return false;
	}

	void Update(){
		if(isEventNews){
			newsEvent.triggerEvent();
			isEventNews = false;
		}

		if(isEventScore){
			scoreEvent.triggerEvent();
			isEventScore = false;
		}

		if(isEventPlayerScore){
			playerScoreEvent.triggerEvent(playerScore);
			isEventPlayerScore = false;
		}
	}

	public int getLastNewsId(){
		return lastNewsID;
	}

	/// <summary>
	/// Moves to the next news item; with lastNewsID at 3, this makes it 4, so the next
	/// updateLastNews fetches the fifth item in creation order.
	/// </summary>
	public void skipLastNews(){
		lastNewsID++;
		PlayerPrefs.SetInt(LAST_NEW_ID, lastNewsID);
	}

	public void updateLastNews(int langue = 0){
		updateNews(getLastNewsId(), langue);
	}

	public void updateNews(int id, int langue = 0){
		// Cleared first, so getNews returns null until a reply arrives; a failed query or no match
		// raises no event.
		lastUpdatedNews = null;

		// id is a position, not a key: rows in the chosen language are sorted by createdAt, id of
		// them are skipped and one is taken, so id 0 is the oldest item.
		var query = ParseObject.GetQuery("News").WhereEqualTo("language", langue).OrderBy("createdAt").Skip(id).Limit(1);
		query.FirstAsync().ContinueWith(t => {
			if(t != null && !t.IsFaulted && !t.IsCanceled){
				var obj = t.Result;
				if(obj != null){
					lastUpdatedNews = new News(obj.Get<string>("title"), obj.Get<string>("contents"), obj.Get<int>("actionCode"));
					isEventNews = true;
				}
			}
		});
	}

	public News getNews(){	
		return lastUpdatedNews;
	}

	public void updateTopScore(int limit, int slot = 0){
		// The list is emptied at once, so until the reply arrives getTopScore returns an empty
		// list. Each reply fills a list of its own, and only the last request's reply replaces it.
		int request;
		lock(scoreLock){
			scoreList = new LinkedList<Score>();
			request = ++scoreRequest;
		}
		var query = ParseObject.GetQuery("BestScore").WhereEqualTo("slot", slot).OrderByDescending("score").ThenBy("playerName").Limit(limit);
		query.FindAsync().ContinueWith(t => {
			// Entries are added in order of descending score, then by name for ties. A failed
			// query leaves the list empty.
			LinkedList<Score> list = new LinkedList<Score>();
			if(!t.IsFaulted && !t.IsCanceled){
				IEnumerable<ParseObject> results = t.Result;
				foreach(ParseObject result in results){
					list.AddLast(new Score(result.Get<string>("playerName"), result.Get<int>("score"), result.Get<string>("playerUniqueID") == getUID(), result.Get<int>("slot")));
				}
			}
			lock(scoreLock){
				if(request == scoreRequest){
					scoreList = list;
					isEventScore = true;
				}
			}
		});
	}

	public void updatePlayerScore(int slot = 0){
		// Cleared first; if the query fails or finds no row, it stays null and no event is raised.
		playerScore = null;

		var query = ParseObject.GetQuery("BestScore").WhereEqualTo("slot", slot).WhereEqualTo("playerUniqueID", getUID()).Limit(1);
		query.FirstAsync().ContinueWith(t => {
			if(t != null && !t.IsFaulted && !t.IsCanceled){
				var obj = t.Result;
				if(obj != null){
					playerScore = new Score(obj.Get<string>("playerName"), obj.Get<int>("score"), obj.Get<string>("playerUniqueID") == getUID(), obj.Get<int>("slot"));
					isEventPlayerScore = true;
				}
			}
		});
	} 

	public LinkedList<Score> getTopScore(){
		return scoreList;
	}

	/// <summary>
	/// Keeps one row per UID and slot. If the lookup fails or is cancelled, a new row is created;
	/// otherwise the row is saved only when the name changed or the score is higher, so a lower
	/// score never replaces the stored one.
	/// </summary>
	public void setTopScore(string pseudo, int score, string securCode = "", int slot = 0){
		var queryScore = ParseObject.GetQuery("BestScore").WhereEqualTo("slot", slot).WhereEqualTo("playerUniqueID", getUID());
		queryScore.FirstAsync().ContinueWith(t => {
			if(t == null || t.IsFaulted || t.IsCanceled){
				ParseObject scrObj = new ParseObject("BestScore");
				scrObj["score"] = score;
				scrObj["slot"] = slot;
				scrObj["playerName"] = pseudo;
				scrObj["playerUniqueID"] = getUID();
				scrObj["securityCode"] = securCode;
				scrObj.SaveAsync();
			} else {
				var scrObj = t.Result;
				bool needSave = false;
				if(pseudo != scrObj.Get<string>("playerName")){
					needSave = true;
					scrObj["playerName"] = pseudo;
				}
				if(score > scrObj.Get<int>("score")){
					needSave = true;
					scrObj["score"] = score;
					// The security code is updated only together with a new, higher score.
					scrObj["securityCode"] = securCode;
				}
				if(needSave){
					scrObj.SaveAsync();
				}
			}
		});
	}

	public string getUID(){
		// Reads the UID from PlayerPrefs on first use; if none is stored, it generates a GUID
		// string and saves it, so the ID stays the same across sessions.
		if(myUID == string.Empty){
			myUID = PlayerPrefs.GetString(UID, string.Empty);
			if(myUID == string.Empty){
				myUID = GetUniqueIdentifier();
				PlayerPrefs.SetString(UID, myUID);
			}
		}
		return myUID;
	}
	
	public static string GetUniqueIdentifier() {
		return System.Guid.NewGuid().ToString();
	}

	public void setScoreEvent(EventLinker ev){
		scoreEvent = ev;
	}

	public void setNewsEvent(EventLinker ev){
		newsEvent = ev;
	}

	public void setPlayerScoreEvent(EventLinker ev){
		playerScoreEvent = ev;
	}
}
