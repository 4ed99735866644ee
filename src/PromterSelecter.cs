using UnityEngine;

/// <summary>
/// Marks the two cells of a hinted pair; the marks go back off the board when their animation ends.
/// </summary>
public class PromterSelecter : MonoBehaviour
{
    public tk2dSpriteAnimator First;
    public tk2dSpriteAnimator Second;

    public void Select(Cuple cuple)
    {
        // The -5 z offset puts the marks in front of the cells, as SelectFrame does.
        First.transform.position = GraphicsCore.PositionsCell[cuple.FirstPoint.X][cuple.FirstPoint.Y] + new Vector3(0, 0, -5);
        Second.transform.position = GraphicsCore.PositionsCell[cuple.SecondPoint.X][cuple.SecondPoint.Y] + new Vector3(0, 0, -5);
        First.Play();
        Second.Play();
    }

    void Update()
    {
        if (!First.Playing && !Second.Playing)
        {
            First.transform.position = new Vector3(-100, -100, 0);
            Second.transform.position = new Vector3(-100, -100, 0);
        }
    }
}
