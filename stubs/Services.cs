// Stand-ins for the web portal's statistics service (KongregateAPI) and the social sign-in services
// (FacebookSNS, GoogleGPGS, TwitterSNS): nothing is sent anywhere; each call prints one line with its values.
using UnityEngine;

public class KongregateAPI : MonoBehaviour
{
	public void Submit(string statisticName, int value) => Engine.Print("kongregate: submit " + statisticName + " " + value);
}

public enum FacebookFriendFilter { APP_USERS }

public class FacebookSNS
{
	internal static FacebookSNS instance;
	public static FacebookSNS Instance() => instance ??= new FacebookSNS();

	/// <summary>Signs in, and tags the scene's "GotUsers" and "GotScores" objects "yes" as the plug-in's answers would.</summary>
	public void DetectSSOLoginStatus()
	{
		Engine.Print("facebook: sign in");
		foreach (var name in new[] { "GotUsers", "GotScores" })
			if (GameObject.Find(name) is GameObject found && found) found.tag = "yes";
	}
	public void ShowFriendPicker(bool multiSelect, int maxRecipients, FacebookFriendFilter filter) => Engine.Print("facebook: friend picker " + multiSelect + " " + maxRecipients + " " + filter);
	public void PostScore(int score) => Engine.Print("facebook: post score " + score);
	public void LikePage(string pageId) => Engine.Print("facebook: like page " + pageId);
}

public class GoogleGPGS
{
	internal static GoogleGPGS instance;
	public static GoogleGPGS Instance() => instance ??= new GoogleGPGS();
	bool loggedIn;

	public bool IsUserLoggedIn() { Engine.Print("google: signed in " + loggedIn); return loggedIn; }
	public void Login() { loggedIn = true; Engine.Print("google: sign in"); }
	public void SubmitScore(string leaderboardId, int score) => Engine.Print("google: submit score " + leaderboardId + " " + score);
	public void ShowLeaderboard(string leaderboardId) => Engine.Print("google: show leaderboard " + leaderboardId);
}

public class TwitterSNS
{
	internal static TwitterSNS instance;
	public static TwitterSNS Instance() => instance ??= new TwitterSNS();
	public void FollowUser(string userName) => Engine.Print("twitter: follow " + userName);
}
