/*
 * Shows or hides the five game-over objects together and plays the "GameOver" sound on Show. The
 * Menu and ReStart buttons can be switched on or off without changing what is visible.
 */
using UnityEngine;

public class GameOverMenu : MonoBehaviour
{
    public Transform Menu;
    public Transform Game;
    public Transform Over;
    public Transform ReStart;
    public Transform Back;
    private tk2dButton Mb;
    private tk2dButton Rb;

    private void Awake()
    {
        // Menu and ReStart must carry a tk2dButton when this object wakes, because the buttons are
        // fetched once here; Back's button is never toggled.
        Mb = Menu.GetComponent<tk2dButton>();
        Rb = ReStart.GetComponent<tk2dButton>();
    }

    public void Show()
    {
        Menu.gameObject.SetActive(true);
        Game.gameObject.SetActive(true);
        Over.gameObject.SetActive(true);
        ReStart.gameObject.SetActive(true);
        Back.gameObject.SetActive(true);

		AudioCore.Play ("GameOver");
    }

    public void Hide()
    {
        Menu.gameObject.SetActive(false);
        Game.gameObject.SetActive(false);
        Over.gameObject.SetActive(false);
        ReStart.gameObject.SetActive(false);
        Back.gameObject.SetActive(false);
    }

    public void EnableInput()
    {
        Mb.enabled = true;
        Rb.enabled = true;
    }

    public void DisableInput()
    {
        Mb.enabled = false;
        Rb.enabled = false;
    }
}
