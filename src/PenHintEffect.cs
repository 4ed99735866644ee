/*
 * Shows the Star object, plays its animation four times in a row through a coroutine, then hides
 * it and resets the count.
 */
using System.Collections;
using UnityEngine;

public class PenHintEffect : MonoBehaviour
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
            // Waits a frame while a play is running, and starts the next one as soon as it stops.
            if (Star.isPlaying)
            {
                yield return new WaitForEndOfFrame();
            }
            else {
                Star.Play();
                timer--;
            }
        }
        timer = 4;
        Star.gameObject.SetActive(false);
    }
}
