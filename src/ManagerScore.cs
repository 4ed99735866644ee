/*
 * Shows the score as LevelScore plus SaveScore. LevelScore is static, and PlusScore adds to it and
 * raises Up, which redraws. In story mode a game start resets LevelScore, a won game end banks it
 * into SaveScore, a restoration subtracts x + y, and save and load go through PlayerPrefs.
 */
using UnityEngine;
public class ManagerScore : MonoBehaviour
{
    private int SaveScore;
    private tk2dTextMesh t;

    private static int LevelScore = 0;

    public static event System.Action<int> Up;

    private void Awake()
    {
        // Rewrite(int) is hooked in every mode but only draws in story mode, the only mode where t
        // is fetched.
        Up += Rewrite;

        if (TestGameStarter.ModePlay == PlayMode.Story)
        {
            t = GetComponent<tk2dTextMesh>();

            MathCore.RestorationCuple += MinusScore;

            MathCore.GameEnd += GameEnd;
            TestGameStarter.starter += BeginGame;
            TestGameStarter.Save += Save;
            TestGameStarter.Load += Load;
        }
    }

    private void OnDestroy()
    {
        Up -= Rewrite;

        if (TestGameStarter.ModePlay == PlayMode.Story)
        {
            t = GetComponent<tk2dTextMesh>();

            MathCore.RestorationCuple -= MinusScore;

            MathCore.GameEnd -= GameEnd;
            TestGameStarter.starter -= BeginGame;

            TestGameStarter.Save -= Save;
            TestGameStarter.Load -= Load;
        }
    }

    private void Save()
    {
        PlayerPrefs.SetInt("LevelScore", LevelScore);
        PlayerPrefs.SetInt("SaveScore", SaveScore);
        PlayerPrefs.Save();
    }

    private void Load()
    {
        LevelScore = PlayerPrefs.GetInt("LevelScore");
        SaveScore = PlayerPrefs.GetInt("SaveScore");
        Rewrite();
    }

    void BeginGame(MissionHandler h)
    {
        LevelScore = 0;
        Rewrite();
    }

    void GameEnd(bool t)
    {
        if (t)
        {
            SaveScore += LevelScore;
            LevelScore = 0;
        }
        Rewrite();
    }

    void MinusScore(int x, int y)
    {
        // LevelScore 50 with x = 3 and y = 4 becomes 43, and the score can go below zero.
        LevelScore = LevelScore - (x + y);
        Rewrite();
    }

    public static void PlusScore(int Score)
    {
        LevelScore = LevelScore + Score;
        Up(Score);
    }

    void Rewrite()
    {
        // A total of 1234 shows as 00001234.
        t.text = (LevelScore + SaveScore).ToString().PadLeft(8, '0');
        t.Commit();
    }

    void Rewrite(int s)
    {
        if (TestGameStarter.ModePlay == PlayMode.Story)
        {
            t.text = (LevelScore + SaveScore).ToString().PadLeft(8, '0');
            t.Commit();
        }
    }
}
