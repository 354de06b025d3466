/*
 * Drives one pooled zombie. When it spawns, it registers with EnemyManager, picks the closest
 * turret and waits idle for initSpawnIdle. After that, Update chooses to walk, slam or stand, and
 * FixedUpdate pushes the body toward the turret. applyDamage lowers life until death; hitting the
 * corpse once more makes it explode, with bonus score and a possible upgrade drop. OnDespawned
 * leaves a decal behind and puts every field back to its spawn value for the next reuse from the
 * "Enemies" pool.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;

[Serializable]
public class Enemy : MonoBehaviour
{
    public GameObject GameManager;

    public int zombieType;

    /// <summary>
    /// Current health; its Inspector value is copied to initLife in Awake and restored from it on
    /// each despawn.
    /// </summary>
    public int life;

    public int moveSpeed;

    public int idleDrag;

    public int moveDrag;

    public int deathDrag;

    public float initSpawnIdle = 1f;

    /// <summary>
    /// True from spawn until SpawnIdleOff runs; while it holds, the zombie does not start walking.
    /// </summary>
    private bool isSpawnIdle = true;

    public int killScore = 10;

    private int initLife;

    /// <summary>
    /// Goes false on death, but the object stays until DespawnThis returns it to the pool, so the
    /// corpse can still be hit and explode.
    /// </summary>
    private bool alive = true;

    private bool moving = false;

    private Vector3 moveDirection = new Vector3(0, 0, 0);

    private float angle;

    public float groanTimerMin = 5;

    public float groanTimerMax = 20;

    public float hitCoolDownTime = 1f;

    private bool isCoolingDown = false;

    private Transform deadZombieDecalReference;

    private Transform flameChildRef;

    private GameObject turretToAttack;

    /// <summary>
    /// Kept true while the turret's collider touches this one; it lets Update choose the slam
    /// branch instead of walking.
    /// </summary>
    private bool turretTouched;

    public bool canDropUpgrades = true;

    public Transform deadDecal;

    public Transform deadDecalExplode;

    public Transform[] ArrayBloodDecals;

    public Transform[] ArrayExplodeDecals;

    /// <summary>
    /// Marks that the corpse has exploded, so the explosion runs at most once and OnDespawned picks
    /// the exploded decal.
    /// </summary>
    private bool exploded = false;

    private Transform decalRef;

    private Transform explodeDecalRef;

    /// <summary>
    /// When true, the blood and explosion decals this zombie spawns start with their fire on.
    /// </summary>
    private bool internalFire = false;

    //Local component references
    private Transform ch_transform;

    private Rigidbody2D ch_rigidbody2D;

    private Fade ch_fade;

    private SpriteRenderer ch_spriteRenderer;

    //Manager script references
    private TurretManager ch_turretManager;

    private EnemyManager ch_enemyManager;

    private ScoreManager ch_scoreManager;

    private MiscManager ch_miscManager;

    private Collider2D ch_collider2D;

    private Animation ch_animation;

    private bool isQuitting = false;

    public virtual void OnApplicationQuit()
    {
        isQuitting = true;
    }

    public virtual void Awake()
    {
        ch_transform = (Transform)GetComponent(typeof(Transform));
        ch_fade = (Fade)GetComponent(typeof(Fade));
        ch_spriteRenderer = (SpriteRenderer)GetComponent(typeof(SpriteRenderer));
        ch_rigidbody2D = (Rigidbody2D)GetComponent(typeof(Rigidbody2D));
        ch_collider2D = (Collider2D)GetComponent(typeof(Collider2D));
        ch_animation = (Animation)GetComponent(typeof(Animation));
        GameManager = GameObject.FindWithTag("GameManager");
        ch_turretManager = (TurretManager)GameManager.GetComponent(typeof(TurretManager));
        ch_enemyManager = (EnemyManager)GameManager.GetComponent(typeof(EnemyManager));
        ch_scoreManager = (ScoreManager)GameManager.GetComponent(typeof(ScoreManager));
        ch_miscManager = (MiscManager)GameManager.GetComponent(typeof(MiscManager));
        // Assumes the first child is the flame object.
        flameChildRef = ch_transform.GetChild(0);
        initLife = life;
        // Higher layers take priority in legacy Animation, so explode overrides death and death
        // overrides slam when they play together with the base-layer idle or lurch.
        ch_animation["zombie_basic_slam"].layer = 1;
        ch_animation["zombie_basic_death"].layer = 2;
        ch_animation["zombie_basic_explode"].layer = 3;
    }

    public virtual void OnSpawned()
    {
        Invoke("SpawnIdleOff", initSpawnIdle);
        Invoke("TryGroan", UnityEngine.Random.Range(groanTimerMin, groanTimerMax));
        // If no turret is returned, the zombie never walks or attacks, because Update and
        // FixedUpdate both need a target.
        turretToAttack = ch_turretManager.closestTurretToParameter(gameObject);
        if (turretToAttack != null)
        {
            snapRotationToTarget(turretToAttack);
        }
        // Every spawn counts up here, and OnDespawned counts down again, so the manager's count
        // tracks the zombies now in the pool's active set.
        ch_enemyManager.addEnemy();
        ch_animation.Play("zombie_basic_idle");
    }

    public virtual void SpawnIdleOff()
    {
        isSpawnIdle = false;
    }

    public virtual void TryGroan()
    {
        MasterAudio.PlaySound3DFollowTransformAndForget("zombie_basic_groan3", ch_transform);
        // Schedules itself again with a fresh random delay, so groans repeat until death or
        // despawn cancel the invoke.
        Invoke("TryGroan", UnityEngine.Random.Range(groanTimerMin, groanTimerMax));
    }

    public virtual void OnDespawned()
    {
        ch_enemyManager.removeEnemy();
        if (!exploded)
        {
            // The death decal is spawned before the reset below, which still needs the exploded
            // flag and the fade's fire state.
            deadZombieDecalReference = PathologicalGames.PoolManager.Pools["Zombie_Basic_Decals"].Spawn(deadDecal, transform.position, transform.rotation);
        }
        else
        {
            deadZombieDecalReference = PathologicalGames.PoolManager.Pools["Zombie_Basic_Decals"].Spawn(deadDecalExplode, transform.position, transform.rotation);
        }
        ((SpriteRenderer)deadZombieDecalReference.GetComponent(typeof(SpriteRenderer))).color = ch_spriteRenderer.color;
        // A burning zombie hands its current burn effect to the decal, so the fire carries on on
        // the ground.
        if (ch_fade.ReturnFireState())
        {
            ((Fade)deadZombieDecalReference.GetComponent(typeof(Fade))).SetPreviousBurnEffect(ch_fade.ReturnCurrentBurnEffect());
            ((Fade)deadZombieDecalReference.GetComponent(typeof(Fade))).FireOn();
        }
        // Cancels all pending invokes (groan, coolDown, SpawnIdleOff), so none of them fires on
        // the next reuse.
        CancelInvoke();
        ch_fade.ResetState();
        isSpawnIdle = true;
        isCoolingDown = false;
        alive = true;
        life = initLife;
        exploded = false;
        moving = false;
        // The fields below return to spawn defaults, so a reused zombie starts with full life,
        // idle drag, its collider on and a white tint.
        ch_rigidbody2D.drag = idleDrag;
        ch_collider2D.enabled = true;
        decalRef = null;
        explodeDecalRef = null;
        deadZombieDecalReference = null;
        ch_spriteRenderer.color = Color.white;
        turretTouched = false;
        turretToAttack = null;
        internalFire = false;
        ch_animation.Stop();
    }

    public virtual void Update()
    {
        if (alive)
        {
            // Walks only when a target exists, no turret is touching, no slam is cooling down and
            // the spawn idle is over.
            if (turretToAttack != null && !turretTouched && !isCoolingDown && !isSpawnIdle)
            {
                MoveToParameter();
            }
            else
            {
                if (turretToAttack != null && turretTouched && !isCoolingDown)
                {
                    // Slams at most once per hitCoolDownTime: with 1 second, a touching zombie
                    // plays the slam about once a second.
                    ch_animation.Play("zombie_basic_slam");
                    isCoolingDown = true;
                    Invoke("coolDown", hitCoolDownTime);
                }
                else
                {
                    // The target turret is gone, so the touch flag is dropped.
                    if (turretToAttack == null && turretTouched)
                    {
                        turretTouched = false;
                        CancelMove();
                    }
                    else
                    {
                        // Covers spawn idle, slam cooldown and the no-target case; CancelMove does
                        // nothing unless the zombie is moving.
                        CancelMove();
                    }
                }
            }
        }
    }

    public virtual void coolDown()
    {
        isCoolingDown = false;
    }

    public virtual void FixedUpdate()
    {
        if (moving && turretToAttack != null)
        {
            // Re-aims every physics step and refreshes moveDirection, so the push follows a
            // turret's current position.
            snapRotationToTarget(turretToAttack);
            // The direction is normalized, so the force size is just moveSpeed; moveSpeed 5 adds a
            // force of 5 each step, and moveDrag limits the speed.
            ch_rigidbody2D.AddForce(new Vector2(moveDirection.normalized.x, moveDirection.normalized.y) * moveSpeed);
        }
    }

    public virtual void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("turret"))
        {
            turretTouched = true;
        }
    }

    public virtual void OnCollisionExit2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("turret"))
        {
            turretTouched = false;
        }
    }

    public virtual void applyDamage(int damage)
    {
        // Hits only count while the zombie is alive and its fade reports it visible.
        if (alive && ch_fade.GetIsVisible())
        {
            life -= damage;
            // Random.Range with ints leaves out the upper bound, so the index runs from 0 to
            // Length-1.
            decalRef = PathologicalGames.PoolManager.Pools["Zombie_Basic_Decals"].Spawn(ArrayBloodDecals[UnityEngine.Random.Range(0, ArrayBloodDecals.Length)], transform.position, transform.rotation);
            if (internalFire)
            {
                ((Fade)decalRef.GetComponent(typeof(Fade))).FireOn();
            }
            // Lethal hit: the zombie stops groaning and moving, fades, scores killScore, takes
            // deathDrag so it slides to a stop, and plays death.
            if (life <= 0)
            {
                MasterAudio.PlaySoundAndForget("zombie_basic_hit");
                MasterAudio.StopSoundGroupOfTransform(ch_transform, "zombie_basic_groan3");
                CancelInvoke("TryGroan");
                CancelMove();
                ch_fade.FadeOn();
                ch_scoreManager.AddScore(killScore);
                alive = false;
                ch_rigidbody2D.drag = deathDrag;
                ch_animation.Play("zombie_basic_death");
            }
        }
        else
        {
            // A later hit on the corpse explodes it once; the exploded flag blocks repeats.
            if (!alive && !exploded)
            {
                if (canDropUpgrades)
                {
                    ch_miscManager.RandomPowerUpDrop(ch_transform);
                }
                MasterAudio.PlaySoundAndForget("zombie_basic_criticalDeath");
                // Half the kill score, cut toward zero: killScore 10 gives 5, and 15 gives 7.
                ch_scoreManager.AddScore((int)(killScore * 0.5f));
                explodeDecalRef = PathologicalGames.PoolManager.Pools["Zombie_Basic_Decals"].Spawn(ArrayExplodeDecals[UnityEngine.Random.Range(0, ArrayExplodeDecals.Length)], ch_transform.position, ch_transform.rotation);
                if (internalFire)
                {
                    ((Fade)explodeDecalRef.GetComponent(typeof(Fade))).FireOn();
                }
                exploded = true;
                ch_animation.Play("zombie_basic_explode");
            }
        }
    }

    /// <summary>
    /// Fire kills a living, visible zombie at once for 1 point, with no blood decal and no
    /// explosion.
    /// </summary>
    public virtual void applyFire()
    {
        if (alive && ch_fade.GetIsVisible())
        {
            MasterAudio.StopSoundGroupOfTransform(ch_transform, "zombie_basic_groan3");
            CancelInvoke("TryGroan");
            life = 0;
            CancelMove();
            ch_scoreManager.AddScore(1);
            alive = false;
            ch_rigidbody2D.drag = deathDrag;
            ch_animation.Play("zombie_basic_death");
            ch_fade.FadeOn();
        }
        else
        {
            // Each further fire hit on a corpse adds 1 more point, with no limit.
            if (!alive)
            {
                ch_scoreManager.AddScore(1);
            }
        }
    }

    public virtual void snapRotationToTarget(GameObject target)
    {
        moveDirection = target.transform.position - ch_transform.position;
        angle = Mathf.Atan2(moveDirection.y, moveDirection.x) * Mathf.Rad2Deg;
        // Atan2 measures from the +x axis; taking off 90 degrees turns the sprite's up axis toward
        // the target. A target straight to the right gives 0 - 90 = -90.
        angle -= 90;
        ch_rigidbody2D.MoveRotation(angle);
    }

    public virtual void MoveToParameter()
    {
        // The drag and the lurch animation change only on the idle-to-moving step, so calling this
        // every frame does not restart the animation.
        if (moving == false)
        {
            ch_rigidbody2D.drag = moveDrag;
            ch_animation.Play("zombie_basic_lurch");
            moving = true;
        }
    }

    public virtual void CancelMove()
    {
        // Mirror of MoveToParameter: it only acts on the moving-to-idle step.
        if (moving == true)
        {
            ch_rigidbody2D.drag = idleDrag;
            ch_animation.Play("zombie_basic_idle");
            moving = false;
        }
    }

    public virtual void SetInternalFire(bool val)
    {
        internalFire = val;
    }

    public virtual void hurtTurretToAttack(int dam)
    {
        // A dead zombie, or one with no target, deals no damage.
        if (turretToAttack != null && alive)
        {
            ((Turret)turretToAttack.GetComponent(typeof(Turret))).applyDamage(dam);
            MasterAudio.PlaySoundAndForget("zombie_basic_attack");
        }
    }

    public virtual void DespawnThis()
    {
        PathologicalGames.PoolManager.Pools["Enemies"].Despawn(transform);
    }

    /// <summary>
    /// Same death steps as the lethal branch of applyDamage, but with no visibility check and no
    /// blood decal.
    /// </summary>
    public virtual void selfDeath()
    {
        MasterAudio.PlaySoundAndForget("zombie_basic_hit");
        MasterAudio.StopSoundGroupOfTransform(ch_transform, "zombie_basic_groan3");
        CancelInvoke("TryGroan");
        CancelMove();
        ch_fade.FadeOn();
        ch_scoreManager.AddScore(killScore);
        alive = false;
        ch_rigidbody2D.drag = deathDrag;
        ch_animation.Play("zombie_basic_death");
    }
}
