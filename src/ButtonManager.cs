/*
 * Handles the pause and game-over UI: it tints button labels while they are pressed, shows or
 * hides the menu buttons and the paused text, and loads scenes by build index.
 */
using System;
using UnityEngine.UI;
using TMPro;
using UnityEngine;

[Serializable]
public class ButtonManager : MonoBehaviour
{
    public Button button_Menu;

    public Button button_Image;

    public TextMeshProUGUI pausedGUI;

    public GameObject gameOverButtons;

    public RawImage loadImg;

    private GameObject GameManager;

    private MiscManager ch_miscManager;

    private ScoreManager ch_scoreManager;

    public virtual void Awake()
    {
        GameManager = GameObject.FindWithTag("GameManager");
        ch_miscManager = (MiscManager)GameManager.GetComponent(typeof(MiscManager));
        ch_scoreManager = (ScoreManager)GameManager.GetComponent(typeof(ScoreManager));
    }

    public virtual void PressDown(TextMeshProUGUI theText)
    {
        // Fully opaque red while held; PressUp restores opaque white.
        theText.color = new Color32(255, 0, 0, 255);
    }

    public virtual void PressUp(TextMeshProUGUI theText)
    {
        theText.color = new Color32(255, 255, 255, 255);
    }

    public virtual void GameOver()
    {
        // Shows the game-over group and the menu and image buttons, but leaves pausedGUI as it is.
        gameOverButtons.SetActive(true);
        button_Menu.gameObject.SetActive(true);
        button_Image.gameObject.SetActive(true);
    }

    public virtual void buttonMenuActive(bool val)
    {
        // The menu button, the image button and the paused label are toggled together, so they
        // always share one visibility.
        button_Menu.gameObject.SetActive(val);
        button_Image.gameObject.SetActive(val);
        pausedGUI.gameObject.SetActive(val);
    }

    public virtual void LoadLevel(int level)
    {
        // The argument is a build-settings index, not a scene name.
        Application.LoadLevel(level);
    }

    public virtual void OnFacebookShareTap()
    {
    }

    public virtual void OnTwitterShareTap()
    {
    }
}
