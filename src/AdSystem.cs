/*
 * Shows interstitial or rewarded ads through Unity Ads on a per-game schedule. showInterstitial
 * decides whether an ad is due, showAds picks the placement and starts playback, and
 * HandleShowResult receives the outcome and fires the optional rewarded and show-result
 * EventLinkers. The waitingReward flag carries the reward request from showAds to the callback.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdSystem : SingletonBehaviour<AdSystem> {
	
	public bool unityService=true;

	public string iOS_id="YOUR_IOS_ID";
	public string android_id=string.Empty;

	public bool adEnable=true;
	public bool testMode;

	public string adZone=string.Empty;
	public string adRewardedZone=string.Empty;

	//nombre de partie entre chaque pub (def = 3)
	[Range(0, 10)]
	[Header("PeriodShowAd")]
	public int periodShowAd=3;		//le compteur "countNoAd" ce sera chaque fois
	
	//chance d'apparition d'une pub en dehors de la période (def = 50)
	[Range(0,100)]
	public float randomAdApparition=50.0f;
	
	//private attribute for the system
	private int countNoAd;
	private EventLinker eventRewarded;
	private EventLinker eventShowResult;
	private bool waitingReward;

	protected override bool Awake()
	{
		if(base.Awake()){
			return true;
		}
		return false;
	}

	// Use this for initialization
	void Start () {
		if(adEnable)
		{
			initAD();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//fonction d'initialisation
	void initAD()
	{
		countNoAd=0;
		if(!unityService)
		{
			Advertisement.Initialize(android_id,testMode);
		}

	}

	public bool showInterstitial(bool force = false, bool reward = false)
	{
		if(adEnable)
		{
			if(force)
			{
				return showAds(reward);
			}
			else if(countNoAd>=periodShowAd || Random.Range(0.0f,100.0f)<randomAdApparition)
			{
				// Reached when countNoAd has hit periodShowAd or the roll beats
				// randomAdApparition. With periodShowAd 3 and no lucky roll, calls one to three
				// raise the counter to 3 and the fourth call shows an ad. If the show does not
				// start, the counter is left unchanged.
				if(showAds(reward))
				{
					countNoAd=0;
				}
			}
			else
			{
				
				countNoAd+=1;
			}
		}
		return false;
	}

	bool showAds( bool reward)
	{
		string zone = (reward)?adRewardedZone:adZone;
		// An empty zone becomes null, so Unity Ads uses its default placement.
		string zone2 =  (string.IsNullOrEmpty(zone))?null:zone;
		if(Advertisement.IsReady(zone2))
		{
			ShowOptions options = new ShowOptions();
			options.resultCallback=HandleShowResult;
			// Set before Show so the callback knows whether this playback earns a reward; it is
			// cleared after every result.
			waitingReward = reward;
			Advertisement.Show(zone2,options);
			return true;
		}
		else
		{
			return false;
		}
	}

	void HandleShowResult (ShowResult result){
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			if(waitingReward && eventRewarded!=null)
			{
				eventRewarded.triggerEvent();
			}
			break;
		case ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown.");
			break;
		}
		waitingReward=false;
		if(eventShowResult!=null)
		{
			eventShowResult.triggerEvent();
		}
	}

	#region Functions to Add/Clear EventLinker

	public void setEventShowResult(EventLinker ev)
	{
		eventShowResult=ev;
	}
	
	public void clearEventShowResult()
	{
		eventShowResult=null;
	}

	public void setEventRewarded(EventLinker ev)
	{
		eventRewarded=ev;
	}
	
	public void clearEventRewarded()
	{
		eventRewarded=null;
	}
	#endregion
}
