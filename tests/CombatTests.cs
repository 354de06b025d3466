// Jobs 9 to 13: aiming and shooting, kills, power-up drops, power-ups and fire.
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class CombatTests : GameTest
{
	/// <summary>
	/// Only NextDouble is pinned, so Random.value and the float Range return this number on every
	/// call, while the int Range goes through Next, which stays random.
	/// </summary>
	class Fixed : System.Random
	{
		readonly double value;
		public Fixed(double value) { this.value = value; }
		public override double NextDouble() => value;
	}

	/// <summary>
	/// A line counts only when it equals the wanted text once trimmed, so lines that merely contain
	/// it are not counted.
	/// </summary>
	static int Count(string said, string line) => said.Split('\n').Count(l => l.Trim() == line);
	static int Score => Manager.GetComponent<ScoreManager>().GetScore();
	/// <summary>
	/// Pooled spawns are clones, so callers look them up by the prefab name with "(Clone)" added.
	/// </summary>
	static GameObject[] Active(string name) => Engine.Live().Where(o => o.name == name).ToArray();

	/// <summary>Touches over the position and holds, up to 1 s, until the line is printed.</summary>
	string HoldUntil(Vector3 position, string line)
	{
		string said = Run("touch " + Screen(position));
		// At most 20 waits of 0.05 s, and it stops as soon as the line shows up in the output.
		for (int i = 0; i < 20 && !said.Contains(line); i++) said += Run("wait 0.05");
		return said;
	}

	[Fact]
	public void TouchAimsAndFiresAtItsCooldownDragReAimsReleaseStops()
	{
		StartGame();
		var turret = Get<Turret>("Turret");
		string said = Run("touch 440 400", "wait 1");
		Assert.Equal(-90, turret.transform.rotation.angle, 3);
		// A range rather than an exact count leaves room for timing at the start and end of the
		// one-second hold.
		Assert.InRange(Count(said, "audio: play bullet_basic_shot"), 7, 10);
		Assert.NotEmpty(Active("muzzleFlash(Clone)"));
		Assert.True(Active("bullet(Clone)").All(b => b.transform.position.x > 1 && System.Math.Abs(b.transform.position.y) < 0.01f));
		Run("drag 240 700");
		Assert.Equal(0, turret.transform.rotation.angle, 3);
		// The extra 0.2 s lets shots already due go off, so the next second must print no shot
		// sound at all.
		Run("release", "wait 0.2");
		Assert.DoesNotContain("bullet_basic_shot", Run("wait 1"));
	}

	[Fact]
	public void ATouchAimedAtAZombieKillsIt()
	{
		StartGame();
		var zombie = VisibleZombie();
		string said = Run("touch " + Screen(zombie.transform.position), "wait 1", "release");
		Assert.Contains("audio: play zombie_basic_hit", said);
		Assert.False((bool)Field(zombie, "alive"));
		Assert.True(Score >= 10);
		Assert.NotEmpty(Active("bloodDecal(Clone)"));
	}

	[Fact]
	public void ADeadZombieFadesToBlackAndLeavesADecal()
	{
		StartGame();
		var zombie = VisibleZombie();
		// Two hits of 10 are needed: the zombie survives the first and dies on the second.
		zombie.applyDamage(10);
		Assert.True((bool)Field(zombie, "alive"));
		zombie.applyDamage(10);
		Assert.False((bool)Field(zombie, "alive"));
		// By 1.2 s the corpse has faded to a red of 0, and 2 s later it is inactive with its decal
		// left behind.
		Run("wait 1.2");
		Assert.True(zombie.GetComponent<SpriteRenderer>().color.r <= 0);
		Run("wait 2");
		Assert.False(zombie.gameObject.activeSelf);
		Assert.NotEmpty(Active("deadDecal(Clone)"));
		Assert.Equal(10, Score);
	}

	[Fact]
	public void ShootingTheBodyExplodesItForHalfScore()
	{
		StartGame();
		var zombie = VisibleZombie();
		zombie.applyDamage(20);
		var said = HoldUntil(zombie.transform.position, "criticalDeath");
		Assert.True(Score >= 15);
		said += Run("wait 0.5");
		Assert.False(zombie.gameObject.activeSelf);
		said += Run("wait 1.5", "release");
		Assert.InRange(Count(said, "audio: play zombie_basic_criticalDeath"), 1, 6);
		Assert.NotEmpty(Active("explodedDecal(Clone)"));
		Assert.NotEmpty(Active("gibsDecal(Clone)"));
	}

	[Fact]
	public void ABulletOffScreenDoesNotHurt()
	{
		StartGame();
		var zombie = Zombies.Single();
		// The same 20 damage that kills a visible zombie leaves this off-screen one alive and
		// scores nothing.
		zombie.applyDamage(20);
		Assert.True((bool)Field(zombie, "alive"));
		Assert.Equal(0, Score);
	}

	[Fact]
	public void CountersForceDropsAndOtherwiseARandomRollDecides()
	{
		StartGame();
		var misc = Manager.GetComponent<MiscManager>();
		var at = Get<Turret>("Turret").transform;
		// With 0.99 every roll fails, so ten attempts with zeroed counters drop nothing.
		Random.rng = new Fixed(0.99);
		for (int i = 0; i < 10; i++) misc.RandomPowerUpDrop(at);
		Assert.Empty(GameObject.FindGameObjectsWithTag("upgrade"));
		misc.SetPowerUpLockModifier(4);
		// Counters are zeroed so only the lock modifier of 4 decides; at 0.5 the first two
		// attempts drop nothing and the third drops fire bullets.
		SetField(misc, "powerUpAttemptCount", new int[5]);
		Random.rng = new Fixed(0.5);
		misc.RandomPowerUpDrop(at);
		misc.RandomPowerUpDrop(at);
		Assert.Empty(GameObject.FindGameObjectsWithTag("upgrade"));
		misc.RandomPowerUpDrop(at);
		Assert.Single(Active("upgradeFireBullets(Clone)"));
		misc.SetPowerUpLockModifier(0);
		// The counters {0, 4, 5, 0, 0} force the flamethrower; afterwards its counter goes back to
		// 0 and each other gains 1, giving {1, 0, 6, 1, 1}, and the next attempt then drops the
		// fire ring.
		SetField(misc, "powerUpAttemptCount", new[] { 0, 4, 5, 0, 0 });
		misc.RandomPowerUpDrop(at);
		Assert.Single(Active("upgradeFlameThrower(Clone)"));
		Assert.Equal(new[] { 1, 0, 6, 1, 1 }, (int[])Field(misc, "powerUpAttemptCount"));
		misc.RandomPowerUpDrop(at);
		Assert.Single(Active("upgradeFireRing(Clone)"));
		// At 0.95 with fresh counters the roll itself picks armageddon; with a lock modifier of 3
		// the next attempt drops a second flamethrower.
		Random.rng = new Fixed(0.95);
		SetField(misc, "powerUpAttemptCount", new int[5]);
		misc.RandomPowerUpDrop(at);
		Assert.Single(Active("upgradeArmageddon(Clone)"));
		misc.SetPowerUpLockModifier(3);
		misc.RandomPowerUpDrop(at);
		Assert.Equal(2, Active("upgradeFlameThrower(Clone)").Length);
	}

	/// <summary>Drops the power-up above the turret and shoots it.</summary>
	string Shoot(int type)
	{
		var misc = Manager.GetComponent<MiscManager>();
		// The power-up appears at (0, 4, 0), above the turret, and the touch is held 0.4 s with
		// 0.3 s left after release before the caller checks.
		PoolManager.Pools["Upgrades"].Spawn(misc.powerUpType[type], new Vector3(0, 4, 0), Quaternion.identity);
		return Run("touch 240 600", "wait 0.4", "release", "wait 0.3");
	}

	[Fact]
	public void ShotPowerUpsApplyTheirEffectAndScore()
	{
		StartGame();
		var turret = Get<Turret>("Turret");
		// No new enemies and no zombie left, so the score grows only from power-ups: index 3 gives
		// 300, 2 gives 200, 4 gives 500, 0 gives 100 and 1 gives 400.
		Manager.GetComponent<SpawnManager>().maxEnemyCount = 0;
		Zombies.Single().DespawnThis();
		// The turret is hit for 30 first so the health power-up can bring its life back to 50.
		turret.applyDamage(30);
		Shoot(3);
		Assert.Equal(300, Score);
		Assert.Equal(50, turret.life);
		Assert.Equal(0.784f, turret.GetComponent<SpriteRenderer>().color.g, 3);
		Shoot(2);
		Assert.Equal(500, Score);
		Assert.Contains(Engine.objects, o => o.name == "fireRing(Clone)");
		Shoot(4);
		Assert.Equal(1000, Score);
		Assert.Contains(Engine.objects, o => o.name == "armageddon(Clone)");
		Shoot(0);
		Assert.Equal(1100, Score);
		Assert.Equal(1, Field(turret, "fireMode"));
		// Fire bullets last 10 s, after which the fire mode returns to 0.
		Run("wait 10");
		Assert.Equal(0, Field(turret, "fireMode"));
		Shoot(1);
		Assert.Equal(1500, Score);
		Assert.Equal(-1, Field(turret, "fireMode"));
		// Fire bullets taken while the flamethrower runs still add 100, but the flamethrower mode
		// stays until its own time runs out.
		turret.SetFireMode(1, 10);
		Assert.Equal(1600, Score);
		Assert.Equal(-1, Field(turret, "fireMode"));
		Assert.Contains("audio: play fireRing", Run("wait 10"));
		Assert.Equal(0, Field(turret, "fireMode"));
	}

	[Fact]
	public void AnUnshotPowerUpVanishes()
	{
		StartGame();
		var upgrade = PoolManager.Pools["Upgrades"].Spawn(Manager.GetComponent<MiscManager>().powerUpType[0], new Vector3(3, 3, 0), Quaternion.identity);
		// The unshot power-up is still active at 7.9 s and gone by 8.1 s.
		Run("wait 7.9");
		Assert.True(upgrade.gameObject.activeSelf);
		Run("wait 0.2");
		Assert.False(upgrade.gameObject.activeSelf);
	}

	[Fact]
	public void FireBulletsSetZombiesBurning()
	{
		StartGame();
		Get<Turret>("Turret").SetFireMode(1, 10);
		var zombie = VisibleZombie();
		string said = HoldUntil(zombie.transform.position, "audio: event zombie_basic_deadBurn");
		Run("release");
		Assert.Contains("audio: event zombie_basic_deadBurn", said);
		Assert.True(zombie.GetComponent<Fade>().ReturnFireState());
		Assert.False((bool)Field(zombie, "alive"));
		Assert.True(Score >= 101);
		Assert.NotEmpty(Active("burnEffect(Clone)"));
	}

	[Fact]
	public void TheFlamethrowerSetsAlightWhatItReachesAndFireSpreads()
	{
		StartGame();
		var turret = Get<Turret>("Turret");
		turret.SetFireMode(-1, 30);
		var zombie = VisibleZombie();
		while (zombie.transform.position.magnitude > 4.5f) Engine.Frame();
		var other = PoolManager.Pools["Enemies"].Spawn(zombie.transform, zombie.transform.position * 1.2f, Quaternion.identity).GetComponent<Enemy>();
		// The border's trigger handler is called by hand on the new enemy, since an off-screen
		// enemy takes no damage.
		other.GetComponent<Fade>().OnTriggerEnter2D(GameObject.Find("VisibilityBorder").GetComponent<Collider2D>());
		string said = Run("touch " + Screen(zombie.transform.position), "wait 0.1", "release");
		Assert.Contains("audio: play turret_basic_flamethrowerShoot", said);
		Assert.True(zombie.GetComponent<Fade>().ReturnFireState());
		Assert.False((bool)Field(zombie, "alive"));
		Assert.True((bool)Field(other, "alive"));
		// The nearer zombie dies at once; the farther one is reached only by spreading fire within
		// 0.6 s.
		said = Run("wait 0.6");
		Assert.False((bool)Field(other, "alive"));
		Assert.True(other.GetComponent<Fade>().ReturnFireState());
		Assert.Contains("audio: fade out zombie_basic_deadBurn", said + Run("wait 1"));
	}

	[Fact]
	public void TheFireRingAndArmageddonSetAlightWhatTheyReach()
	{
		StartGame();
		var turret = Get<Turret>("Turret");
		var zombie = VisibleZombie();
		while (zombie.transform.position.magnitude > 7.5f) Engine.Frame();
		turret.SetFireMode(-3, 0);
		Run("wait 0.05");
		Assert.True(zombie.GetComponent<Fade>().ReturnFireState());
		var other = PoolManager.Pools["Enemies"].Spawn(zombie.transform, new Vector3(0, -9, 0), Quaternion.identity).GetComponent<Enemy>();
		other.GetComponent<Fade>().OnTriggerEnter2D(GameObject.Find("VisibilityBorder").GetComponent<Collider2D>());
		turret.SetFireMode(-4, 0);
		Run("wait 0.05");
		Assert.False((bool)Field(other, "alive"));
		Assert.True(other.GetComponent<Fade>().ReturnFireState());
	}
}
