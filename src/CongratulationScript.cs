/*
 * Each time the object is enabled it plays the start clip with both clouds hidden; Loop switches
 * to the looping clip and shows the clouds.
 */
using UnityEngine;

public class CongratulationScript : MonoBehaviour
{
    public AnimationClip loops;
    public AnimationClip start;
    public Animation Cloud1;
    public Animation Cloud2;
    public Animation ThisObject;

    void OnEnable()
    {
        ThisObject.clip = start;
        ThisObject.Play();
        Cloud1.gameObject.SetActive(false);
        Cloud2.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        // On disable both clouds are parked at (-100, -100, 0), so they do not stay where they
        // last were.
        Cloud1.gameObject.transform.position = new Vector3(-100, -100, 0);
        Cloud2.gameObject.transform.position = new Vector3(-100, -100, 0);
    }

    private void Loop()
    {
        this.ThisObject.clip = this.loops;
        this.ThisObject.Play();
        Cloud1.gameObject.SetActive(true);
        Cloud2.gameObject.SetActive(true);
    }
}
