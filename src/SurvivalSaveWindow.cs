/*
 * Shows or hides the four parts of the survival save prompt together, and the private SendYes and
 * SendNo methods raise the SaveYes and SaveNo events.
 */
using UnityEngine;

public class SurvivalSaveWindow : MonoBehaviour
{
    public Transform Text;
    public Transform Picture;
    public Transform Yes;
    public Transform No;

    public event System.Action SaveYes;

    public event System.Action SaveNo;

    public void Show()
    {
        Text.gameObject.SetActive(true);
        Picture.gameObject.SetActive(true);
        Yes.gameObject.SetActive(true);
        No.gameObject.SetActive(true);
    }

    public void Hide()
    {
        Text.gameObject.SetActive(false);
        Picture.gameObject.SetActive(false);
        Yes.gameObject.SetActive(false);
        No.gameObject.SetActive(false);
    }

    private void SendYes()
    {
        SaveYes();
    }

    private void SendNo()
    {
        SaveNo();
    }
}
