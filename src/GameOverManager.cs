/*
 * Runs the end-of-game sequence as a coroutine: saves the high score, disables scoring and
 * spawning, waits, then calls the button manager's game-over step. At wave 100 or above it also
 * reports a good ending to Kongregate, spawns an end object, plays a playlist clip and, a minute
 * later, kills the enemies.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameOverManager : MonoBehaviour
{
    //local object references
    public GameObject GameManager;
    //C# manager references
    MiscManager ch_miscManager;
    ButtonManager ch_buttonManager;

    public float secsBeforeGameOver = 1;

    /// <summary>
    /// Snapshot of enemies taken when the good ending starts; enemies spawned after that moment are
    /// not in it.
    /// </summary>
    GameObject[] aliveEnemies;

    public GameObject greenObject;

    /// <summary>
    /// Set on the first line of itsGameOver and never cleared here, so GetIsGameOver keeps
    /// returning true afterwards.
    /// </summary>
    bool isGameOver = false;

    public void Awake()
    {
        GameManager = GameObject.FindWithTag("GameManager");
        ch_buttonManager = (ButtonManager)GameManager.GetComponent(typeof(ButtonManager));
        ch_miscManager = (MiscManager)GameManager.GetComponent(typeof(MiscManager));
    }

    public IEnumerator itsGameOver()
    {
        isGameOver = true;

        Input.multiTouchEnabled = false;
        //cache highscore on game over
        ((ScoreManager)GameManager.GetComponent(typeof(ScoreManager))).updateScoreIfHigher();

        //disable C# components on game over
        ((ScoreManager)GameManager.GetComponent(typeof(ScoreManager))).enabled = false;
        ((SpawnManager)GameManager.GetComponent(typeof(SpawnManager))).enabled = false;

        //slight pause for animations
        yield return new WaitForSeconds(secsBeforeGameOver);

        ch_buttonManager.GameOver();

        // A wave number of 100 or higher chooses the good ending; lower waves stop after the
        // button manager call.
        if (((SpawnManager)GameManager.GetComponent(typeof(SpawnManager))).returnWaveNumber() >= 100)
        {
            GameObject.Find("Kongregate").GetComponent<KongregateAPI>().Submit("GoodEnding1", 1);

            //instantiate end game object
            Instantiate(greenObject, transform.position, transform.rotation);

            //destroy alive enemies after awhile
            MasterAudio.TriggerPlaylistClip("At Rest");
            aliveEnemies = GameObject.FindGameObjectsWithTag("enemy");
            yield return new WaitForSeconds(60);
            foreach (GameObject enemy in aliveEnemies)
                ((Enemy)enemy.GetComponent(typeof(Enemy))).selfDeath();
        }
    }

    public bool GetIsGameOver()
    {
        return isGameOver;
    }
}
