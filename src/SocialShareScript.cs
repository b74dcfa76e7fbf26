/*
 * Static helpers that open a share page by building a query string for the Facebook feed dialog or
 * the Twitter tweet intent and passing it to Application.OpenURL. Each caller-supplied value is
 * escaped with UnityWebRequest.EscapeURL, and the parts are joined with '&'. The app id constant
 * is added without escaping, and nothing comes back from the opened page.
 */
using UnityEngine;

public class SocialShareScript : MonoBehaviour {

	private const string facebookAppId = "YOUR_FACEBOOK_APP_ID"; //Default Animal Dash ID
	private const string facebookAddress = "http://www.facebook.com/dialog/feed"; //Facebook Link
	private const string twitterAddress = "http://twitter.com/intent/tweet"; //Twitter Link
	
	
	/// <summary>
	/// The parameters go into the query in a fixed order, and redirectUri is sent as redirect_uri.
	/// </summary>
	public static void ShareOnFacebook(string link, string pictureLink, string name, string caption, string description, string redirectUri)  {
		Application.OpenURL(facebookAddress + "?"
			+ "app_id=" + facebookAppId + "&"
			+ "link=" + UnityEngine.Networking.UnityWebRequest.EscapeURL(link) + "&" 
			+ "picture=" + UnityEngine.Networking.UnityWebRequest.EscapeURL(pictureLink) + "&"
			+ "name=" + UnityEngine.Networking.UnityWebRequest.EscapeURL(name) + "&"
			+ "caption=" +  UnityEngine.Networking.UnityWebRequest.EscapeURL(caption) + "&"
			+ "description=" + UnityEngine.Networking.UnityWebRequest.EscapeURL(description) + "&"
			+ "redirect_uri=" + UnityEngine.Networking.UnityWebRequest.EscapeURL(redirectUri));
	}
	
	/// <summary>
	/// lang defaults to "en" and is escaped like the other values.
	/// </summary>
	public static void ShareOnTwitter(string text, string url, string related, string dataRelated, string lang = "en") {
		Application.OpenURL(twitterAddress + "?"
			+ "text=" + UnityEngine.Networking.UnityWebRequest.EscapeURL(text) + "&"
			+ "url=" + UnityEngine.Networking.UnityWebRequest.EscapeURL(url) + "&"
			+ "related=" + UnityEngine.Networking.UnityWebRequest.EscapeURL(related) + "&"
			+ "data-related=" + UnityEngine.Networking.UnityWebRequest.EscapeURL(dataRelated) + "&"
			+ "lang=" + UnityEngine.Networking.UnityWebRequest.EscapeURL(lang)
			);
	}
			
}
