using UnityEngine;
using Twitter;

/// <summary>
/// Registers the game with a Twitter account through a PIN and posts tweets with it. The access
/// token is kept in PlayerPrefs, so a registration survives restarts.
/// </summary>
public class TwitterController : MonoBehaviour {
	public string consumerKey = "", consumerSecret = "";
	private const string idKey = "TwitterUserID", nameKey = "TwitterUserScreenName",
		tokenKey = "TwitterUserToken", secretKey = "TwitterUserTokenSecret";
	private RequestTokenResponse requestToken;
	private AccessTokenResponse accessToken;
	private bool pinVerified;

	void Awake() {
		accessToken = new AccessTokenResponse {
			UserId = PlayerPrefs.GetString(idKey, ""),
			ScreenName = PlayerPrefs.GetString(nameKey, ""),
			Token = PlayerPrefs.GetString(tokenKey, ""),
			TokenSecret = PlayerPrefs.GetString(secretKey, "")
		};
	}

	/// <summary>True once a PIN was accepted in this session (reset by a new RequestToken).</summary>
	public bool IsPinVerified() {
		return pinVerified;
	}

	/// <summary>True once an access token is kept, also one saved by an earlier run.</summary>
	public bool IsTwitterAvailable() {
		return accessToken != null && !string.IsNullOrEmpty(accessToken.Token) && !string.IsNullOrEmpty(accessToken.TokenSecret);
	}

	/// <summary>
	/// Asks for a request token and opens its authorisation page, where the player gets the PIN.
	/// </summary>
	public void RequestToken() {
		pinVerified = false;
		API.GetRequestToken(consumerKey, consumerSecret, new RequestTokenCallback(OnRequestToken).Invoke);
	}

	void OnRequestToken(bool success, RequestTokenResponse response) {
		if (success) {
			requestToken = response;
			Application.OpenURL(API.GetAuthorizationURL(response.Token));
		} else {
			Debug.LogWarning("Twitter: request token refused");
		}
	}

	/// <summary>Trades the request token and the PIN for an access token and keeps it.</summary>
	public void AccessToken(string pin) {
		if (requestToken == null) {
			Debug.LogWarning("Twitter: no request token; register first");
			return;
		}
		API.GetAccessToken(consumerKey, consumerSecret, requestToken.Token, pin, new AccessTokenCallback(OnAccessToken).Invoke);
	}

	void OnAccessToken(bool success, AccessTokenResponse response) {
		if (!success) {
			Debug.LogWarning("Twitter: PIN refused");
			return;
		}
		requestToken = null;
		accessToken = response;
		pinVerified = true;
		PlayerPrefs.SetString(idKey, response.UserId);
		PlayerPrefs.SetString(nameKey, response.ScreenName);
		PlayerPrefs.SetString(tokenKey, response.Token);
		PlayerPrefs.SetString(secretKey, response.TokenSecret);
		Debug.Log("Twitter: registered as " + response.ScreenName);
	}

	/// <summary>Posts the text with the kept access token.</summary>
	public void PostTweet(string text) {
		API.PostTweet(text, consumerKey, consumerSecret, accessToken, new PostTweetCallback(OnPostTweet).Invoke);
	}

	void OnPostTweet(bool success) {
		if (success)
			Debug.Log("Twitter: tweet posted");
		else
			Debug.LogWarning("Twitter: tweet refused");
	}
}
