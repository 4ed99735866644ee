/*
 * Stores completed level numbers as a comma-separated string under the PlayerPrefs key "TaskSave"
 * and unlocks level buttons from it. Awake reads the string, builds the unlock table, gathers
 * LevelButton-tagged objects, then calls Load. Load replays each saved level through
 * LevelComplete; with no save, it enables only Level_1. LevelComplete records the level, fills its
 * button, readies the levels it unlocks and informs CameraManipulator. State is static, so Save
 * and LevelComplete rely on Awake having run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SaveAndLoad : MonoBehaviour
{
    static string LoadString = string.Empty;
    static List<int> SaveList;
    static int[][] accessLevel;
    static List<GameObject> Levels;

    void Awake()
    {
        LoadString = PlayerPrefs.GetString("TaskSave", string.Empty);
        // Index 0 is left unset, so valid levels are 1 to 48; levels 15 and 31 each open two
        // levels, and 16, 32 and 48 open none.
        accessLevel = new int[49][]; //доступ к другим уровням после прохождения:
        accessLevel[1] = new int[] { 2 };
        accessLevel[2] = new int[] { 3 };
        accessLevel[3] = new int[] { 4 };
        accessLevel[4] = new int[] { 5 };
        accessLevel[5] = new int[] { 6 };
        accessLevel[6] = new int[] { 7 };
        accessLevel[7] = new int[] { 8 };
        accessLevel[8] = new int[] { 9 };
        accessLevel[9] = new int[] { 10 };
        accessLevel[10] = new int[] { 11 };
        accessLevel[11] = new int[] { 12 };
        accessLevel[12] = new int[] { 13 };
        accessLevel[13] = new int[] { 14 };
        accessLevel[14] = new int[] { 15 };
        accessLevel[15] = new int[] { 16, 17 };
        accessLevel[16] = new int[] { };
        accessLevel[17] = new int[] { 18 };
        accessLevel[18] = new int[] { 19 };
        accessLevel[19] = new int[] { 20 };
        accessLevel[20] = new int[] { 21 };
        accessLevel[21] = new int[] { 22 };
        accessLevel[22] = new int[] { 23 };
        accessLevel[23] = new int[] { 24 };
        accessLevel[24] = new int[] { 25 };
        accessLevel[25] = new int[] { 26 };
        accessLevel[26] = new int[] { 27 };
        accessLevel[27] = new int[] { 28 };
        accessLevel[28] = new int[] { 29 };
        accessLevel[29] = new int[] { 30 };
        accessLevel[30] = new int[] { 31 };
        accessLevel[31] = new int[] { 32, 33 };
        accessLevel[32] = new int[] { };
        accessLevel[33] = new int[] { 34 };
        accessLevel[34] = new int[] { 35 };
        accessLevel[35] = new int[] { 36 };
        accessLevel[36] = new int[] { 37 };
        accessLevel[37] = new int[] { 38 };
        accessLevel[38] = new int[] { 39 };
        accessLevel[39] = new int[] { 40 };
        accessLevel[40] = new int[] { 41 };
        accessLevel[41] = new int[] { 42 };
        accessLevel[42] = new int[] { 43 };
        accessLevel[43] = new int[] { 44 };
        accessLevel[44] = new int[] { 45 };
        accessLevel[45] = new int[] { 46 };
        accessLevel[46] = new int[] { 47 };
        accessLevel[47] = new int[] { 48 };
        accessLevel[48] = new int[] { };
        // Buttons are found by name as "Level_N" among the objects gathered here.
        Levels = new List<GameObject>(GameObject.FindGameObjectsWithTag("LevelButton"));
        Load();
    }
    public static void Save()
    {
        string str = string.Empty;
        for (var i = 0; i < SaveList.Count; i++)
        {
            // SaveList [1, 2, 15] builds "1,2,15," and the trim below gives "1,2,15".
            str += SaveList[i].ToString() + ",";
        }			
        str = str.TrimEnd(',');
        PlayerPrefs.SetString("TaskSave", str);
        PlayerPrefs.Save();
    }
    public void Load()
    {
        SaveList = new List<int>();
        if (LoadString != string.Empty)
        {
            string[] keys = LoadString.Split(',');
            for (var i=0; i<keys.Length; ++i)
            {
                // Replaying through LevelComplete rebuilds SaveList and the button states
                // together; a non-numeric entry makes int.Parse throw.
                LevelComplete(int.Parse(keys[i]));
            }
        }
        else
        {
            Levels.Find(x => x.name == "Level_1").GetComponent<Switcher>().enabled = true;
            CameraManipulator.CompleteLevelCheckCamera(1);
        }
    }
    public static void LevelComplete(int level)
    {
        // Find returns 0 when nothing matches, so this adds the level only if absent, which works
        // because level numbers start at 1.
        if (SaveList.Find(x => x == level) == 0)
        {
            SaveList.Add(level);
        } 
        Levels.Find(x => x.name == "Level_" + level.ToString()).GetComponent<Switcher>().Switch(true);
        for (int i = 0; i < accessLevel[level].Length; i++)
        {
            var l = Levels.Find(x => x.name == "Level_" + accessLevel[level][i].ToString());
            // An unlocked level gets its Switcher enabled and its MeshRenderer hidden.
            l.GetComponent<Switcher>().enabled = true;
            l.GetComponent<MeshRenderer>().enabled = false;
        }
        CameraManipulator.CompleteLevelCheckCamera(level);
    }
}
