/*
 * Runs a 60-second hint countdown. A TakeHint request calls StartClock, which resets the hands,
 * dims the hint sprite and raises ResetTime. Unless the static pause flag is set, Update ticks
 * once a second and turns the minute hand 6 degrees and the hour hand 0.75 degrees. At zero it
 * raises ClockArlam, restores the sprite and keeps the ring animation playing for about three
 * seconds. In story mode a game start resets the hands without starting the timer.
 */
using System;
using UnityEngine;

public class Clock : MonoBehaviour
{
    public tk2dButton Hint;
    public tk2dSprite HintSprite;
    public static bool pause = false;
    public Transform Hour;
    public Transform Min;
    public Animation ClockAni;

    private float RingTimer = 0;
    private Quaternion StartHour;
    private Quaternion StartMin;
    private Quaternion EndHour;
    private Quaternion EndMin;
    private bool TimerStarts = false;
    private float timer = 60;
    private float prevtimer = 61;
    private float tik = 1.0f;
    public static event Action ClockArlam;

    public static event Action ResetTime;

    private void Awake()
    {
        UserInput.TakeHint += StartClock;
        TestGameStarter.starter += TestGameStarter_starter;

        StartHour = Hour.rotation;
        StartMin = Min.rotation;
        // Built from the current rotations, so these targets equal the start poses until the first
        // tick.
        EndMin = Quaternion.Euler(new Vector3(StartMin.eulerAngles.x, StartMin.eulerAngles.y, Min.rotation.eulerAngles.z));
        EndHour = Quaternion.Euler(new Vector3(StartHour.eulerAngles.x, StartHour.eulerAngles.y, Hour.rotation.eulerAngles.z));
    }

    private void OnDestroy()
    {
        UserInput.TakeHint -= StartClock;
        TestGameStarter.starter -= TestGameStarter_starter;
    }

    private void TestGameStarter_starter(MissionHandler obj)
    {
        if (TestGameStarter.ModePlay == PlayMode.Story)
        {
            HintSprite.color = new Color(1, 1, 1, 1);
            Min.rotation = StartMin;
            Hour.rotation = StartHour;

            EndMin = Quaternion.Euler(new Vector3(StartMin.eulerAngles.x, StartMin.eulerAngles.y, Min.rotation.eulerAngles.z));
            EndHour = Quaternion.Euler(new Vector3(StartHour.eulerAngles.x, StartHour.eulerAngles.y, Hour.rotation.eulerAngles.z));
            TimerStarts = false;
            timer = 60;
            tik = 1.0f;
        }
    }

    public static void Pause(bool t)
    {
        pause = t;
    }

    public void StartClock()
    {
        HintSprite.color = new Color(1, 1, 1, 0.5f);
        Min.rotation = StartMin;
        Hour.rotation = StartHour;

        EndMin = Quaternion.Euler(new Vector3(StartMin.eulerAngles.x, StartMin.eulerAngles.y, Min.rotation.eulerAngles.z));
        EndHour = Quaternion.Euler(new Vector3(StartHour.eulerAngles.x, StartHour.eulerAngles.y, Hour.rotation.eulerAngles.z));
        TimerStarts = true;
        timer = 60;
        tik = 1.0f;
        // ResetTime and ClockArlam are called without a null check, so each needs a subscriber.
        ResetTime();
    }

    void Update()
    {
        if (TimerStarts && !pause)
        {
            tik -= Time.deltaTime;
            if (tik < 0)
            {
                timer -= 1;
                // Carries the overshoot into the next second, so -0.02 becomes 0.98 and ticks stay
                // aligned with real time; a frame counts at most one tick.
                tik = 1 + tik;
                // Each target is relative to the hand's current angle, so 60 ticks turn the minute
                // hand 360 degrees.
                EndMin = Quaternion.Euler(new Vector3(StartMin.eulerAngles.x, StartMin.eulerAngles.y, Min.rotation.eulerAngles.z - 6));
                EndHour = Quaternion.Euler(new Vector3(StartHour.eulerAngles.x, StartHour.eulerAngles.y, Hour.rotation.eulerAngles.z - 0.75f));
            }
            Min.rotation = Quaternion.Lerp(Min.rotation, EndMin, Time.deltaTime * 30);
            Hour.rotation = Quaternion.Lerp(Hour.rotation, EndHour, Time.deltaTime * 1000);
            // timer steps down by whole numbers from 60, so it reaches exactly 0; clearing
            // TimerStarts makes this fire once.
            if (timer == 0)
            {
                TimerStarts = false;
                RingTimer = 3;
                ClockArlam();
                HintSprite.color = new Color(1, 1, 1, 1);
            }
        }
        if (RingTimer > 0)
        {
            RingTimer -= Time.deltaTime;
            if (!ClockAni.isPlaying)
            {
                ClockAni.Play();
            }
        }
    }
}
