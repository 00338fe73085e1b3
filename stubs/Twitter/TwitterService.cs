// Stand-in for the Twitter web service, which can't be reached here (a sign-in service); no
// network. It gives out random hex tokens, keeps them in memory and calls back at once: a non-empty
// PIN is accepted for a request token it gave out, a post from an access token it gave out; all
// else is refused. Callbacks are plain Actions: the game project declares the Twitter delegates
// (src/Twitter/TwitterUtilities.cs) and passes them as their Invoke.
using System;
using System.Collections.Generic;

namespace Twitter
{
	public class RequestTokenResponse
	{
		public string Token, TokenSecret;
	}

	public class AccessTokenResponse
	{
		public string Token, TokenSecret, UserId, ScreenName;
	}

	public static class API
	{
		static readonly HashSet<string> requestTokens = new HashSet<string>(), accessTokens = new HashSet<string>();

		static string NewToken() { return Guid.NewGuid().ToString("N"); }

		public static void GetRequestToken(string consumerKey, string consumerSecret, Action<bool, RequestTokenResponse> callback)
		{
			var r = new RequestTokenResponse { Token = NewToken(), TokenSecret = NewToken() };
			requestTokens.Add(r.Token);
			callback(true, r);
		}

		public static string GetAuthorizationURL(string requestToken)
		{
			return "https://api.twitter.com/oauth/authorize?oauth_token=" + requestToken;
		}

		public static void GetAccessToken(string consumerKey, string consumerSecret, string requestToken, string pin, Action<bool, AccessTokenResponse> callback)
		{
			if (string.IsNullOrEmpty(pin) || requestToken == null || !requestTokens.Remove(requestToken))
			{
				callback(false, null);
				return;
			}
			var r = new AccessTokenResponse { Token = NewToken(), TokenSecret = NewToken(), UserId = "1", ScreenName = "player" };
			accessTokens.Add(r.Token);
			callback(true, r);
		}

		public static void PostTweet(string text, string consumerKey, string consumerSecret, AccessTokenResponse accessToken, Action<bool> callback)
		{
			callback(!string.IsNullOrEmpty(text) && accessToken != null && accessToken.Token != null && accessTokens.Contains(accessToken.Token));
		}
	}
}
