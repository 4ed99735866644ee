/*
 * Shows the Star object, plays its animation four times in a row through a coroutine, then hides
 * it and resets the count.
 */
using System.Collections;
using UnityEngine;

public class UndoHintEffect : MonoBehaviour
{
    public Animation Star;

    private int timer = 4;

    void Start()
    {
    }

    public void ShineStar()
    {
        Star.gameObject.SetActive(true);
        StartCoroutine(Shine());
    }

    IEnumerator Shine()
    {
        while (timer > 0)
        {
            if (Star.isPlaying)
            {
                yield return new WaitForEndOfFrame();
            }
            else
            {
                Star.Play();
                timer--;
            }
        }
        // Resetting to 4 lets the next ShineStar call play four more times; a call made while one
        // is running starts a second coroutine sharing this counter.
        timer = 4;
        Star.gameObject.SetActive(false);
    }
}
