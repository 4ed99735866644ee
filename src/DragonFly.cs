using UnityEngine;

/// <summary>
/// Points the player at the button the hint asks for by making its star shine.
/// </summary>
public class DragonFly : MonoBehaviour
{
    public UndoHintEffect Undo;
    public PenHintEffect Pen;

    public void Fly(string target)
    {
        switch (target)
        {
            case "Undo":
                Undo.ShineStar();
                break;
            case "Rewrite":
                Pen.ShineStar();
                break;
        }
    }
}
