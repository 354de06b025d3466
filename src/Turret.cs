/*
 * Controls the player's turret. TouchScript touches aim it and mark the screen as held, while
 * touches on layer 14 pause or unpause the game. Update turns a held touch into timed shots, which
 * FixedUpdate spawns from the "Bullets" pool, or into the flamethrower when fireMode is -1.
 * Pickups reach SetFireMode through Upgrade; timed modes drop back to fireMode 0 when
 * UpgradeCoolDown runs. The turret registers with TurretManager in Awake and removes itself when
 * life reaches zero.
 */
using System;
using TouchScript;
using UnityEngine.EventSystems;
using DarkTonic.MasterAudio;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class Turret : MonoBehaviour
{
    public GameObject GameManager;

    /// <summary>
    /// Set when a touch starts on layer 14; releasing that touch still over layer 14 pauses the
    /// game.
    /// </summary>
    private bool pauseTouchCheck;

    public float initSpawnIdle = 0.1f;

    private bool isSpawnIdle = true;

    public int life;

    public GameObject deathExplosion;

    public GameObject deathDecal;

    public ParticleSystem hitDamageFlashPE;

    /// <summary>
    /// Kept as a float so that life / initLife in applyDamage divides as a fraction, not as an
    /// integer.
    /// </summary>
    private float initLife;

    /// <summary>
    /// True while a timed fire mode runs; when UpgradeCoolDown clears it, Update puts fireMode back
    /// to 0.
    /// </summary>
    private bool upgradeCoolingDown;

    private float angle;

    /// <summary>
    /// Direction from the turret to the last aim point, with z at zero; FixedUpdate uses it for the
    /// bullet force.
    /// </summary>
    private Vector3 lookPos = new Vector3(0, 0, 0);

    private Vector3 worldTouch = new Vector3(0, 0, 0);

    private RaycastHit2D hit;

    private bool isTouchingScreen;

    public ParticleSystem healthEffectPE;

    public ParticleSystem fireRingPE;

    public ParticleSystem armageddonPE;

    //Bullet Variables
    private int fireMode;

    public Transform[] bulletTypes;

    public Transform bulletSpawn;

    public Transform muzzleSpawn;

    public ParticleSystem shotFlameSmokeLightPE;

    public int shotForce;

    public float coolDownTime = 0.1f;

    private ParticleSystem currentShotPE;

    private Transform shot;

    private float initCoolDownTime;

    private bool isCoolingDown;

    /// <summary>
    /// Set in Update and used up in FixedUpdate, so the bullet and its force are created in the
    /// physics step.
    /// </summary>
    private bool canShoot;

    public ParticleSystem flameThrowerPE;

    private bool flameThrowerOn;
    private Transform ch_transform;

    private SpriteRenderer ch_spriteRenderer;

    private TurretManager ch_turretManager;

    private MiscManager ch_miscManager;

    private ScoreManager ch_scoreManager;

    public virtual void Awake()
    {
        ch_transform = (Transform)GetComponent(typeof(Transform));
        ch_spriteRenderer = (SpriteRenderer)GetComponent(typeof(SpriteRenderer));
        GameManager = GameObject.FindWithTag("GameManager");
        ch_turretManager = (TurretManager)GameManager.GetComponent(typeof(TurretManager));
        ch_miscManager = (MiscManager)GameManager.GetComponent(typeof(MiscManager));
        ch_scoreManager = (ScoreManager)GameManager.GetComponent(typeof(ScoreManager));
        // Registers in Awake, so the turret can be found before Start and before any zombie spawns
        // after it.
        ch_turretManager.addTurret(gameObject);
        initLife = life;
        initCoolDownTime = coolDownTime;
    }

    public virtual void Start()
    {
        Invoke("SpawnIdleOff", initSpawnIdle);
    }

    public virtual void SpawnIdleOff()
    {
        isSpawnIdle = false;
    }

    public virtual void Update()
    {
        if (isTouchingScreen && !ch_miscManager.GetPause() && !isSpawnIdle)
        {
            // One shot per coolDownTime: with 0.1 seconds, a held touch fires about ten times a
            // second.
            if (!isCoolingDown && fireMode >= 0)
            {
                isCoolingDown = true;
                canShoot = true;
                Invoke("CoolDown", coolDownTime);
            }
            else
            {
                // The flamethrower runs continuously while the touch is held, and its sound and
                // particles start only once.
                if (fireMode == -1 && !flameThrowerOn)
                {
                    flameThrowerOn = true;
                    MasterAudio.PlaySoundAndForget("turret_basic_flamethrowerShoot");
                    flameThrowerPE.Play();
                }
            }
        }
        else
        {
            // With no touch, or while paused, a running flamethrower is shut off.
            if (flameThrowerOn)
            {
                flameThrowerOn = false;
                MasterAudio.StopAllOfSound("turret_basic_flamethrowerShoot");
                flameThrowerPE.Stop();
            }
        }
        // Runs once after a timed mode expires. Leaving the flamethrower spawns a fire ring, and
        // fireMode 0 then keeps this block from running again.
        if (!upgradeCoolingDown && fireMode != 0)
        {
            if (fireMode == -1)
            {
                PathologicalGames.PoolManager.Pools["Particles"].Spawn(fireRingPE, transform.position, transform.rotation);
                MasterAudio.PlaySoundAndForget("fireRing");
            }
            fireMode = 0;
            if (flameThrowerOn)
            {
                flameThrowerOn = false;
                MasterAudio.StopAllOfSound("turret_basic_flamethrowerShoot");
                flameThrowerPE.Stop();
            }
        }
        if (life <= 0)
        {
            MasterAudio.StopAllOfSound("turret_basic_flamethrowerShoot");
            flameThrowerPE.Stop();
            // The particle object is unparented first, so destroying the turret does not destroy
            // it.
            flameThrowerPE.transform.parent = null;
            ch_turretManager.removeTurret(gameObject);
            Object.Instantiate(deathExplosion, ch_transform.position, ch_transform.rotation);
            Object.Destroy(gameObject);
        }
    }

    public virtual void CoolDown()
    {
        isCoolingDown = false;
    }

    public virtual void UpgradeCoolDown()
    {
        upgradeCoolingDown = false;
    }

    public virtual void FixedUpdate()
    {
        if (canShoot)
        {
            // fireMode is 0 or higher here, because canShoot is only set when fireMode >= 0.
            shot = PathologicalGames.PoolManager.Pools["Bullets"].Spawn(bulletTypes[fireMode], bulletSpawn.position, ch_transform.rotation);
            ((Bullet)shot.GetComponent(typeof(Bullet))).AssignTurretRef(this);
            shot.GetComponent<Rigidbody2D>().AddForce(lookPos.normalized * shotForce);
            MasterAudio.PlaySoundAndForget("bullet_basic_shot");
            canShoot = false;
            // The muzzle flash comes from the same "Bullets" pool as the bullet.
            currentShotPE = PathologicalGames.PoolManager.Pools["Bullets"].Spawn(shotFlameSmokeLightPE, muzzleSpawn.position, muzzleSpawn.rotation);
        }
    }

    public virtual void OnEnable()
    {
        // The handlers are attached on enable and removed on disable, so a disabled or destroyed
        // turret gets no touch events.
        TouchManager.Instance.TouchesBegan += touchesBeganHandler;
        TouchManager.Instance.TouchesMoved += touchesMovedHandler;
        TouchManager.Instance.TouchesEnded += touchesEndedHandler;
    }

    public virtual void OnDisable()
    {
        TouchManager.Instance.TouchesBegan -= touchesBeganHandler;
        TouchManager.Instance.TouchesMoved -= touchesMovedHandler;
        TouchManager.Instance.TouchesEnded -= touchesEndedHandler;
    }

    private void touchesBeganHandler(object sender, TouchEventArgs e)
    {
        foreach (ITouch touch in e.Touches) OnTouchBegan(touch);
    }

    private void touchesMovedHandler(object sender, TouchEventArgs e)
    {
        foreach (ITouch touch in e.Touches) OnTouchMoved(touch);
    }

    private void touchesEndedHandler(object sender, TouchEventArgs e)
    {
        foreach (ITouch touch in e.Touches) OnTouchEnded(touch);
    }

    public virtual void OnTouchBegan(ITouch touch)
    {
        // Touches over UI elements are ignored.
        if (!EventSystem.current.IsPointerOverGameObject())
        {
            worldTouch = Camera.main.ScreenToWorldPoint(touch.Position);
            // A zero direction makes the raycast a point test: it returns the layer-14 collider,
            // if any, under the touch.
            hit = Physics2D.Raycast(new Vector2(worldTouch.x, worldTouch.y), Vector2.zero, float.PositiveInfinity, 1 << 14);
            if (!ch_miscManager.GetPause())
            {
                // Touching outside layer 14 aims and fires; touching on it stops firing and arms
                // the pause-on-release check.
                if (hit.collider == null)
                {
                    pauseTouchCheck = false;
                    isTouchingScreen = true;
                    moveOnInput(touch.Position);
                }
                else
                {
                    pauseTouchCheck = true;
                    isTouchingScreen = false;
                }
            }
            else
            {
                // While paused, only a touch on layer 14 unpauses.
                if (ch_miscManager.GetPause() && hit.collider != null)
                {
                    ch_miscManager.SetPause(false);
                }
            }
        }
    }

    public virtual void OnTouchMoved(ITouch touch)
    {
        worldTouch = Camera.main.ScreenToWorldPoint(touch.Position);
        hit = Physics2D.Raycast(new Vector2(worldTouch.x, worldTouch.y), Vector2.zero, float.PositiveInfinity, 1 << 14);
        if (!ch_miscManager.GetPause())
        {
            // Dragging onto layer 14 stops firing but keeps pauseTouchCheck; dragging off it
            // clears the check and aims again.
            if (hit.collider != null)
            {
                isTouchingScreen = false;
            }
            else
            {
                pauseTouchCheck = false;
                isTouchingScreen = true;
                moveOnInput(touch.Position);
            }
        }
    }

    public virtual void OnTouchEnded(ITouch touch)
    {
        // No new conversion is made here, so the test uses worldTouch from the last began or moved
        // event.
        hit = Physics2D.Raycast(new Vector2(worldTouch.x, worldTouch.y), Vector2.zero, float.PositiveInfinity, 1 << 14);
        if (hit.collider != null && pauseTouchCheck)
        {
            pauseTouchCheck = false;
            isTouchingScreen = false;
            ch_miscManager.SetPause(true);
        }
        else
        {
            // Firing stops only when TouchManager reports no touches left.
            if (TouchManager.Instance.NumberOfTouches == 0)
            {
                isTouchingScreen = false;
            }
        }
    }

    public virtual void SetIsTouchingScreenFalse()
    {
        isTouchingScreen = false;
    }

    public virtual void moveOnInput(Vector2 input)
    {
        lookPos = Camera.main.ScreenToWorldPoint(input);
        // Drops the camera's depth, so the direction lies in the 2D plane.
        lookPos.z = 0;
        lookPos -= ch_transform.position;
        angle = Mathf.Atan2(lookPos.y, lookPos.x) * Mathf.Rad2Deg;
        // Same offset as Enemy.snapRotationToTarget: an aim point straight above the turret gives
        // 90 - 90 = 0.
        angle -= 90;
        ch_transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }

    public virtual void applyDamage(int damage)
    {
        life -= damage;
        PathologicalGames.PoolManager.Pools["Particles"].Spawn(hitDamageFlashPE, transform.position, transform.rotation);
        // Lowers green and blue as health falls, so the sprite turns redder: life 50 of 100 gives
        // 0.5 - 0.15 = 0.35.
        float newColorVal = life / initLife - 0.15f;
        var color = ch_spriteRenderer.color;
        color.g = newColorVal;
        color.b = newColorVal;
        ch_spriteRenderer.color = color;
    }

    public virtual void SetFireMode(int val, float coolDown)
    {
        // -2 restores full life and the base tint, plays the health effect and scores 300.
        if (val == -2)
        {
            life = (int)initLife;
            float newColorVal = 0.784313726f;
            var color = ch_spriteRenderer.color;
            color.g = newColorVal;
            color.b = newColorVal;
            ch_spriteRenderer.color = color;
            PathologicalGames.PoolManager.Pools["Particles"].Spawn(healthEffectPE, transform.position, transform.rotation);
            ch_scoreManager.AddScore(300);
        }
        else
        {
            // -3 and -4 only spawn their effect and add 200 and 500 points; they leave fireMode
            // alone.
            if (val == -3)
            {
                PathologicalGames.PoolManager.Pools["Particles"].Spawn(fireRingPE, transform.position, transform.rotation);
                ch_scoreManager.AddScore(200);
            }
            else
            {
                if (val == -4)
                {
                    PathologicalGames.PoolManager.Pools["Particles"].Spawn(armageddonPE, transform.position, transform.rotation);
                    ch_scoreManager.AddScore(500);
                }
                else
                {
                    if (val == -1)
                    {
                        // -1 switches on the flamethrower and restarts the mode timer, scoring
                        // 400.
                        fireMode = val;
                        upgradeCoolingDown = true;
                        // Cancelling first means a second pickup restarts the timer, instead of an
                        // earlier timer ending the new mode early.
                        CancelInvoke("UpgradeCoolDown");
                        Invoke("UpgradeCoolDown", coolDown);
                        ch_scoreManager.AddScore(400);
                    }
                    else
                    {
                        if (val == 1)
                        {
                            ch_scoreManager.AddScore(100);
                            // 1 always scores 100, but does not replace an active flamethrower.
                            // Any value not handled above changes nothing.
                            if (fireMode != -1)
                            {
                                fireMode = val;
                                upgradeCoolingDown = true;
                                CancelInvoke("UpgradeCoolDown");
                                Invoke("UpgradeCoolDown", coolDown);
                            }
                        }
                    }
                }
            }
        }
    }
}
