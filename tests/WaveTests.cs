// Jobs 7 and 8: waves, their growth and power-up locks; zombies walking to the turret and hurting it.
using System.Linq;
using UnityEngine;
using Xunit;

public class WaveTests : GameTest
{
	/// <summary>
	/// Looked up on every use so it follows the current scene.
	/// </summary>
	SpawnManager Spawner => Manager.GetComponent<SpawnManager>();

	/// <summary>Despawns zombies as they come until the next wave starts.</summary>
	string ClearWave()
	{
		// Loops until the wave number changes or 600 steps of 0.05 seconds have passed, despawning
		// every zombie each step. It returns the log without failing if the wave never changes.
		int wave = Spawner.returnWaveNumber();
		string said = "";
		for (int i = 0; i < 600 && Spawner.returnWaveNumber() == wave; i++)
		{
			foreach (var z in Zombies) z.DespawnThis();
			said += Run("wait 0.05");
		}
		return said;
	}

	[Fact]
	public void ZombiesSpawnAroundTheTurretAndTheNextWaveStartsWhenNoneIsLeft()
	{
		StartGame();
		var zombie = Zombies.Single();
		// The turret sits at the origin, and the zombie spawns 12 to 14 units from it.
		Assert.InRange(Vector3.Distance(zombie.transform.position, Vector3.zero), 12, 14);
		// The wave does not advance while a zombie is still alive.
		Run("wait 4");
		Assert.Single(Zombies);
		Assert.Equal(1, Spawner.returnWaveNumber());
		zombie.DespawnThis();
		string said = Run("wait 0.05");
		Assert.Contains("audio: play NewWave", said);
		Assert.Equal("Wave 2", Text("WaveText"));
		Run("wait 4.5");
		Assert.Equal(2, Zombies.Length);
	}

	[Fact]
	public void RateAndCountGrowToTheirLimitsAndLocksChangeEveryFiveWaves()
	{
		StartGame();
		var misc = Manager.GetComponent<MiscManager>();
		var rates = new float[4];
		for (int i = 0; i < 4; i++) { ClearWave(); rates[i] = (float)Field(Spawner, "initZombiesPerSecond"); }
		// After each of four cleared waves the spawn rate rises from 0.75 and stops at 1.
		Assert.Equal(new[] { 0.75f, 1, 1, 1 }, rates);
		Assert.Equal(2, Spawner.initZombiesTotalCount);
		Assert.Equal(5, Spawner.returnWaveNumber());
		Assert.Equal(4, Field(misc, "powerUpLockModifier"));
		foreach (int wave in new[] { 10, 15, 20, 25 })
		{
			// Sets the wave one below the target, so clearing that wave moves the game onto the
			// target.
			SetField(Spawner, "waveNumber", wave - 1);
			ClearWave();
			// (25 - wave) / 5 gives 3, 2, 1 and 0 for waves 10, 15, 20 and 25.
			Assert.Equal((25 - wave) / 5, Field(misc, "powerUpLockModifier"));
		}
		ClearWave();
		Assert.Equal(0, Field(misc, "powerUpLockModifier"));
	}

	[Fact]
	public void NoSpawningAtTheEnemyCap()
	{
		StartGame();
		// A cap of one enemy holds the count at a single zombie for ten seconds, even though five
		// are due.
		Spawner.maxEnemyCount = 1;
		SetField(Spawner, "initZombiesTotalCount", 5);
		Run("wait 10");
		Assert.Single(Zombies);
	}

	[Fact]
	public void ZombiesIdleThenWalkToTheTurretAndSlamIt()
	{
		StartGame();
		var zombie = Zombies.Single();
		var start = zombie.transform.position;
		Run("wait 0.8");
		// The zombie idles in place for the first 0.8 seconds.
		Assert.Equal(start, zombie.transform.position);
		Run("wait 2");
		Assert.True(zombie.transform.position.magnitude < start.magnitude - 0.5f);
		var turret = Get<Turret>("Turret");
		string said = "";
		while (!said.Contains("audio: play zombie_basic_attack")) said += Run("wait 0.1");
		// When the attack sound plays, life is already 40 and the sprite is tinted. Life holds for
		// 0.5 seconds, then drops by 10 within the next 0.6 seconds.
		Assert.Equal(40, turret.life);
		Assert.Equal(0.65f, turret.GetComponent<SpriteRenderer>().color.g, 3);
		Run("wait 0.5");
		Assert.Equal(40, turret.life);
		said += Run("wait 0.6");
		Assert.Equal(30, turret.life);
		Assert.Contains("audio: play zombie_basic_groan3", said + Run("wait 3"));
	}
}
