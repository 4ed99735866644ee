/*
 * Shows or hides the four parts of the win screen together, and Show also plays the "Win" sound
 * through AudioCore.
 */
using UnityEngine;

public class CongratulationMenu : MonoBehaviour
{
    public Transform Menu;
    public Transform PictureUp;
    public Transform Next;
    public Transform Back;

    public void Show()
    {
        Menu.gameObject.SetActive(true);
        PictureUp.gameObject.SetActive(true);
        Next.gameObject.SetActive(true);
        Back.gameObject.SetActive(true);
		AudioCore.Play ("Win");
    }
    public void Hide()
    {
        Menu.gameObject.SetActive(false);
        PictureUp.gameObject.SetActive(false);
        Next.gameObject.SetActive(false);
        Back.gameObject.SetActive(false);
    }
}
