/*
 * Opens browser share pages on Twitter and Facebook, building each query string from inspector
 * fields plus the given text, with the text and most values URL-escaped.
 */
using UnityEngine;

public class SocialNetwork : SingletonBehaviour<SocialNetwork> {

	//Facebook
	private const string FACEBOOK_URL = "http://www.facebook.com/dialog/feed";

	[Header("Facebook")]
	public string FacebookAppId = "YOUR_FACEBOOK_APP_ID";
	public string link="www.studio.example";
	public string gameName="My Game";
	public string caption="Example Studio";
	public string picture ="http://www.studio.example/images/The%20alchemist%20test.jpg";
	private string redirect="http://www.facebook.com/";
	
	private string TWITTER_ADDRESS = "http://twitter.com/intent/tweet";


	protected override bool Awake()
	{
		if(base.Awake()){
			return true;
		}
		return false;
	}
	
	public void ShareToTwitter (string textToShare)
	{
		// Text over 140 characters only logs an error; the page still opens with the full text.
		if(textToShare.Length>140)
		{
			Debug.LogError("Twitter share message is too long");
		}
		// The language parameter comes from the LanguageManager entry share.language, so that
		// singleton must exist when sharing.
		Application.OpenURL(TWITTER_ADDRESS + "?text=" + WWW.EscapeURL(textToShare) + "&lang=" + WWW.EscapeURL (LanguageManager.Instance.GetText("share.language")));
	}
	
	public void ShareToFacebook(string textToShare)
	{
		// The app id is added as is; link, name, caption, picture and redirect come from the
		// fields above.
		Application.OpenURL(FACEBOOK_URL +
		                    "?app_id=" + FacebookAppId +
		                    "&link=" + WWW.EscapeURL(link) +
		                    "&name=" + WWW.EscapeURL(gameName) +
		                    "&caption=" + WWW.EscapeURL(caption) +
		                    "&description=" + WWW.EscapeURL(textToShare) +
		                    "&picture=" + WWW.EscapeURL(picture) +
		                    "&redirect_uri=" + WWW.EscapeURL(redirect));
	}
	
}
