/*
 * Holds a running zombie count: Enemy adds one on spawn and takes one off on despawn, and
 * returnEnemyCount reads the live value.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyManager : MonoBehaviour
{
    public GameObject GameManager;

    public int countZombies;

    public virtual void Awake()
    {
        GameManager = GameObject.FindWithTag("GameManager");
    }

    public virtual void addEnemy()
    {
        countZombies++;
    }

    public virtual void removeEnemy()
    {
        countZombies--;
    }

    public virtual int returnEnemyCount()
    {
        return countZombies;
    }
}
