/*
 * Makes a pooled projectile that returns itself to the "Bullets" pool after despawnTime, or at
 * once when it hits an enemy or an upgrade. On each hit it spawns the bulletShot effect first. The
 * turret that fired it must pass itself in through AssignTurretRef, so that an upgrade hit knows
 * which turret to upgrade.
 */
using System;
using UnityEngine;

[Serializable]
public class Bullet : MonoBehaviour
{
    private GameObject GameManager;

    public int selfDestructDistance;

    public Transform bulletShot;

    public Transform shotEffectSpawn;

    public bool isBasic;

    public bool isFire;

    public float despawnTime = 0.5f;

    private Enemy enemyRef;

    /// <summary>
    /// Set by the firing turret and cleared on despawn, so a reused bullet never carries an old
    /// turret.
    /// </summary>
    private Turret turretReference;

    private Transform ch_transform;

    public virtual void Awake()
    {
        GameManager = GameObject.FindWithTag("GameManager");
        ch_transform = (Transform)GetComponent(typeof(Transform));
    }

    public virtual void OnSpawned()
    {
        // Sets the lifetime of a bullet that hits nothing; with despawnTime 0.5 it returns to the
        // pool half a second after spawning.
        Invoke("DespawnTimer", despawnTime);
    }

    public virtual void OnDespawned()
    {
        turretReference = null;
        enemyRef = null;
        // Drops the pending DespawnTimer, so a bullet already returned on impact is not despawned
        // again by an old timer after it is reused.
        CancelInvoke();
    }

    public virtual void DespawnTimer()
    {
        PathologicalGames.PoolManager.Pools["Bullets"].Despawn(ch_transform);
    }

    public virtual void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("enemy"))
        {
            enemyRef = (Enemy)coll.gameObject.GetComponent(typeof(Enemy));
            PathologicalGames.PoolManager.Pools["Bullets"].Spawn(bulletShot, shotEffectSpawn.position, ch_transform.rotation);
            // A bullet that is neither basic nor fire still spawns the effect and despawns, but
            // deals no damage.
            if (isBasic)
            {
                enemyRef.applyDamage(10);
            }
            else
            {
                if (isFire)
                {
                    // The internal-fire flag is set before the damage, so the blood decal spawned
                    // by this hit already burns.
                    enemyRef.SetInternalFire(true);
                    enemyRef.applyDamage(10);
                    ((Fade)coll.gameObject.GetComponent(typeof(Fade))).FireOn();
                }
            }

            PathologicalGames.PoolManager.Pools["Bullets"].Despawn(ch_transform);
        }
        else
        {
            if (coll.gameObject.CompareTag("upgrade"))
            {
                PathologicalGames.PoolManager.Pools["Bullets"].Spawn(bulletShot, shotEffectSpawn.position, ch_transform.rotation);
                ((Upgrade)coll.gameObject.GetComponent(typeof(Upgrade))).SetTurretHitRef(turretReference);
                ((Upgrade)coll.gameObject.GetComponent(typeof(Upgrade))).ApplyUpgrade();
                PathologicalGames.PoolManager.Pools["Bullets"].Despawn(ch_transform);
            }
        }
    }

    public virtual void AssignTurretRef(Turret theTurret)
    {
        turretReference = theTurret;
    }
}
