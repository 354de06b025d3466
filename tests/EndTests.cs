// Jobs 15, 16, 17 and 20: pause, game over and the good ending, back to the menu, and the effects.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EndTests : GameTest
{
	/// <summary>
	/// Looks up the MiscManager through the GameManager tag on every read, so the value follows
	/// whichever game scene is loaded.
	/// </summary>
	static bool Paused => Manager.GetComponent<MiscManager>().GetPause();
	/// <summary>
	/// Counts an object as shown only when GameObject.Find returns it, and that call finds active
	/// objects only.
	/// </summary>
	static bool Shown(string name) => GameObject.Find(name) != null;

	[Fact]
	public void ThePauseButtonPausesAndResumes()
	{
		StartGame();
		var zombie = Zombies.Single();
		// The touch at 440,760 followed by a release presses the pause button, and the short wait
		// lets a frame handle the press.
		Assert.Contains("audio: pause everything", Run("touch 440 760", "release", "wait 0.1"));
		Assert.True(Paused);
		// With timeScale at 0 the zombie stays frozen, so its position three seconds later must be
		// exactly equal.
		Assert.Equal(0, Time.timeScale);
		Assert.True(Shown("MenuText") && Shown("PausedText"));
		var at = zombie.transform.position;
		Run("wait 3");
		Assert.Equal(at, zombie.transform.position);
		// The same touch presses the button again, which unpauses.
		Assert.Contains("audio: unpause everything", Run("touch 440 760", "release", "wait 0.1"));
		Assert.False(Paused || Shown("PausedText"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void GoingToTheBackgroundPausesButNotAfterGameOver()
	{
		StartGame();
		// The pause command puts the app into the background, and during play that pauses the
		// game.
		Run("pause");
		Assert.True(Paused);
		// Unpauses with the button first, so the later background pause starts from an unpaused
		// game.
		Run("touch 440 760", "release");
		// 50 damage is enough to end the game here. After game over, going to the background must
		// leave the game unpaused.
		Get<Turret>("Turret").applyDamage(50);
		Run("wait 0.1", "pause");
		Assert.True(Manager.GetComponent<GameOverManager>().GetIsGameOver());
		Assert.False(Paused);
	}

	[Fact]
	public void ATurretAtNoLifeEndsTheGameAndSavesAHigherScore()
	{
		// The saved high score of 5 is below the 10 points one kill gives, so this run sets a
		// record.
		StartGame("HighScore=5");
		VisibleZombie().applyDamage(20);
		Get<Turret>("Turret").applyDamage(50);
		string said = Run("wait 0.5");
		Assert.False(Shown("Turret"));
		Assert.Contains("kongregate: submit HighScore 10", said);
		Assert.Equal("\n NEW HIGH SCORE: 10\n Wave: 1\n Rank: Full Retard", Text("HighScoreMessage"));
		// Lines starting with "is" are the sound and music flags and are filtered out; the three
		// that remain must come in this order.
		Assert.Equal(new[] { "HighScore=10", "Wave=1", "Score=10" }, File.ReadAllLines(prefs).Where(l => !l.StartsWith("is")));
		// The retry and menu texts appear between 0.5 and 1.1 seconds after the turret dies.
		Assert.False(Shown("RetryText"));
		Run("wait 0.6");
		Assert.True(Shown("RetryText") && Shown("MenuText"));
		// Score added after game over must not reach the score text. Within ten seconds every
		// zombie is gone and the wave stays at 1.
		Manager.GetComponent<ScoreManager>().AddScore(5);
		Run("wait 10");
		Assert.Equal("score: 10", Text("ScoreText"));
		Assert.Empty(Zombies);
		Assert.Equal("Wave 1", Text("WaveText"));
	}

	[Fact]
	public void RanksFollowTheWaveAndOnlyAHigherScoreIsARecord()
	{
		StartGame("HighScore=100");
		var score = Manager.GetComponent<ScoreManager>();
		var spawner = Manager.GetComponent<SpawnManager>();
		score.AddScore(25);
		// Each pair on either side of a boundary, such as 99/100, 149/150 and 499/500, pins the
		// wave at which the rank changes.
		foreach (var (wave, rank) in new[] { (4, "Full Retard"), (5, "Severe Paraplegic"), (37, "Grasshopper"), (99, "Legend"), (100, "God Among Men"), (149, "God Among Men"), (150, "God Among GODS!"), (499, "72 Virgins"), (500, "Agoraphobia") })
		{
			SetField(spawner, "waveNumber", wave);
			score.updateScoreIfHigher();
			Assert.Equal(rank, score.GetRank());
			Assert.EndsWith("\n Rank: " + rank, Text("HighScoreMessage"));
		}
		// 12500 is 25 points times wave 500, the last and highest product in the loop.
		Assert.Contains("HighScore=12500", File.ReadAllText(prefs));
		SetField(spawner, "waveNumber", 500);
		// Checking at wave 500 again gives the same 12500, which is not higher, so the message
		// shows a final score instead of a record.
		score.updateScoreIfHigher();
		Assert.StartsWith("\n FINAL SCORE: 12500", Text("HighScoreMessage"));
	}

	[Fact]
	public void FromWaveOneHundredTheGoodEnding()
	{
		StartGame();
		// Wave 100 is where the good ending starts.
		SetField(Manager.GetComponent<SpawnManager>(), "waveNumber", 100);
		var zombie = VisibleZombie();
		Get<Turret>("Turret").applyDamage(50);
		string said = Run("wait 1.1");
		Assert.Contains("kongregate: submit GoodEnding1 1", said);
		Assert.Contains("audio: playlist clip At Rest", said);
		Assert.True(Shown("greenObject(Clone)"));
		// The zombie found before the turret died stays alive for 59 seconds and dies within the
		// next second.
		Run("wait 59");
		Assert.True((bool)Field(zombie, "alive"));
		Assert.Contains("audio: play zombie_basic_hit", Run("wait 1"));
		Assert.False((bool)Field(zombie, "alive"));
	}

	[Fact]
	public void TheMenuButtonReturnsToTheMenuAndASecondGamePlays()
	{
		StartGame();
		VisibleZombie().applyDamage(20);
		Get<Turret>("Turret").applyDamage(50);
		// Waits past game over, then clicks the menu button, which loads scene 1.
		Run("wait 1.1", "click GameManager LoadLevel 1", "wait 0.05");
		Assert.Equal("HIGH SCORE: 10", Text("HighScoreText"));
		Assert.Equal("wave: 1", Text("WaveText"));
		// A second game starts again at wave 1 with one zombie, the held touch still fires, and
		// time runs at normal speed.
		Run("click Menu LoadLevel 2", "wait 0.05");
		Assert.Equal("Wave 1", Text("WaveText"));
		Assert.Single(Zombies);
		Assert.Contains("bullet_basic_shot", Run("touch 240 600", "wait 0.3", "release"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void EffectsPlaySoundsSpawnDestroyAndDespawn()
	{
		StartGame();
		Get<Turret>("Turret").applyDamage(50);
		// The explosion sound is heard within 0.1 seconds. By 0.6 seconds the decal is shown, by
		// 1.1 seconds the explosion is gone, and the decal is gone about 30 seconds later.
		Assert.Contains("audio: event turretExplosion", Run("wait 0.1"));
		Run("wait 0.5");
		Assert.True(Shown("turretDecal(Clone)"));
		Run("wait 0.5");
		Assert.False(Shown("turretExplosion(Clone)"));
		Run("wait 30");
		Assert.False(Shown("turretDecal(Clone)"));
	}

	[Fact]
	public void BulletHitsDespawnAndBurnSoundsFadeOut()
	{
		StartGame();
		Get<Turret>("Turret").SetFireMode(1, 10);
		var zombie = VisibleZombie();
		// Touches the zombie's own screen point so the shot aims at it.
		Run("touch " + Screen(zombie.transform.position), "wait 0.1", "release");
		while (!Shown("bulletHit(Clone)")) Engine.Frame();
		var hit = GameObject.Find("bulletHit(Clone)");
		Run("wait 0.25");
		Assert.False(hit.activeInHierarchy);
		Run("wait 4.5");
		// The burn sound's fade-out is logged between 4.75 and 5.25 seconds after the hit.
		Assert.Contains("audio: fade out zombie_basic_deadBurn of burnEffect(Clone) over 1 s", Run("wait 0.5"));
	}
}
