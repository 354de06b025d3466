// Jobs 1 to 6: the splash, the menu's scores, sound settings, press feedback, social buttons and Play.
using System.IO;
using Host;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void SplashWaitsThenLoadsTheMenu()
	{
		// Starts with an empty settings file, so nothing is saved.
		Start();
		// The splash lasts between 1.9 and 2.1 seconds before level 1 loads.
		Run("wait 1.9");
		Assert.Equal(0, Engine.loadedLevel);
		Run("wait 0.2");
		Assert.Equal(1, Engine.loadedLevel);
		// With no saved high score, the menu shows 0.
		Assert.Contains("HighScoreText: HIGH SCORE: 0", Run("show"));
	}

	[Fact]
	public void EscapeQuitsFromSplashAndMenu()
	{
		Start();
		Run("key Escape");
		Assert.True(Engine.quit);
		// Starts the host again, and this time it waits until the menu is loaded before pressing
		// Escape.
		Start();
		Run("wait 2.1", "key Escape");
		Assert.True(Engine.quit);
		Assert.Equal(1, Engine.loadedLevel);
	}

	[Fact]
	public void MenuShowsTheSavedScores()
	{
		Start("HighScore=120", "Score=40", "Wave=3");
		string shown = Run("wait 2.1", "show");
		Assert.Contains("HighScoreText: HIGH SCORE: 120", shown);
		Assert.Contains("ScoreText: score: 40", shown);
		Assert.Contains("WaveText: wave: 3", shown);
	}

	[Fact]
	public void MusicAndSoundTogglesFlipSettingTextAndAudio()
	{
		Start();
		Run("wait 2.1");
		Assert.Contains("audio: event muteMusic", Run("click Menu ToggleMusic"));
		Assert.Contains("audio: event muteSound", Run("click Menu ToggleSound"));
		Assert.Equal("Music OFF", Text("MusicText"));
		// The flags are saved as 0 or 1.
		Assert.Contains("isSound=0", File.ReadAllText(prefs));
		// Restarts without rewriting the file, so the saved mute settings load and apply at
		// startup.
		Commands.Start();
		string again = Run("wait 2.1");
		Assert.Contains("audio: event muteMusic", again);
		Assert.Contains("audio: event muteSound", again);
		Assert.Equal("Sound OFF", Text("SoundText"));
		Assert.Contains("audio: event unMuteMusic", Run("click Menu ToggleMusic"));
		Assert.Equal("Music ON", Text("MusicText"));
		Assert.Contains("isMusic=1", File.ReadAllText(prefs));
	}

	[Fact]
	public void PressDownTurnsTextRedAndPressUpWhite()
	{
		Start();
		Run("wait 2.1", "click Menu PressDown PlayText");
		Assert.Equal(new Color(1, 0, 0, 1), Get<TMPro.TextMeshProUGUI>("PlayText").color);
		Run("click Menu PressUp PlayText");
		Assert.Equal(Color.white, Get<TMPro.TextMeshProUGUI>("PlayText").color);
		// Pausing in the game scene brings up its menu text, which the next press then turns red.
		Run("click Menu LoadLevel 2", "wait 0.1", "click GameManager SetPause 1");
		Run("click GameManager PressDown MenuText");
		Assert.Equal(new Color(1, 0, 0, 1), Get<TMPro.TextMeshProUGUI>("MenuText").color);
	}

	[Fact]
	public void SocialButtonsSignInFirst()
	{
		Start("HighScore=120");
		Run("wait 2.1");
		// The invite button signs in first and then opens the friend picker. The whole output is
		// compared, with carriage returns removed so any line ending matches.
		Assert.Equal("facebook: sign in\nfacebook: friend picker True 0 APP_USERS\n", Run("click Menu OnInviteTap", "wait 0.1").Replace("\r", ""));
		Assert.Contains("facebook: post score 120", Run("click Menu OnLeaderBoardTap", "wait 0.1"));
		// The first tap only signs in. The second tap submits the score and shows the leaderboard.
		Assert.Contains("google: sign in", Run("click Menu OnGlobalLeaderBoardTap"));
		string next = Run("click Menu OnGlobalLeaderBoardTap");
		Assert.Contains("google: submit score YOUR_LEADERBOARD_ID 120", next);
		Assert.Contains("google: show leaderboard YOUR_LEADERBOARD_ID", next);
		Assert.Contains("facebook: like page", Run("click Menu likePage"));
		Assert.Contains("twitter: follow sample_studio", Run("click Menu twitterFollow"));
	}

	[Fact]
	public void PlayStartsTheGameAtWaveOne()
	{
		Start();
		string shown = Run("wait 2.1", "click Menu LoadLevel 2", "wait 0.1", "show");
		Assert.Equal(2, Engine.loadedLevel);
		Assert.Contains("WaveText: Wave 1", shown);
		// Entering the game also plays the new-wave sound.
		Assert.Contains("audio: play NewWave", shown);
	}
}
