/*
 * Shows the remaining moves as lit segments. A rewrite request spends one move, an undo restores
 * one up to seven, and a game start loads the mission's CountTry.
 */
using System;
using UnityEngine;

public class Indicator : MonoBehaviour
{
    public Switcher[] Segments;

    private int maxSegment = 7;

    public static int MovesCount = 0;

    public static event System.Action IndicatorMove;

    private void Awake()
    {
        UserInput.CallRewrite += Move;
        TestGameStarter.starter += BeginGame;
        MathCore.NoNGraphicsUndoRewrite += Back;
    }

    private void OnDestroy()
    {
        UserInput.CallRewrite -= Move;
        TestGameStarter.starter -= BeginGame;
        MathCore.NoNGraphicsUndoRewrite -= Back;
    }

    private void Start()
    {
        MovesCount = 0;
        ReWrite();
    }

    private void Move()
    {
        // At zero the count still drops below zero without a redraw. After 0 → -1, the first undo
        // returns to 0 with nothing lit, and only the second lights a segment.
        if (MovesCount > 0)
        {
            MovesCount--;
            ReWrite();
        }
        else
        {
            MovesCount--;
        }
    }

    private void Back()
    {
        Debug.Log("Back");

        if (MovesCount < maxSegment)
        {
            MovesCount++;
            ReWrite();
        }
    }

    private void BeginGame(MissionHandler mh)
    {
        MovesCount = mh.CountTry;
        ReWrite();
    }

    public void AddMoves(int Moves)
    {
        if (Moves <= maxSegment)
        {
            MovesCount = Moves;
            ReWrite();
        }
    }

    public void ReWrite()
    {
        // Lights the first MovesCount segments and darkens the rest, so 3 moves light indices 0–2;
        // a count of zero or less darkens all.
        int i = MovesCount;
        for (int j = 0; j < Segments.Length; j++)
        {
            if (i > 0)
            {
                Segments[j].Switch(true);
            }
            else
            {
                Segments[j].Switch(false);
            }
            i--;
        }
    }
}
