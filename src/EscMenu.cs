/*
 * Shows or hides the pause menu's Menu, Restart and Back objects together, and can switch the Menu
 * and Restart buttons on or off without hiding them.
 */
using UnityEngine;

public class EscMenu : MonoBehaviour
{
    public Transform Menu;
    public Transform Restart;
    public Transform Back;
    private tk2dButton Mb;
    private tk2dButton Rb;

    private void Awake()
    {
        // Only Menu's and Restart's buttons are cached, so Back's input ignores EnableInput and
        // DisableInput.
        Mb = Menu.GetComponent<tk2dButton>();
        Rb = Restart.GetComponent<tk2dButton>();
    }

    public void Show()
    {
        Menu.gameObject.SetActive(true);
        Restart.gameObject.SetActive(true);
        Back.gameObject.SetActive(true);
    }

    public void Hide()
    {
        Menu.gameObject.SetActive(false);
        Restart.gameObject.SetActive(false);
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
