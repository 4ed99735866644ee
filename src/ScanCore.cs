/*
 * Solves a number-pairing grid on background threads, either to build a hint sequence for the
 * current board or to generate a new level with a known solution. A board is a list of rows of up
 * to nine cells, and -1 marks a crossed-out cell. A move crosses out two values that are equal or
 * sum to 10 and that touch in a column or in reading order, with only crossed cells between them.
 * Both workers run random playouts built from FindCuples, TryDeleteLines and ReWriteNumber,
 * recording each move and adding a (-1,-1,-1,-1) entry each time the board is stuck. A worker
 * signals completion through the OK or GameOK flag, and FixedUpdate on the main thread then copies
 * the result and raises Complete or CompleteGame.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class ScanCore : MonoBehaviour
{
    /// <summary>
    /// Board snapshot read by the hint worker, which copies it at the start of every attempt and
    /// works only on that copy.
    /// </summary>
    List<List<int>> ScanMap;
    /// <summary>
    /// Number of rewrites a hint playout may use before it gives up.
    /// </summary>
    public int DeepScanHint = 1;
    /// <summary>
    /// Move list of the successful hint playout, filled by the hint worker and read on the main
    /// thread only after OK is raised.
    /// </summary>
    List<Cuple> CuplesHints;
    int NewGameRow = 2;
    /// <summary>
    /// Set by the hint worker when it finishes, then polled and cleared in FixedUpdate.
    /// </summary>
    public bool OK = false;
    /// <summary>
    /// Static, so every ScanCore instance shares it; the generator thread sets it once NewHandler
    /// holds a finished level.
    /// </summary>
    public static bool GameOK = false;
    MissionHandler NewHandler;
    /// <summary>
    /// Serves both as the generator's rewrite budget per playout and as the minimum number of stuck
    /// markers an accepted solution must contain.
    /// </summary>
    int NewDeep = 0;
    public static event System.Action<List<Cuple>> Complete;
    public static event System.Action<MissionHandler> CompleteGame;
    /// <summary>
    /// An accepted solution must have more entries than this, stuck markers included.
    /// </summary>
    int MinMoves = 10;
    /// <summary>
    /// Number of playouts tried on one random board before a new board is drawn.
    /// </summary>
    int CountTryFindSolution = 50;
    /// <summary>
    /// Number of random cells crossed out on each new board.
    /// </summary>
    int StrikePoint = 0;

    /// <summary>
    /// t runs ScanToHints and g runs GetGame.
    /// </summary>
    Thread t;
    public Thread g;
    private System.Random rnd;

    private void Awake()
    {
        CuplesHints = new List<Cuple>();
        rnd = new System.Random();
    }
    /// <summary>
    /// Workers only raise flags, so event handlers and UserInput run here on Unity's main thread.
    /// </summary>
    private void FixedUpdate()
    {
        if (OK == true)
        {
            GetHintProcessOK();
            // Cleared after delivery so each result is raised once.
            OK = false;
           
        }
        if (GameOK == true)
        {
            GetGameProcessOK();
            GameOK = false;
            // Releases the input lock taken in SetupAndGetGeme.
            UserInput.LockInput(false);
        }
    }

    /// <summary>
    /// Stops both workers so they don't keep running after the component is gone.
    /// </summary>
    private void OnDestroy()
    {
        if (t != null)
            t.Abort();
        if (g != null)
            g.Abort();
    }
    private void OnApplicationQuit()
    {
        if (t != null)
            t.Abort();
        if (g != null)
            g.Abort();
    }
    /// <summary>
    /// Start get hint process and handle
    /// </summary>
    public void StartGetHintProcess(int DeepScan)
    {
        // A search still running is stopped first, and a result not yet handed on is dropped, so
        // only the new worker fills CuplesHints.
        if (t != null)
            if (t.ThreadState != ThreadState.Stopped)
            {
                t.Abort();
                t.Join();
            }
        OK = false;
        DeepScanHint = DeepScan;
        Debug.Log("Глубина " + DeepScanHint);


        // Read on the calling thread; the worker itself only ever copies ScanMap.
        ScanMap = MathCore.GetCurrentGameMap();


        t = new Thread(ScanToHints);
        t.Start();
    }
    /// <summary>
    /// Listeners receive a new list of Cuple.Clone results rather than CuplesHints, which the next
    /// hint run clears.
    /// </summary>
    private void GetHintProcessOK()
    {
        List<Cuple> form = new List<Cuple>();
        foreach (var item in CuplesHints)
        {
            form.Add(Cuple.Clone(item));
        }
        Complete(form);
    }
    private void GetGameProcessOK()
    {

        // Built from CopyMatrixList and cloned hints, so listeners don't share NewHandler's lists.
        MissionHandler mission = new MissionHandler();
        mission.BeginMap = CopyMatrixList(NewHandler.BeginMap);
        foreach (var item in NewHandler.Hints)
        {
            mission.Hints.Add(Cuple.Clone(item));
        }
        mission.CountTry = NewHandler.CountTry;
        CompleteGame(mission);
    }
    public void SetupAndGetGeme(int minDeep, int MinMoves,int Row,int TryFind,int Strike)
    {
        // Input stays locked until FixedUpdate delivers the level.
        UserInput.LockInput(true);
        if(g != null)
            if(g.ThreadState == ThreadState.Running)
            {
                g.Abort();
                // Waits for the old worker to get past its abort request before the shared
                // settings below are replaced.
                while (g.ThreadState == ThreadState.AbortRequested){ }
            }
        // A level the old worker finished but FixedUpdate has not yet handed on is dropped.
        GameOK = false;
        // The thread is created before the settings are assigned but started only after, so
        // GetGame reads the new values.
        g = new Thread(GetGame);
        NewHandler = new MissionHandler();
        NewDeep = minDeep;
        NewGameRow = Row;
        this.MinMoves = MinMoves;
        this.CountTryFindSolution = TryFind;
        this.StrikePoint = Strike;
        g.Start();
    }
    public void StopGetGame()
    {
        // No level is delivered if the abort lands before GetGame sets GameOK.
        if (g != null)
            g.Abort();
    }
    private void GetGame()
    {
        List<List<int>> SaversSolution = new List<List<int>>();
        List<List<int>> tempSolution;
        List<Cuple> HintsDelete = new List<Cuple>();
        bool SGame = false;
        bool OKSolution = false;

        while (OKSolution == false)
        {
            // A new random board on each outer pass; SaversSolution stays untouched because every
            // playout works on tempSolution.
            TryNewMapGame(out SaversSolution, NewGameRow,StrikePoint);
            tempSolution = CopyMatrixList(SaversSolution);
            SGame = false;

            for (int j = 0; j < CountTryFindSolution; j++)
            {
                // Allows NewDeep rewrites: with NewDeep 2, the post-decrement check lets the first
                // two stuck states rewrite, and the third ends the playout.
                int countRewrite = NewDeep;
                HintsDelete.Clear();
                while (SGame == false)
                {
                    List<Cuple> cuples = FindCuples(ref tempSolution);
                    if (cuples.Count > 0)
                    {
                        // A random pick among all current pairs, so repeated playouts on the same
                        // board take different paths.
                        Cuple cuple = cuples[rnd.Next(0, cuples.Count)];
                        HintsDelete.Add(Cuple.Clone(cuple));

                        // Both cells are crossed first, because TryDeleteLines only removes rows
                        // whose cells are all -1.
                        tempSolution[cuple.FirstPoint.X][cuple.FirstPoint.Y] = -1;
                        tempSolution[cuple.SecondPoint.X][cuple.SecondPoint.Y] = -1;
                        if (TryDeleteLines(cuple, ref tempSolution))
                            if (tempSolution.Count == 0)
                            {
                                SGame = true;
                                break;
                            }

                    }
                    else
                    {
                        // Marker recording that the board was stuck; it is added even when the
                        // playout stops here.
                        HintsDelete.Add(new Cuple(-1, -1, -1, -1));

                        if (countRewrite-- == 0)
                            break;
                        if (!ReWriteNumber(ref tempSolution))
                            break;
                    }
                    if (g.ThreadState == ThreadState.AbortRequested)
                    {
                        return;
                    }
                }
                if (SGame == true)
                {
                    // A solved playout can rewrite at most NewDeep times, so requiring NewDeep
                    // markers means the solution used every rewrite, e.g. both rewrites when
                    // NewDeep is 2.
                    if (HintsDelete.Count > MinMoves)
                        if (HintsDelete.FindAll(x => x.Equals(new Cuple(-1, -1, -1, -1))).Count >= NewDeep)
                        {
                            OKSolution = true;
                            break;
                        }
                        else //rebuild temp
                        {
                            // A rejected playout restarts from a fresh copy of the same board.
                            tempSolution.Clear();
                            tempSolution = CopyMatrixList(SaversSolution);
                            SGame = false;
                        }
                    else //rebuild temp
                    {
                        tempSolution.Clear();
                        tempSolution = CopyMatrixList(SaversSolution);
                        SGame = false;
                    }

                }
                else //rebuild temp
                {
                    tempSolution.Clear();
                    tempSolution = CopyMatrixList(SaversSolution);
                    SGame = false;
                }
            }
            if (g.ThreadState == ThreadState.AbortRequested)
            {
                return;
            }
        }

        // The accepted board is the level's starting layout and HintsDelete its move list; both
        // are stored before GameOK is set, so FixedUpdate reads a complete handler.
        NewHandler = new MissionHandler(SaversSolution, HintsDelete, NewDeep);
        GameOK = true;
    }


    /// <summary>
    /// Runs up to 50 random playouts from the snapshot, and the first one that clears the board
    /// becomes the hint list. OK is still raised when none succeeds, and CuplesHints is then empty.
    /// </summary>
    private void ScanToHints()
    {
        List<List<int>> form = CopyMatrixList(ScanMap);

        List<Cuple> tempHints = new List<Cuple>();

        CuplesHints.Clear();

        // A local flag that shadows the field; the field is set only at the end, through this.OK.
        bool OK = false;
        for (int i = 0; i < 50; i++)
        {
            // Same rewrite budget rule as in GetGame: DeepScanHint rewrites, then the next stuck
            // state ends the attempt.
            int countRewrite = DeepScanHint;
            tempHints.Clear();
            while (OK == false)
            {
                List<Cuple> cuples = FindCuples(ref form);
                if (cuples.Count > 0)
                {
                    Cuple cuple = cuples[rnd.Next(0, cuples.Count)];
                    tempHints.Add(Cuple.Clone(cuple));

                    form[cuple.FirstPoint.X][cuple.FirstPoint.Y] = -1;
                    form[cuple.SecondPoint.X][cuple.SecondPoint.Y] = -1;
                    if (TryDeleteLines(cuple, ref form))
                        if (form.Count == 0)
                        {
                            OK = true;
                            break;
                        }
                }
                else
                {
                    // Same stuck marker that GetGame records.
                    tempHints.Add(new Cuple(-1, -1, -1, -1));

                    if (countRewrite-- == 0)
                        break;
                    if (!ReWriteNumber(ref form))
                        break;
                }
            }
            if (OK == true)
            {
                CuplesHints.AddRange(tempHints);
                break;
            }
            else//next try
            {
                form.Clear();
                form = CopyMatrixList(ScanMap);
                OK = false;
            }
            if (t.ThreadState == ThreadState.AbortRequested)
            {
                return;
            }
        }
        this.OK = true;
    }





    /// <summary>
    /// Fills Row rows of nine digits from 1 to 9 (Next's upper bound is exclusive), then crosses
    /// out random cells. Picks may repeat, so fewer than StrikeOutPoints cells can end up crossed.
    /// </summary>
    private void TryNewMapGame(out List<List<int>> SaverSolution, int Row, int StrikeOutPoints)
    {
        SaverSolution = new List<List<int>>();
        for (int i = 0; i < Row; i++)
        {
            SaverSolution.Add(new List<int>());
            for (int j = 0; j < 9; j++)
            {
                SaverSolution[i].Add(rnd.Next(1, 10));
            }
        }
        for (int i = 0; i < StrikeOutPoints; i++)
        {
            SaverSolution[rnd.Next(0, SaverSolution.Count - 1)][rnd.Next(0, 9)] = -1;
        }
    }
    /// <summary>
    /// Creates a new outer list and new row lists, so changing the copy's cells or rows leaves the
    /// source as it was.
    /// </summary>
    private List<List<int>> CopyMatrixList(List<List<int>> CopyMatrix)
    {
        List<List<int>> Return = new List<List<int>>();
        int row = 0;
        foreach (List<int> item in CopyMatrix)
        {
            Return.Add(new List<int>());
            Return[row].AddRange(item);
            row++;
        }
        return Return;
    }
    /// <summary>
    /// Collects the pairs reachable from each live cell. Each pair is reported from its later cell,
    /// with the earlier cell as FirstPoint.
    /// </summary>
    List<Cuple> FindCuples(ref List<List<int>> MapGame)
    {
        List<Cuple> ReturnCouple = new List<Cuple>();

        for (int i = 0; i < MapGame.Count; i++)
        {
            for (int j = 0; j < MapGame[i].Count; j++)
            {
                if (MapGame[i][j] == -1)
                    continue;
                //search!
                foreach (Cuple item in FindCupleXY(i, j,ref MapGame ))
                {
                    ReturnCouple.Add(item);
                }
            }
        }

        return ReturnCouple;
    }
    /// <summary>
    /// Only the first live cell in each direction can pair; crossed cells are skipped and any live
    /// cell blocks further scanning.
    /// </summary>
    List<Cuple> FindCupleXY(int FirstPositionX, int FirstPositionY,ref List<List<int>> MapGame)
    {
        List<Cuple> ReturnCouple = new List<Cuple>();

        //UP 
        for (int i = FirstPositionX - 1; i >= 0; i--)
        {
            if (MapGame[i][FirstPositionY] != -1)
            {
                // A match means equal values or a sum of 10, e.g. 3 and 7.
                if (MapGame[FirstPositionX][FirstPositionY] == MapGame[i][FirstPositionY] | MapGame[FirstPositionX][FirstPositionY] + MapGame[i][FirstPositionY] == 10)
                {
                    ReturnCouple.Add(new Cuple(i, FirstPositionY, FirstPositionX, FirstPositionY));
                }
                break;
            }
        }

        //LEFT
        int TempFirstPositionY = FirstPositionY;

        bool OK = false;
        // Walks backwards in reading order: first the rest of this row to the left, then earlier
        // rows from column 8 (setting TempFirstPositionY to 9 makes j start at 8). A cell in
        // column 0 therefore pairs with the last live cell of the row above.
        for (int i = FirstPositionX; i >= 0; i--)
        {
            for (int j = TempFirstPositionY - 1; j >= 0; j--)
            {
                if (MapGame[i][j] != -1)
                {
                    if (MapGame[FirstPositionX][FirstPositionY] == MapGame[i][j] | MapGame[FirstPositionX][FirstPositionY] + MapGame[i][j] == 10)
                    {
                        ReturnCouple.Add(new Cuple(i, j, FirstPositionX, FirstPositionY));
                    }
                    OK = true;
                    break;
                }
            }
            if (OK)
                break;
            TempFirstPositionY = 9;
        }
        return ReturnCouple;
    }
    /// <summary>
    /// Checks whether two given positions form a legal move, using the same column and
    /// reading-order rules as FindCupleXY.
    /// </summary>
    bool ValidateRules(int FirstPositionX, int FirstPositionY, int SecondPositionX, int SecondPositionY,ref List<List<int>> MapGame)
    {
        bool Rule1 = false;
        bool Rule2 = false;

        // Swaps so that First is the later cell in reading order, e.g. (1,0) has index 9 and stays
        // First against (0,4), which has index 4.
        if(FirstPositionX * 9 + FirstPositionY < SecondPositionX * 9 + SecondPositionY)
        {
            int tempX = FirstPositionX;
            int tempY = FirstPositionY;

            FirstPositionX = SecondPositionX;
            FirstPositionY = SecondPositionY;

            SecondPositionX = tempX;
            SecondPositionY = tempY;
        }

        //Check rule 1   
        if (FirstPositionY == SecondPositionY)
            for (int i = FirstPositionX - 1; i >= 0; i--)
            {
                // Rule 1 holds when the upward column scan reaches Second before any live cell.
                if (i == SecondPositionX)
                {
                    Rule1 = true;
                    break;
                }
                if (MapGame[i][FirstPositionY] != -1)
                    break;
            }

        //Check rule 2
        if(Rule1 == false)
        {
            int TempFirstPositionY = FirstPositionY;

            bool OK = false;
            for (int i = FirstPositionX; i >= 0; i--)
            {
                for (int j = TempFirstPositionY - 1; j >= 0; j--)
                {
                    // Rule 2 holds when the backward reading-order scan reaches Second before any
                    // live cell.
                    if(i == SecondPositionX && j == SecondPositionY)
                    {
                        Rule2 = true;

                        OK = true;
                        break;
                    }

                    if (MapGame[i][j] != -1)
                    {
                        Rule2 = false;
                        OK = true;
                        break;
                    }
                }
                if (OK)
                    break;
                TempFirstPositionY = 9;
            }
        }

        //check summ;
        if (Rule1 | Rule2)
            {
                if (MapGame[FirstPositionX][FirstPositionY] == MapGame[SecondPositionX][SecondPositionY] | MapGame[FirstPositionX][FirstPositionY] + MapGame[SecondPositionX][SecondPositionY] == 10)
                {
                    // Needed because two crossed cells compare equal (-1 == -1) and would
                    // otherwise pass.
                    if (MapGame[FirstPositionX][FirstPositionY] == -1 | MapGame[SecondPositionX][SecondPositionY] == -1)
                        return false;

                    return true;
                }
            }
        return false;
    }
    /// <summary>
    /// TryDelete lines
    /// </summary>
    bool TryDeleteLines(Cuple cuple,ref List<List<int>> MapGame)
    {
        if(cuple.FirstPoint.X == cuple.SecondPoint.X)
        {
            if(CheckLineToDelete(cuple.FirstPoint.X, ref MapGame))
            {
                MapGame.Remove(MapGame[cuple.FirstPoint.X]);
                // When a single row remains, it is checked at index 0, where a short row may also
                // be removed, so the board can become empty.
                if(MapGame.Count == 1)
                    if (CheckLineToDelete(0, ref MapGame))
                        MapGame.Remove(MapGame[0]);
                return true;
            }
        }
        else
        {
            if(CheckLineToDelete(cuple.FirstPoint.X,ref MapGame))
            {
                MapGame.Remove(MapGame[cuple.FirstPoint.X]);
                // After the earlier row is removed, the later row moves up one index; e.g. if rows
                // 2 and 3 are cleared, row 2 goes and the old row 3 is checked at index 2.
                if (CheckLineToDelete(cuple.SecondPoint.X - 1, ref MapGame))
                {
                    MapGame.Remove(MapGame[cuple.SecondPoint.X - 1]);
                    if (MapGame.Count == 1)
                        if (CheckLineToDelete(0, ref MapGame))
                            MapGame.Remove(MapGame[0]);
                }
                return true;
            } 
            if(CheckLineToDelete(cuple.SecondPoint.X, ref MapGame))
            {
                MapGame.Remove(MapGame[cuple.SecondPoint.X]);
                if (MapGame.Count == 1)
                    if (CheckLineToDelete(0, ref MapGame))
                        MapGame.Remove(MapGame[0]);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// A row counts as cleared only when every cell is -1. A row shorter than nine qualifies only
    /// at index 0, so a partial last row stays until it is the only row.
    /// </summary>
    bool CheckLineToDelete(int Line,ref List<List<int>> MapGame)
    {
        if (MapGame[Line].Count < 9 && Line != 0)
            return false;
        for (int i = 0; i < MapGame[Line].Count; i++)
        {
            if (MapGame[Line][i] != -1)
                return false;
        }
        return true;
    }

    /// <summary>
    /// A mask value of 0 becomes a random digit, -2 leaves the cell out so the row is shorter, and
    /// any other value, -1 included, is copied.
    /// </summary>
    private void TryNewMapGame(out List<List<int>> SaverSolution,List<List<int>> Mask)
    {
        SaverSolution = new List<List<int>>();
        for (int i = 0; i < Mask.Count; i++)
        {
            SaverSolution.Add(new List<int>());
            for (int j = 0; j < Mask[i].Count; j++)
            {
                switch (Mask[i][j])
                {
                    case 0:
                        SaverSolution[i].Add(rnd.Next(1, 10));
                        break;
                    case -2:
                        break;
                    default:
                        SaverSolution[i].Add(Mask[i][j]);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Appends copies of all live values, in reading order, to the end of the board, filling the
    /// last row to nine cells before starting new rows; crossed cells stay in place. E.g. a last
    /// row of 7 cells with 4 live values gets 2 of them, and the other 2 start a new row.
    /// </summary>
    bool ReWriteNumber(ref List<List<int>> MapGame)
    {
        // Values are gathered before any are appended, so the appended copies are not read again
        // in this pass.
        List<int> NumberReWrite = new List<int>();

        for (int i = 0; i < MapGame.Count; i++)
        {
            for (int j = 0; j < MapGame[i].Count; j++)
            {
                if (MapGame[i][j] == -1)
                    continue;
                NumberReWrite.Add(MapGame[i][j]);
            }
        }
        for (int i = 0; i < NumberReWrite.Count; i++)
        {
            if (MapGame[MapGame.Count - 1].Count == 9)
            {
                MapGame.Add(new List<int>());
                // False once a 13th row would be needed, so a board holds at most 12 rows; callers
                // then abandon the playout.
                if (MapGame.Count == 13)
                    return false;
                MapGame[MapGame.Count - 1].Add(NumberReWrite[i]);
            }
            else
                MapGame[MapGame.Count - 1].Add(NumberReWrite[i]);
        }

        return true;
    }
}
