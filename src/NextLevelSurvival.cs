using UnityEngine;

public class NextLevelSurvival : MonoBehaviour
{
    public Animation Right;
    public Animation Left;

    public tk2dTextMesh text;

    public NextLevelSurvival()
    {
    }

    private void Awake()
    {
    }

    /// <summary>
    /// Hide deactivates both animations but Show doesn't reactivate them, so Show works only while
    /// they are still active.
    /// </summary>
    public void Show(int level)
    {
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
