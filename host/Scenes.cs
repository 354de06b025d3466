// The scenes, built in code with the plainest objects and values that make every job reachable in a short
// run (Unity would load them from scene files). Art is a blank sprite.
using System;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Register must run before Engine.Start, because loading a scene calls the builder stored
	/// under its number in Engine.scenes: 0 splash, 1 menu, 2 game.
	/// </summary>
	public static class Scenes
	{
		// Layers: 0 zombies, 8 bullets, 9 turret, 10 power-ups, 11 and 12 the 3D fire colliders, 13 the border, 14 the pause button.
		public const int bulletLayer = 8, turretLayer = 9, upgradeLayer = 10, borderLayer = 13, pauseLayer = 14;

		public static void Register()
		{
			Engine.scenes[0] = Splash;
			Engine.scenes[1] = Menu;
			Engine.scenes[2] = Game;
			// Bullets ignore other bullets, the turret, the border and the pause button, so of the
			// listed layers they still meet zombies on 0 and power-ups on 10.
			foreach (int layer in new[] { bulletLayer, turretLayer, borderLayer, pauseLayer }) Physics2D.IgnoreLayerCollision(bulletLayer, layer);
			// Power-ups ignore zombies, the turret, each other, the border and the pause button,
			// so of these layers only bullets can touch them.
			foreach (int layer in new[] { 0, turretLayer, upgradeLayer, borderLayer, pauseLayer }) Physics2D.IgnoreLayerCollision(upgradeLayer, layer);
			Physics2D.IgnoreLayerCollision(0, pauseLayer);
		}

		static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
		{
			var go = new GameObject(name);
			// The parent is set before localPosition, so x and y are relative to the parent, or
			// world coordinates when there is none.
			go.transform.parent = parent;
			go.transform.localPosition = new Vector3(x, y, 0);
			return go;
		}

		static T Add<T>(GameObject go, Action<T> set = null) where T : Component
		{
			var c = go.AddComponent<T>();
			set?.Invoke(c);
			return c;
		}

		static TextMeshProUGUI Text(string name, string text, Transform parent = null, bool active = true)
		{
			var t = Add<TextMeshProUGUI>(Obj(name, parent), c => c.text = text);
			t.gameObject.SetActive(active);
			return t;
		}

		static Button Button(string name, string text, Transform parent = null)
		{
			// The button object is named name plus "Button" and holds a child text named name plus
			// "Text", so Button("Play", "PLAY") gives PlayButton, the name the host's click
			// command takes.
			var button = Add<Button>(Obj(name + "Button", parent));
			Text(name + "Text", text, button.transform);
			return button;
		}

		/// <summary>
		/// Each scene makes its own camera, tagged MainCamera so that Camera.main finds it and
		/// ScreenToWorldPoint can map touches.
		/// </summary>
		static void Camera() => Add<Camera>(Obj("Main Camera")).gameObject.tag = "MainCamera";

		static AnimationClip Clip(string name, float length, params AnimationEvent[] events) => new AnimationClip(name, length, events);

		static Animation Animate(GameObject go, bool playAutomatically, params AnimationClip[] clips) =>
			Add<Animation>(go, a => { a.clips = clips; a.playAutomatically = playAutomatically; });

		static ParticleSystem Particles(string name, float duration, float reach = 0, float cone = 0, bool loop = false, Transform parent = null)
		{
			var go = Obj(name, parent);
			// A system with reach sends OnParticleCollision to its own scripts for nearby
			// colliders, so it also gets a Flame script; systems without reach only play and end.
			if (reach > 0) Add<Flame>(go);
			return Add<ParticleSystem>(go, p => { p.duration = duration; p.reach = reach; p.coneAngle = cone; p.loop = loop; });
		}

		static void Splash()
		{
			Camera();
			// The splash is given a wait of 2 and level 1, the menu, to load.
			Add<SPLASHSCREEN>(Obj("Splash"), s => { s.waitTime = 2; s.levelToLoad = 1; });
			Add<SpriteRenderer>(Obj("Logo"));
			var kongregate = Obj("Kongregate");
			Add<KongregateAPI>(kongregate);
			Add<DontDestroyLoad>(kongregate);
		}

		static void Menu()
		{
			Camera();
			var menu = Obj("Menu");
			Add<Menu_Init>(menu, m =>
			{
				m.highScoreText = Text("HighScoreText", "HIGH SCORE: 0");
				m.scoreText = Text("ScoreText", "score: 0");
				m.waveText = Text("WaveText", "wave: 0");
			});
			Add<Menu_ButtonManager>(menu, m =>
			{
				m.button_Music = Button("Music", "Music ON");
				m.button_Sound = Button("Sound", "Sound ON");
			});
			foreach (var (name, text) in new[] { ("Play", "PLAY"), ("Invite", "Invite"), ("LeaderBoard", "Leaderboard"),
				("GlobalLeaderBoard", "Global Leaderboard"), ("Like", "Like"), ("Twitter", "Follow") })
				Button(name, text);
			Obj("GotUsers").tag = "no";
			Obj("GotScores").tag = "no";
		}

		static GameObject Zombie(ParticleSystem burnEffect)
		{
			// Each decal prefab carries a child sphere collider on layer 11, so flame particles
			// within reach hit dead bodies as well as living zombies.
			Transform Decal(string name)
			{
				var decal = Obj(name);
				decal.tag = "enemy_dead_decal";
				Add<SpriteRenderer>(decal);
				Add<Fade>(decal, f => { f.isDecal = true; f.burnEffectPE = burnEffect; f.fadeCoolDownTime = 0.1f; f.fadeAmount = 0.02f; f.greenBlueFade = 0.05f; f.redFade = 0.025f; });
				Add<SphereCollider>(Obj(name + "Flame", decal.transform), c => c.radius = 0.6f).gameObject.layer = 11;
				return decal.transform;
			}
			var zombie = Obj("zombie");
			zombie.tag = "enemy";
			Add<SpriteRenderer>(zombie);
			Add<Rigidbody2D>(zombie, r => r.drag = 10);
			Add<CircleCollider2D>(zombie);
			// The slam sends hurtTurretToAttack with 10 at 0.3 s and death calls OnFireCheck at
			// 0.5 s. The explode event at 0.4 s sits on the clip's end, and Animation.Tick still
			// fires it once the clip has ended.
			Animate(zombie, false, Clip("zombie_basic_idle", 1), Clip("zombie_basic_lurch", 1),
				Clip("zombie_basic_slam", 0.5f, new AnimationEvent(0.3f, "hurtTurretToAttack", 10)),
				Clip("zombie_basic_death", 1, new AnimationEvent(0.5f, "OnFireCheck")), Clip("zombie_basic_explode", 0.4f, new AnimationEvent(0.4f, "DespawnThis")));
			var flame = Obj("zombieFlame", zombie.transform);
			flame.layer = 11;
			Add<SphereCollider>(flame, c => c.radius = 0.6f);
			Add<flameTriggerCollision>(flame);
			Add<Fade>(zombie, f => { f.burnEffectPE = burnEffect; f.fadeCoolDownTime = 0.05f; f.fireCoolDownTime = 0.02f; f.fadeAmount = 0.02f; f.greenBlueFade = 0.1f; f.redFade = 0.05f; });
			Add<Enemy>(zombie, e =>
			{
				e.life = 20; e.moveSpeed = 4; e.idleDrag = 10; e.moveDrag = 5; e.deathDrag = 20;
				e.deadDecal = Decal("deadDecal");
				e.deadDecalExplode = Decal("explodedDecal");
				e.ArrayBloodDecals = new[] { Decal("bloodDecal") };
				e.ArrayExplodeDecals = new[] { Decal("gibsDecal") };
			});
			return zombie;
		}

		static Transform Bullet(string name, Transform hitEffect, bool fire)
		{
			var bullet = Obj(name);
			bullet.tag = "bullet";
			bullet.layer = bulletLayer;
			Add<SpriteRenderer>(bullet);
			Add<Rigidbody2D>(bullet);
			Add<CircleCollider2D>(bullet, c => c.radius = 0.1f);
			// A bullet is either basic or fire, never both, and its shot-effect point is a child
			// 0.1 units ahead along its local y.
			Add<Bullet>(bullet, b => { b.bulletShot = hitEffect; b.shotEffectSpawn = Obj("ShotEffectSpawn", bullet.transform, 0, 0.1f).transform; b.isBasic = !fire; b.isFire = fire; b.despawnTime = 1; });
			return bullet.transform;
		}

		static Transform Upgrade(string name, int fireMode, float time)
		{
			var upgrade = Obj(name);
			upgrade.tag = "upgrade";
			upgrade.layer = upgradeLayer;
			Add<SpriteRenderer>(upgrade);
			Add<CircleCollider2D>(upgrade, c => c.radius = 0.4f);
			Add<Upgrade>(upgrade, u => { u.newFireModeVal = fireMode; u.upgradeCountDownTime = time; u.despawnCountdown = 8; });
			return upgrade.transform;
		}

		static void Game()
		{
			// Engine.Start clears every pool, so the game scene creates all five pools on each
			// load before anything can spawn into them.
			foreach (var pool in new[] { "Bullets", "Enemies", "Zombie_Basic_Decals", "Particles", "Upgrades" }) PoolManager.Pools.Create(pool);
			GameObject zombie = null, explosion = null, green = null, turretDecal = null;
			ParticleSystem burn = null, hitFlash = null, health = null, fireRing = null, armageddon = null, muzzle = null;
			Transform[] bullets = null, upgrades = null;
			// Prefab runs the lambda at once, so the locals above are filled by the time the code
			// below reads them. None of these objects gets messages until a pool clones it.
			Engine.Prefab(() =>
			{
				burn = Particles("burnEffect", 1, loop: true);
				Add<OnSpawnDelayFadeOut>(burn.gameObject, o => { o.audioGroupName = "zombie_basic_deadBurn"; o.transformToFade = burn.transform; });
				Add<AnimationEventFunctions>(burn.gameObject);
				Animate(burn.gameObject, true, Clip("burn", 0.1f, new AnimationEvent(0, "PlayMasterAudioCustomEvent", "zombie_basic_deadBurn")));
				hitFlash = Particles("hitFlash", 0.2f);
				health = Particles("healthEffect", 1);
				fireRing = Particles("fireRing", 0.5f, reach: 8);
				armageddon = Particles("armageddon", 1, reach: 30);
				muzzle = Particles("muzzleFlash", 0.1f);
				zombie = Zombie(burn);
				var hit = Obj("bulletHit");
				Add<SpriteRenderer>(hit);
				Add<AnimationEventFunctions>(hit);
				Animate(hit, true, Clip("hit", 0.2f, new AnimationEvent(0.2f, "Despawn", "Bullets")));
				bullets = new[] { Bullet("bullet", hit.transform, false), Bullet("fireBullet", hit.transform, true) };
				// The five power-ups are in the same order as the five entries of
				// powerUpMaxAttemptCount and powerUpDropPercentageDecimal below. Fire bullets and
				// flamethrower get a countdown of 10, the rest 0.
				upgrades = new[] { Upgrade("upgradeFireBullets", 1, 10), Upgrade("upgradeFlameThrower", -1, 10), Upgrade("upgradeFireRing", -3, 0),
					Upgrade("upgradeHealth", -2, 0), Upgrade("upgradeArmageddon", -4, 0) };
				turretDecal = Obj("turretDecal");
				Add<SpriteRenderer>(turretDecal);
				Add<DestroyTimer>(turretDecal, d => d.destroyTime = 30);
				explosion = Obj("turretExplosion");
				Add<SpriteRenderer>(explosion);
				Add<AnimationEventFunctions>(explosion, a => a.ArrayObjects = new[] { turretDecal });
				// At 0.5 s the explosion sends SpawnObject with 0, and ArrayObjects holds only
				// turretDecal; at 1 s, the clip's end, it sends Destroy.
				Animate(explosion, true, Clip("explode", 1, new AnimationEvent(0, "PlayMasterAudioCustomEvent", "turretExplosion"),
					new AnimationEvent(0.5f, "SpawnObject", 0), new AnimationEvent(1, "Destroy")));
				green = Obj("greenObject");
				Add<SpriteRenderer>(green, s => s.color = new Color(0, 1, 0));
				return zombie;
			});

			Camera();
			var manager = Obj("GameManager");
			manager.tag = "GameManager";
			Add<TurretManager>(manager);
			Add<EnemyManager>(manager);
			Add<ScoreManager>(manager, s => { s.scoreGUI = Text("ScoreText", "score: 0"); s.highScoreMessage = Text("HighScoreMessage", ""); });
			var wave = Text("WaveText", "");
			// The wave text fades only when something plays waveFade, because playAutomatically is
			// false.
			Animate(wave.gameObject, false, Clip("waveFade", 2));
			Add<SpawnManager>(manager, s =>
			{
				s.ArrayEnemies = new[] { zombie.transform };
				// Both spawn distances, 12 and 14, exceed the radius 10 of the border trigger made
				// at the end of this method.
				s.maxEnemyCount = 20; s.minSpawnDistance = 12; s.maxSpawnDistance = 14; s.waveGUI = wave;
				// Each of the two settings has a start, a step and a limit: 0.5 plus 0.25 up to 1,
				// and 1 plus 1 up to 2.
				s.initZombiesPerSecond = 0.5f; s.addZombiesPerSecond = 0.25f; s.limitZombiesPerSecond = 1;
				s.initZombiesTotalCount = 1; s.addTotalCount = 1; s.limitZombiesTotalCount = 2;
			});
			Add<GameOverManager>(manager, g => g.greenObject = green);
			Add<ButtonManager>(manager, b =>
			{
				b.button_Menu = Button("Menu", "Menu");
				b.button_Image = Add<Button>(Obj("MenuImage"));
				Add<RawImage>(b.button_Image.gameObject);
				b.pausedGUI = Text("PausedText", "PAUSED");
				b.gameOverButtons = Obj("GameOverButtons");
				Button("Retry", "Retry", b.gameOverButtons.transform);
				Button("FacebookShare", "Share", b.gameOverButtons.transform);
				Button("TwitterShare", "Tweet", b.gameOverButtons.transform);
				b.loadImg = Add<RawImage>(Obj("LoadImage"));
				// All five start hidden. Because this runs while the scene is still being built,
				// Engine.Deactivate returns at once and no OnDisable is sent.
				foreach (var hidden in new Component[] { b.button_Menu, b.button_Image, b.pausedGUI, b.gameOverButtons.transform, b.loadImg })
					hidden.gameObject.SetActive(false);
			});
			Add<UIManager>(manager, u => u.animatorUI = Add<Animator>(Obj("UI")));

			var turret = Obj("Turret");
			turret.tag = "turret";
			turret.layer = turretLayer;
			Add<SpriteRenderer>(turret, s => s.color = new Color(1, 0.784313726f, 0.784313726f));
			Add<CircleCollider2D>(turret, c => c.radius = 1);
			// The flamethrower is a turret child 1 unit ahead. With reach 4 and cone 40, it
			// reaches colliders within 4 units and within 20 degrees either side of its up
			// direction.
			var flameThrower = Particles("flameThrower", 1, reach: 4, cone: 40, loop: true, parent: turret.transform);
			flameThrower.transform.localPosition = new Vector3(0, 1, 0);
			Add<Turret>(turret, t =>
			{
				t.life = 50; t.deathExplosion = explosion; t.deathDecal = turretDecal;
				t.hitDamageFlashPE = hitFlash; t.healthEffectPE = health; t.fireRingPE = fireRing; t.armageddonPE = armageddon;
				t.bulletTypes = bullets; t.shotFlameSmokeLightPE = muzzle; t.shotForce = 1000; t.flameThrowerPE = flameThrower;
				// Bullets and the muzzle flash both start 1.2 units along the turret's local y,
				// outside the turret's collider of radius 1.
				t.bulletSpawn = Obj("BulletSpawn", turret.transform, 0, 1.2f).transform;
				t.muzzleSpawn = Obj("MuzzleSpawn", turret.transform, 0, 1.2f).transform;
			});
			Add<MiscManager>(manager, m =>
			{
				m.turret = turret.GetComponent<Turret>();
				m.powerUpType = upgrades;
				m.powerUpMaxAttemptCount = new[] { 3, 5, 6, 8, 10 };
				m.powerUpDropPercentageDecimal = new[] { 0.3f, 0.25f, 0.2f, 0.15f, 0.1f };
			});

			var fps = Obj("FPS");
			Add<GUIText>(fps);
			Add<FPS_SCRIPT>(fps);
			// The camera is at the origin, with a 480x800 screen and 40 pixels a unit. World (5,
			// 9) is screen pixel (440, 760), since (440 − 240)/40 = 5 and (760 − 400)/40 = 9, so
			// "touch 440 760" lands on this button.
			var pause = Obj("PauseButton", null, 5, 9);
			pause.layer = pauseLayer;
			Add<SpriteRenderer>(pause);
			Add<CircleCollider2D>(pause, c => c.radius = 0.75f);
			var border = Obj("VisibilityBorder");
			border.tag = "VisibilityBorder";
			border.layer = borderLayer;
			// The visibility border is a trigger of radius 10 on layer 13, which bullets and
			// power-ups ignore.
			Add<CircleCollider2D>(border, c => { c.radius = 10; c.isTrigger = true; });
		}
	}
}
