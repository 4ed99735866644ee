/*
 * Shows the reached survival level: Show turns on and plays the Right and Left animations and
 * writes the level into the text mesh, while Hide only turns off the two animation objects.
 */
using UnityEngine;

public class NextLevelSurvival : MonoBehaviour
{
    public Animation Right;
    public Animation Left;

    public tk2dTextMesh text;

    private void Awake()
    {
    }

    /// <summary>
    /// Show activates both animations again after a Hide.
    /// </summary>
    public void Show(int level)
    {
        Right.gameObject.SetActive(true);
        Left.gameObject.SetActive(true);
        Right.Play();
        Left.Play();
        this.text.text = level.ToString();
        this.text.Commit();
    }

    public void Hide()
    {
        Right.gameObject.SetActive(false);
        Left.gameObject.SetActive(false);
    }
}
