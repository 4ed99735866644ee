/*
 * Places the selection frame over grid cell (x, y) offset -5 on z and plays it; UnSelect stops it
 * and parks it at (-100, -100, 0).
 */
using UnityEngine;

public class SelectFrame : MonoBehaviour
{
    private tk2dSpriteAnimator ani;

    private void Awake()
    {
        ani = GetComponent<tk2dSpriteAnimator>();
    }

    public void Select(int x, int y)
    {
        transform.position = GraphicsCore.PositionsCell[x][y] + new Vector3(0,0,-5);
        ani.Play();
    }

    public void UnSelect()
    {
        ani.Stop();
        transform.position = new Vector3(-100, -100, 0);
    }
}
