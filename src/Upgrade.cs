/*
 * Makes a pooled pickup that a bullet triggers. The bullet first passes in its firing turret
 * through SetTurretHitRef, then calls ApplyUpgrade, which sends newFireModeVal and
 * upgradeCountDownTime to that turret and returns the pickup to the "Upgrades" pool. If it is not
 * hit, OnSpawned returns it to the pool after despawnCountdown.
 */
using System;
using UnityEngine;

[Serializable]
public class Upgrade : MonoBehaviour
{
    public int newFireModeVal;

    public float upgradeCountDownTime;

    public float despawnCountdown = 1;

    private Turret turretHitRef;

    private Transform ch_transform;

    public virtual void Awake()
    {
        ch_transform = (Transform)GetComponent(typeof(Transform));
    }

    public virtual void SetTurretHitRef(Turret turret)
    {
        turretHitRef = turret;
    }

    public virtual void ApplyUpgrade()
    {
        turretHitRef.SetFireMode(newFireModeVal, upgradeCountDownTime);
        Despawn();
    }

    public virtual void OnSpawned()
    {
        Invoke("Despawn", despawnCountdown);
    }

    public virtual void Despawn()
    {
        // Cancels the pending despawn timer, so a pickup returned on hit is not despawned again
        // after reuse.
        CancelInvoke();
        PathologicalGames.PoolManager.Pools["Upgrades"].Despawn(transform);
    }

    public virtual void OnDespawned()
    {
        // Cleared so a reused pickup never upgrades an old turret.
        turretHitRef = null;
    }
}
