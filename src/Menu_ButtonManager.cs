/*
 * Runs the main menu's buttons. At Start it reads the saved music and sound flags from
 * PlayerPrefs; the toggle methods flip those flags, save them, relabel the buttons and fire
 * MasterAudio mute or unmute events. Invite and leaderboard taps only mark a request as pending,
 * and start a login-status check while the "GotUsers" or "GotScores" scene objects are tagged
 * "no". Update checks those tags every frame and runs each pending Facebook action once the needed
 * objects are tagged "yes".
 */
using UnityEngine;
using TouchScript.Gestures;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;



[System.Serializable]
public class Menu_ButtonManager : MonoBehaviour {

	// The audio Music and Sound Buttons
	public Button button_Music;
	public Button button_Sound;
	/// <summary>
	/// Set by OnInviteTap and cleared by Update when the friend picker opens, so the request waits
	/// across frames until "GotUsers" is tagged "yes".
	/// </summary>
	private bool clicked_InviteButton = false;
	private bool clicked_LeaderBoardButton = false;

	// Use this for initialization
	virtual public void Start () {

		// Set the Music  Button
		if (PlayerPrefs.GetInt("isMusic", 1) == 0) {
			(button_Music. GetComponentInChildren (typeof(TextMeshProUGUI)) as TextMeshProUGUI). text = "Music OFF";
			MasterAudio.FireCustomEvent("muteMusic", transform.position);
		}

		// Set the Sound  Button
		if (PlayerPrefs.GetInt("isSound", 1) == 0) {
			(button_Sound. GetComponentInChildren (typeof(TextMeshProUGUI)) as TextMeshProUGUI). text = "Sound OFF";
			MasterAudio.FireCustomEvent("muteSound", transform.position);
		}

	}
	

	virtual public void Update () {
		// The flag is cleared before the call, so one tap opens the picker once.
		if (this.clicked_InviteButton && GameObject.Find ("GotUsers").CompareTag ("yes")){
			this.clicked_InviteButton = false;
			FacebookSNS.Instance().ShowFriendPicker(true, 0, FacebookFriendFilter.APP_USERS);
		}

		// The score post needs both marker objects tagged "yes"; the high score defaults to 0 if
		// none was saved.
		if (this.clicked_LeaderBoardButton && GameObject.Find ("GotUsers").CompareTag ("yes") && GameObject.Find ("GotScores").CompareTag ("yes")) {
			this.clicked_LeaderBoardButton = false;
			FacebookSNS.Instance().PostScore(PlayerPrefs.GetInt("HighScore", 0 ));
		}
		
	}

	virtual public void LoadLevel(int level){
		Application.LoadLevel(level);
	}
	
	// Invite Button
	virtual public void OnInviteTap () {
		this.clicked_InviteButton = true;
		// The login-status check runs only while users are not yet available; otherwise Update
		// finishes the request on the next frame.
		if (GameObject.Find ("GotUsers").CompareTag ("no")){
			FacebookSNS.Instance().DetectSSOLoginStatus();
		}
	}

	// LeaderBoard Button
	virtual public void OnLeaderBoardTap () {
		this.clicked_LeaderBoardButton = true;
		// If either marker object is still "no", the login-status check runs and the post waits in
		// Update.
		if (GameObject.Find ("GotUsers").CompareTag ("no") || GameObject.Find ("GotScores").CompareTag ("no")){
			FacebookSNS.Instance().DetectSSOLoginStatus();
		}
	}

	// GlobalLeaderBoard Button Android / GooglePlay
	virtual public void OnGlobalLeaderBoardTap () {
		// A logged-out tap only logs in, so a second tap is needed to submit and show the board.
		if (GoogleGPGS.Instance().IsUserLoggedIn()){
			GoogleGPGS.Instance().SubmitScore("YOUR_LEADERBOARD_ID", PlayerPrefs.GetInt("HighScore", 0));
			GoogleGPGS.Instance().ShowLeaderboard("YOUR_LEADERBOARD_ID");
		}else {
			GoogleGPGS.Instance().Login();
		}
	}


	// Like Facebook Page
	virtual public void likePage () {
		FacebookSNS.Instance().LikePage("YOUR_FACEBOOK_PAGE_ID");
	}

	// Twitter Follow Page
	virtual public void twitterFollow(){
		TwitterSNS.Instance().FollowUser("sample_studio");
	}


	// Music Toggle Button
	virtual public void ToggleMusic(){
		// A missing or nonzero value counts as on, so the first toggle turns music off; saving
		// right away lets Start restore the choice on the next launch.
		if (PlayerPrefs.GetInt("isMusic", 1) != 0) {
			PlayerPrefs.SetInt("isMusic", 0);
			PlayerPrefs.Save();
			(button_Music. GetComponentInChildren (typeof(TextMeshProUGUI)) as TextMeshProUGUI). text = "Music OFF";
			// Fires a MasterAudio custom event 
			MasterAudio.FireCustomEvent("muteMusic", transform.position);
		} else {
			PlayerPrefs.SetInt("isMusic", 1);
			PlayerPrefs.Save();
			(button_Music. GetComponentInChildren (typeof(TextMeshProUGUI)) as TextMeshProUGUI). text = "Music ON";
			// Fires a MasterAudio custom event
			MasterAudio.FireCustomEvent("unMuteMusic", transform.position);
		}
	}

	// Sound Toggle Button
	virtual public void ToggleSound(){
		// Works like ToggleMusic, using the "isSound" key and the sound button.
		if (PlayerPrefs.GetInt("isSound", 1) != 0) {
			PlayerPrefs.SetInt("isSound", 0);
			PlayerPrefs.Save();
			(button_Sound. GetComponentInChildren (typeof(TextMeshProUGUI)) as TextMeshProUGUI). text = "Sound OFF";
			// Fires a MasterAudio custom event 
			MasterAudio.FireCustomEvent("muteSound", transform.position);
		} else {
			PlayerPrefs.SetInt("isSound", 1);
			PlayerPrefs.Save();
			(button_Sound. GetComponentInChildren (typeof(TextMeshProUGUI)) as TextMeshProUGUI). text = "Sound ON";
			// Fires a MasterAudio custom event
			MasterAudio.FireCustomEvent("unMuteSound", transform.position);
		}
	}

	// Button state - Down
	virtual public void PressDown(TextMeshProUGUI theText){
		// The pressed text turns opaque red, and PressUp sets it back to opaque white.
		theText.color = new Color32(255,0,0,255);
	}

	// Button state - Up
	virtual public void PressUp(TextMeshProUGUI theText){
		theText.color = new Color32(255,255,255,255);
	}
}
