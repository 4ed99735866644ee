/*
 * Plays the AnimationClick clip on this object's tk2dAnimatedSprite whenever a Click message
 * arrives.
 */
using UnityEngine;

public class AnimationReaction : MonoBehaviour
{

    tk2dAnimatedSprite ani;
    public string AnimationClick;

    void Start()
    {
        ani = GetComponent<tk2dAnimatedSprite>();
    }

    void Click()
    {
        ani.Play(AnimationClick);

    }

}
