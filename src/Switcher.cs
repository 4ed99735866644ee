/*
 * Shows either the Empty or the Full object, depending on fill, which Switch sets. Start hides
 * Full, then applies the current fill, so a Switch called before Start still shows correctly.
 */
using UnityEngine;

public class Switcher : MonoBehaviour
{
    public Transform Empty;
    public Transform Full;
    bool fill = false;

    void Start()
    {
        Full.gameObject.SetActive(false);
        UpdateGrafics();
    }
    public void Switch(bool varible)
    {
        fill = varible;
        UpdateGrafics();
    }
    void UpdateGrafics()
    {
        if (fill)
        {
            Full.gameObject.SetActive(true);
            Empty.gameObject.SetActive(false);
        }
        else
        {
            Full.gameObject.SetActive(false);
            Empty.gameObject.SetActive(true);
        }
    }
}
