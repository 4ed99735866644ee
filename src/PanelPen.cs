/*
 * Animates a pen as a state machine tied to the clock: ResetTime sends it to sleep, ClockArlam
 * wakes it, and a story-mode game start makes it awake and idle. Update only acts when the current
 * sprite animation has finished, so a state change waits for the running clip to end.
 */
using UnityEngine;

public class PanelPen : MonoBehaviour
{
    public tk2dSpriteAnimator PanAni;
    public Animation ZzzAni;

    public ClockState state = ClockState.Sleep;

    void Start()
    {
        Clock.ClockArlam += WakeUp;
        Clock.ResetTime += Sleep;
        TestGameStarter.starter += TestGameStarter_starter;

        PanAni.Play("UpSleepIdle");
        ZzzAni.gameObject.SetActive(false);
        ZzzAni.Play();
    }

    private void OnDestroy()
    {
        Clock.ClockArlam -= WakeUp;
        Clock.ResetTime -= Sleep;
        TestGameStarter.starter -= TestGameStarter_starter;
    }

    private void TestGameStarter_starter(MissionHandler obj)
    {
        if (TestGameStarter.ModePlay == PlayMode.Story)
        {
            state = ClockState.UnSleep;
            ZzzAni.Stop();
            PanAni.Stop();
            PanAni.Play("UpSleepIdle");
            ZzzAni.gameObject.SetActive(false);
        }
    }

    void WakeUp()
    {
        state = ClockState.WakeUp;
    }

    void Sleep()
    {
        state = ClockState.ToSleep;
    }

    void Update()
    {
        if (!PanAni.Playing)
            switch (state)
            {
                // The wake-up clip plays once and hands over to UnSleep, which replays the idle
                // clip each time it ends.
                case ClockState.WakeUp:
                    PanAni.Play("TimePanWakeUp");
                    state = ClockState.UnSleep;
                    ZzzAni.gameObject.SetActive(false);
                    break;
                case ClockState.UnSleep:
                    PanAni.Play("UpSleepIdle");
                    break;
                case ClockState.Sleep:
                    // Sleep replays the sleep clip from frame 4 with the Zzz animation shown,
                    // while ToSleep first plays the whole clip once.
                    PanAni.PlayFromFrame("PenSleep",4);
                    ZzzAni.gameObject.SetActive(true);
					ZzzAni.Play();
                    break;
                case ClockState.ToSleep:
                    PanAni.Play("PenSleep");
                    state = ClockState.Sleep;
                    break;
            }
    }
}
