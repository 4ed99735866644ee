/*
 * Runs the guided tutorial of a number-pairing board. Digits sit in rows of nine, and two cells
 * can be struck out when they hold equal digits or digits that sum to 10 and are neighbours in a
 * column or in reading order, with only struck cells between them. Start builds a grid of world
 * positions from tagged colliders, then ChangeStady(0) lays out a fixed board, and StartTrain
 * later activates the Pen guide. CellClick turns 1-based cell numbers into (row, column), checks
 * pairs with ValidateRules and marks struck cells as -1 in MapGame, which CellPicture mirrors row
 * for row. Row removal and stage advances wait in LateUpdate until the strike animation ends, and
 * stage 6 saves the tutorial flag and loads the chosen game scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainEngine : MonoBehaviour
{
    /// <summary>
    /// Z coordinate given to every cell slot; frames and strikes are placed at fixed z offsets from
    /// it.
    /// </summary>
    private const float DEPTH = 4f;

    /// <summary>
    /// Rows queued for DeleteLines, -1 when unused; when both are set FirstLine is the smaller
    /// index.
    /// </summary>
    private int FirstLine = -1;

    private int SecondLine = -1;

    public GameObject VerticalColiders;

    /// <summary>
    /// Its AddTileComponent.Book lists the sheets whose child horizontal colliders give the row
    /// heights in Start.
    /// </summary>
    public GameObject Map;

    /// <summary>
    /// Prefab cloned for every number cell; clones receive WriteNumber when created and
    /// GoToPosition when rows above them are removed.
    /// </summary>
    public Transform InstTest;

    /// <summary>
    /// Selection marker over the first chosen cell; parked at (-100,-100) whenever no first cell is
    /// selected.
    /// </summary>
    public Transform Frame;

    /// <summary>
    /// Prefab spawned one unit in front of a struck cell and parented to it; its tk2dAnimatedSprite
    /// is what LateUpdate waits on.
    /// </summary>
    public Transform Strike;

    public GameObject Menu;

    public GameObject GameOver1;

    public GameObject GameOver2;

    /// <summary>
    /// True while the tutorial runs: CellClick accepts only the highlighted cells and ShowMenu does
    /// not open the menu; stage 6 clears it.
    /// </summary>
    private bool Train = true;

    /// <summary>
    /// CoordinateCells[row][column] is the world position of each slot; built once in Start and
    /// only read afterwards.
    /// </summary>
    private List<List<Vector3>> CoordinateCells;

    /// <summary>
    /// MapGame[row][column] holds a digit 1–9 or -1 once struck; rows hold at most 9 cells and new
    /// cells go onto the last row.
    /// </summary>
    private List<List<int>> MapGame;

    /// <summary>
    /// Kept parallel to MapGame: CellPicture[r][c] is the spawned object showing MapGame[r][c].
    /// </summary>
    private List<List<GameObject>> CellPicture;

    private int Score;

    private int TopScore;

    /// <summary>
    /// Set once Score passes TopScore; decides whether Score is written to the "Score" preference
    /// on NewGame or ToMainMenu.
    /// </summary>
    private bool NewRecord;

    private bool FirstNumberSet;

    /// <summary>
    /// Stores (row, column) of the first click in x and y; the floats are cast back to int wherever
    /// they index the board.
    /// </summary>
    private Vector2 FirstNumberPosition;

    private bool AnimationPlay;

    /// <summary>
    /// Strike animation that LateUpdate polls before removing rows or moving to the next tutorial
    /// stage.
    /// </summary>
    private tk2dAnimatedSprite FirstLineAniContol;

    /// <summary>
    /// Set together with FirstLine/SecondLine; LateUpdate runs DeleteLines once the animation has
    /// stopped.
    /// </summary>
    private bool ProcedureDeleteLine;

	void Start () {   	
        // With no stored value the record is 1000, so a first record needs more than 1000
        // points.
        TopScore = PlayerPrefs.GetInt("Score", -1);

        if (TopScore < 0)
            TopScore = 1000;

    	audio = GetComponent<AudioSource>();

        // Input stays locked until a tutorial stage sends UnlockTrainInput or UnLockInput.
        SendMessage("LockInput");

        SendMessage("Train", true);

        // Adding zero only runs CheckTopScore.
        AddScore(0);

        CoordinateCells = new List<List<Vector3>>();

        List<GameObject> HorColiders = new List<GameObject>(GameObject.FindGameObjectsWithTag("HorizontalCollider"));

        List<GameObject> VertColiders = new List<GameObject>(GameObject.FindGameObjectsWithTag("VerticalCollider"));

        List<Vector3> TempCoordinates = new List<Vector3>();

        // Column k takes its x from the collider named Vertical_(k+1), so column order follows the
        // name numbers, not the order FindGameObjectsWithTag returns.
        for (int k = 0; k < VertColiders.Count; k++)
        {
            TempCoordinates.Add(VertColiders.Find(x => x.transform.name == "Vertical_" + (k + 1)).transform.position);
        }

        List<Transform> Book = Map.GetComponent<AddTileComponent>().Book;

        for (int j = 0; j < Book.Count; j++)
        {
            // Only horizontal colliders parented to this sheet supply its rows.
            List<GameObject> HorCollidersSheet = HorColiders.FindAll(x => x.transform.parent.name == Book[j].name);

            for (int i = 0; i < HorCollidersSheet.Count; i++)
            {
                CoordinateCells.Add(new List<Vector3>());

                Vector3 PosCell = HorCollidersSheet.Find(x => x.transform.name == "Horizontal_" + (i + 1)).transform.position;

                for (int l = 0; l < TempCoordinates.Count; l++)
                {
                    // Rows are appended in order, so index j*12+i names the row just added only
                    // when every earlier sheet contributed exactly 12 rows; e.g. sheet 1,
                    // Horizontal_3 is row 14.
                    CoordinateCells[j * 12 + i].Add(new Vector3(TempCoordinates[l].x, PosCell.y, DEPTH));
                }
            }
        }

        // Placeholder rows; ChangeStady(0) clears MapGame and fills the tutorial board.
        MapGame = new List<List<int>>();

        MapGame.Add(new List<int>());

        MapGame.Add(new List<int>());

        // The two tutorial highlight frames start off screen at (-100,-100) until
        // SelectCellInFrames moves them onto the target cells.
        TFrame1 = Instantiate(FrameSelected.gameObject, new Vector3(-100f, -100f, 0f), Quaternion.identity) as GameObject;
        TFrame1.name = "FrameTrainCell_1";

        TFrame2 = Instantiate(FrameSelected.gameObject, new Vector3(-100f, -100f, 0f), Quaternion.identity) as GameObject;
        TFrame2.name = "FrameTrainCell_2";

        ChangeStady(StadyTrain);

        // The Pen guide is shown two seconds after the board is built.
        Invoke("StartTrain", 2f);
	}

    void LateUpdate()
    {
        // Both branches wait for the same animation, so a cleared row vanishes, and the next stage
        // starts, only after the strike finishes; the flags are set only after FirstLineAniContol
        // is assigned, so && stops before reading it otherwise.
        if (ProcedureDeleteLine && !FirstLineAniContol.Playing)
        {
            ProcedureDeleteLine = false;

            DeleteLines();

            SendMessage("UnLockInput");
        }

        if (MayChangeStady && !FirstLineAniContol.Playing)
        {
            // The stage index is increased before ChangeStady reads it, e.g. 1 becomes 2 after the
            // 26/17 pair.
            ChangeStady(++StadyTrain);

            MayChangeStady = false;
        }
    }

    void ShowMenu()
    {
        // Outside training this toggles the menu, and opening it hides both game-over panels;
        // closing it, or any call during training, unlocks input.
        if (!Train)
        {
            if (!Menu.active)
            {
                Menu.SetActive(true);
                GameOver1.SetActive(false);
                GameOver2.SetActive(false);
            }
            else
            {
                Menu.SetActive(false);
                SendMessage("UnLockInput");
            }
        }
        else
        {
            SendMessage("UnLockInput");
        }


    }

    void GameOver()
    {
        // The current sound is cut so the game-over clip (Clips[3]) plays alone; input stays
        // locked until NewGame unlocks it.
        audio.Stop();

        audio.PlayOneShot(Clips[3]);

        SendMessage("SetGameOver", true);

        SendMessage("LockInput");

        Menu.SetActive(true);

        GameOver1.SetActive(true);
        GameOver2.SetActive(true);
    }

    void ToMainMenu()
    {
        if (NewRecord)
        {
            // A new record is saved before leaving.
            PlayerPrefs.SetInt("Score", Score);
            PlayerPrefs.Save();
        }

        audio.PlayOneShot(Clips[4]);
        // Exit loads StartScreen 0.08 seconds later, after the click clip has started.
        Invoke("Exit", 0.08f);

    }

    void NewGame()
    {
        if (NewRecord)
        {
            PlayerPrefs.SetInt("Score", Score);
            TopScore = Score;
            PlayerPrefs.Save();

            
        }

        // Cleared so CheckTopScore can flag a record again in the new game.
        NewRecord = false;
      
        SendMessage("SetGameOver", false);

        SendMessage("UnLockInput");

        // With the menu open and Train false, ShowMenu hides the menu and unlocks input again.
        ShowMenu();

        Score = 0;

        AddScore(0);

        MapGame.Clear();

        MapGame.Add(new List<int>());

        MapGame.Add(new List<int>());

        // i runs from 1 to 9, giving nine cells per row; the integer Random.Range excludes its
        // upper bound, so each digit is 1–9.
        for (int i = 1; i < 10; i++)
        {
            MapGame[0].Add(Random.Range(1, 10));
            MapGame[1].Add(Random.Range(1, 10));
        }

        // Old cell objects are destroyed before CellPicture is rebuilt to match the new MapGame.
        for (int j = 0; j < CellPicture.Count; j++)
        {
            for (int u = 0; u < CellPicture[j].Count; u++)
            {
                Destroy(CellPicture[j][u]);
            }
        }

        CellPicture.Clear();

        for (int m = 0; m < MapGame.Count; m++)
        {
            CellPicture.Add(new List<GameObject>());

            for (int u = 0; u < MapGame[m].Count; u++)
            {
                CellPicture[m].Add(Instantiate(InstTest.gameObject, CoordinateCells[m][u], Quaternion.identity) as GameObject);
                CellPicture[m][u].SendMessage("WriteNumber", MapGame[m][u],SendMessageOptions.DontRequireReceiver);

                CellPicture[m][u].transform.parent = transform;
            }
        }
    }

    /// <summary>
    /// The same board reset as NewGame but without touching score, record or menu; DeleteLines
    /// calls it when every row has been removed.
    /// </summary>
    void AddNumberToClearGame()
    {
        MapGame.Clear();

        MapGame.Add(new List<int>());

        MapGame.Add(new List<int>());

        for (int i = 1; i < 10; i++)
        {
            MapGame[0].Add(Random.Range(1, 10));
            MapGame[1].Add(Random.Range(1, 10));
        }

        for (int j = 0; j < CellPicture.Count; j++)
        {
            for (int u = 0; u < CellPicture[j].Count; u++)
            {
                Destroy(CellPicture[j][u]);
            }
        }

        CellPicture.Clear();

        for (int m = 0; m < MapGame.Count; m++)
        {
            CellPicture.Add(new List<GameObject>());

            for (int u = 0; u < MapGame[m].Count; u++)
            {
                CellPicture[m].Add(Instantiate(InstTest.gameObject, CoordinateCells[m][u], Quaternion.identity) as GameObject);
                CellPicture[m][u].SendMessage("WriteNumber", MapGame[m][u], SendMessageOptions.DontRequireReceiver);

                CellPicture[m][u].transform.parent = transform;
            }
        }
    }

    

    
    //Нажатие на ячеку с номером
    void CellClick(int NumCell)
    {

        // During training only the two highlighted cells Cell1 and Cell2 are accepted, in either
        // order; any other click clears the selection.
        if (Train)
        {
            if (NumCell != Cell1 && NumCell != Cell2)
            {
                Debug.Log("Не верно");

                Frame.position = new Vector3(-100f, -100f, 1f);

                FirstNumberSet = false;

                return;
            }


            if (FirstNumberSet)
            {
                // Clicking the first tutorial cell a second time also clears the selection.
                if (NumCell == BufSaveFirstCell)
                {
                    Debug.Log("Не верно");

                    Frame.position = new Vector3(-100f, -100f, 1f);

                    FirstNumberSet = false;

                    return;
                }
            }
            else
            {
                // Remembers the first tutorial click so the same cell cannot also serve as the
                // second.
                BufSaveFirstCell = NumCell;
            }
        }



        if (NumCell > MapGame.Count * 9 + MapGame[MapGame.Count - 1].Count)
            return;

        // Cell numbers map as (row+1)*9 + column + 1, so row 0 is cells 10–18; e.g. 26: 26%9=8 and
        // 26/9=2, each lowered by one, gives row 1, column 7; for 18 the remainder 0 becomes 9 and
        // the row is lowered twice, giving row 0, column 8.
        int NumInLine = NumCell % 9;

        if (NumInLine == 0)
            NumInLine = 9;

        int NumLine = NumCell / 9;

        if (NumInLine == 9)
            NumLine -= 1;

        NumLine -= 1;

        NumInLine -= 1;

        if (!FirstNumberSet)
        {

            // A struck cell (-1) cannot be chosen first; the frame sits six units in front of the
            // chosen cell.
            if (MapGame[NumLine][NumInLine] != -1)
            {
                Frame.transform.position = CoordinateCells[NumLine][NumInLine] - new Vector3(0f, 0f, 6f);

                Frame.SendMessage("Frame");

                FirstNumberPosition = new Vector2(NumLine, NumInLine);

                FirstNumberSet = true;

                audio.PlayOneShot(Clips[1], 0.5f);
            }
        }
        else
        {
            if (ValidateRules((int)FirstNumberPosition.x, (int)FirstNumberPosition.y, NumLine, NumInLine))
            {
                Debug.Log("Правильно");

                // Both cells are marked -1 before the row checks, so CheckLineToDelete counts them
                // as struck.
                MapGame[(int)FirstNumberPosition.x][(int)FirstNumberPosition.y] = -1;

                GameObject Strike1 = Instantiate(Strike.gameObject, CellPicture[(int)FirstNumberPosition.x][(int)FirstNumberPosition.y].transform.position + new Vector3(0f, 0f, -1f), Quaternion.identity) as GameObject;

                Strike1.transform.parent = CellPicture[(int)FirstNumberPosition.x][(int)FirstNumberPosition.y].transform;

                // The first strike's animation is the one awaited when no row is cleared.
                FirstLineAniContol = Strike1.GetComponent<tk2dAnimatedSprite>();

                MapGame[NumLine][NumInLine] = -1;

                GameObject Strike2 = Instantiate(Strike.gameObject, CellPicture[NumLine][NumInLine].transform.position + new Vector3(0f, 0f, -1f), Quaternion.identity) as GameObject;

                Strike2.transform.parent = CellPicture[NumLine][NumInLine].transform;

                audio.PlayOneShot(Clips[0]);

                Frame.transform.position = new Vector3(-100f, -100f, 1f);
                FirstNumberSet = false;

                // 0 means no row is cleared, 1 only the second cell's row, 3 only the first cell's
                // row, and 2 both rows when they differ.
                int CheckNumLine = 0;

                if (CheckLineToDelete(NumLine))
                {
                    Debug.Log("Верхняя линия к удалению");

                    CheckNumLine += 1;
                }

                // A pair inside one row checks that row once, so it can give at most 1.
                if ((int)FirstNumberPosition.x != NumLine && CheckLineToDelete((int)FirstNumberPosition.x))
                {
                    Debug.Log("Нижняя линия к удалению");

                    if (CheckNumLine == 1)
                        CheckNumLine += 1;
                    else
                        CheckNumLine = 3;
                }

                switch (CheckNumLine)
                {
                    case 1:
                        {
                            FirstLineAniContol = Strike2.GetComponent<tk2dAnimatedSprite>();

                            FirstLine = NumLine;
                            SecondLine = -1;
                            ProcedureDeleteLine = true;

                            SendMessage("LockInput");

                            // One cleared row scores 100, two score 300, and a pair with no
                            // cleared row scores 5.
                            AddScore(100);

                            break;
                        }
                    case 2:
                        {
                            FirstLineAniContol = Strike2.GetComponent<tk2dAnimatedSprite>();

                            // FirstLine must be the lower index, because DeleteLines removes it
                            // first and shifts SecondLine by one.
                            if (NumLine < (int)FirstNumberPosition.x)
                            {
                                FirstLine = NumLine;
                                SecondLine = (int)FirstNumberPosition.x;
                            }
                            else
                            {
                                SecondLine = NumLine;
                                FirstLine = (int)FirstNumberPosition.x;
                            }

                            SendMessage("LockInput");

                            ProcedureDeleteLine = true;

                            AddScore(300);

                            break;
                        }
                    case 3:
                        {
                            FirstLineAniContol = Strike1.GetComponent<tk2dAnimatedSprite>();

                            FirstLine = (int)FirstNumberPosition.x;
                            SecondLine = -1;
                            ProcedureDeleteLine = true;

                            SendMessage("LockInput");

                            AddScore(100);

                            break;
                        }
                    case 0:
                        {
                            AddScore(5);

                            break;
                        }
                }

                // The highlight frames are parked off screen, and MayChangeStady lets LateUpdate
                // advance the stage once the animation stops.
                RemoveTrainFrames(false);

                MayChangeStady = true;

            }
            else
            {
                Debug.Log("Не верно");

                // An invalid pair drops the selection, so the player starts a new pair from
                // scratch.
                Frame.position = new Vector3(-100f, -100f, 1f);
                FirstNumberSet = false;
            }
        }


    }

    void AddScore(int plus)
    {
        // Every score change passes through CheckTopScore.
        Score += plus;

        CheckTopScore();
    }

    /// <summary>
    /// Returns true when both cells hold equal digits or digits summing to 10 and are linked either
    /// down a column or in reading order with only struck cells between them.
    /// </summary>
    bool ValidateRules(int FirstPositionX, int FirstPositionY, int SecondPositionX, int SecondPositionY)
    {
        bool vect_x = false;
        bool vect_y = false;

        // Swaps so that First is the later cell in reading order (index row*9+column); both scans
        // then run backwards from it.
        if (FirstPositionX * 9 + FirstPositionY < SecondPositionX * 9 + SecondPositionY)
        {
            int temp = FirstPositionX;
            int temp2 = FirstPositionY;

            FirstPositionX = SecondPositionX;
            FirstPositionY = SecondPositionY;

            SecondPositionX = temp;
            SecondPositionY = temp2;
        }

        // Column scan upwards; e.g. cells 26 and 17 (rows 1 and 0, column 7) meet at once at i=0,
        // and 2+8=10 passes.
        if (FirstPositionY == SecondPositionY)
        {
            for (int i = FirstPositionX - 1; i >= 0; i--)
            {
                if (i == SecondPositionX)
                {
                    vect_x = true;
                    break;
                }

                if (MapGame[i][FirstPositionY] != -1)
                {
                    break;
                }


            }
        }

     
        
        if (!vect_x)
        {

            int StartY = FirstPositionY;

            bool Break = false;
     

            // Reading-order scan: the first row starts left of the cell, earlier rows start from
            // column 8 (StartY=9), and the first unstruck cell met either is the partner or ends
            // the search; e.g. cells 13 and 12 meet at row 0, column 2, both holding 2.
            for (int j = FirstPositionX; j >= 0; j--)
            {
                for (int i = StartY - 1; i >= 0; i--)
                {
                    if (j == SecondPositionX && i == SecondPositionY)
                    {
                        vect_y = true;
                        Break = true;
                        break;
                    }
                    if (MapGame[j][i] != -1)
                    {
                        vect_y = false;
                        Break = true;
                        break;
                    }
                }

                if (Break)
                    break;

                StartY = 9;       
            }

        }

        if (vect_x || vect_y)
        {
            if (MapGame[FirstPositionX][FirstPositionY] == MapGame[SecondPositionX][SecondPositionY] || MapGame[FirstPositionX][FirstPositionY] + MapGame[SecondPositionX][SecondPositionY] == 10)
            {
                // Struck cells never pair, even though -1 equals -1.
                if (MapGame[FirstPositionX][FirstPositionY] == -1 || MapGame[SecondPositionX][SecondPositionY] == -1)
                    return false;
                else
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Appends a copy of every unstruck digit, in reading order, after the last cell, filling rows
    /// of nine.
    /// </summary>
    void ReWriteNumber()
    {
        if (Train)
        {
            audio.Stop();
            audio.PlayOneShot(Clips[2], 0.4f);
        }
        // The snapshot is taken first, so newly appended cells are not copied again in the same
        // pass.
        List<int> Numbers = new List<int>();

        for (int i = 0; i < MapGame.Count; i++)
        {
            for (int j = 0; j < MapGame[i].Count; j++)
            {
                if (MapGame[i][j] == -1)
                {
                    continue;
                }

                Numbers.Add(MapGame[i][j]);
            }
        }

        for (int i = 0; i < Numbers.Count; i++)
        {
            if (MapGame[MapGame.Count - 1].Count == 9)
            {
                MapGame.Add(new List<int>());

                // Growing to 13 rows ends the game before anything is written into the new row.
                if (MapGame.Count == 13)
                {
                    GameOver();
                    return;
                }

                MapGame[MapGame.Count - 1].Add(Numbers[i]);

                CellPicture.Add(new List<GameObject>());

                // The new cell object goes to the slot of the digit just appended, i.e. the last
                // index of the last row.
                CellPicture[MapGame.Count - 1].Add(Instantiate(InstTest.gameObject, CoordinateCells[MapGame.Count - 1][MapGame[MapGame.Count - 1].Count - 1], Quaternion.identity) as GameObject);
                CellPicture[MapGame.Count - 1][MapGame[MapGame.Count - 1].Count - 1].SendMessage("WriteNumber", MapGame[MapGame.Count - 1][MapGame[MapGame.Count - 1].Count - 1], SendMessageOptions.DontRequireReceiver);
                CellPicture[MapGame.Count - 1][MapGame[MapGame.Count - 1].Count - 1].transform.parent = transform;
            }
            else
            {
                MapGame[MapGame.Count - 1].Add(Numbers[i]);

                CellPicture[MapGame.Count - 1].Add(Instantiate(InstTest.gameObject, CoordinateCells[MapGame.Count - 1][MapGame[MapGame.Count - 1].Count - 1], Quaternion.identity) as GameObject);
                CellPicture[MapGame.Count - 1][MapGame[MapGame.Count - 1].Count - 1].SendMessage("WriteNumber", MapGame[MapGame.Count - 1][MapGame[MapGame.Count - 1].Count - 1],SendMessageOptions.DontRequireReceiver);
                CellPicture[MapGame.Count - 1][MapGame[MapGame.Count - 1].Count - 1].transform.parent = transform;
            }
        }
    }

    /// <summary>
    /// Reports whether every cell of row Line is struck, so the shorter last row is never removed
    /// unless it is row 0.
    /// </summary>
    bool CheckLineToDelete(int Line)
    {
        // A full row counts only when all of its cells are struck; a shorter row only as row 0.
        if (MapGame[Line].Count < 9 && Line != 0)
            return false;

        for (int k = 0; k < MapGame[Line].Count; k++)
        {
            if (MapGame[Line][k] != -1)
            {
                return false;
            }
        }

        return true;
    }

    void DeleteLines()
    {

        // With SecondLine at -1 only FirstLine is removed.
        if (SecondLine == -1)
        {
            for (int k = 0; k < MapGame[FirstLine].Count; k++)
            {
                Destroy(CellPicture[FirstLine][k]);
            }

            MapGame.Remove(MapGame[FirstLine]);

            // CellPicture still holds the old rows here, so each picture in row p is sent to the
            // slot of row p-1.
            for (int p = FirstLine + 1; p < CellPicture.Count; p++)
            {
                for (int i = 0; i < CellPicture[p].Count; i++)
                {
                    CellPicture[p][i].SendMessage("GoToPosition", CoordinateCells[p - 1][i], SendMessageOptions.DontRequireReceiver);
                }
            }

            CellPicture.Remove(CellPicture[FirstLine]);
        }
        else
        {


            for (int k = 0; k < MapGame[FirstLine].Count; k++)
            {
                Destroy(CellPicture[FirstLine][k]);
            }

            for (int k = 0; k < MapGame[SecondLine].Count; k++)
            {
                Destroy(CellPicture[SecondLine][k]);
            }

            // After FirstLine is removed every later row shifts down one index, so the old
            // SecondLine is now at SecondLine-1; e.g. removing rows 1 and 4 takes index 1, then
            // index 3.
            MapGame.Remove(MapGame[FirstLine]);
            MapGame.Remove(MapGame[SecondLine - 1]);

            // Rows between the two cleared rows move up one slot and rows after the second move up
            // two.
            for (int p = FirstLine + 1; p < SecondLine; p++)
            {
                for (int i = 0; i < CellPicture[p].Count; i++)
                {
                    CellPicture[p][i].SendMessage("GoToPosition", CoordinateCells[p - 1][i], SendMessageOptions.DontRequireReceiver);
                }
            }

            for (int p = SecondLine + 1; p < CellPicture.Count; p++)
            {
                for (int i = 0; i < CellPicture[p].Count; i++)
                {
                    CellPicture[p][i].SendMessage("GoToPosition", CoordinateCells[p - 2][i], SendMessageOptions.DontRequireReceiver);
                }
            }

            CellPicture.Remove(CellPicture[FirstLine]);
            CellPicture.Remove(CellPicture[SecondLine - 1]);
        }

        SecondLine = -1;
        FirstLine = -1;

        // Clearing every row deals a new random two-row board and adds a 500 bonus.
        if (MapGame.Count == 0)
        {
            AddNumberToClearGame();

            AddScore(500);
        }

        audio.PlayOneShot(Clips[5], 0.4f);
          
    }

    //Тутор

    private bool MayChangeStady = false;
    private int StadyTrain = 0;

    /// <summary>
    /// Sets up one tutorial step; stages 1, 2 and 4 highlight a target pair, stages 3 and 5 lock
    /// input and hand over to the Pen guide, and stage 6 ends training.
    /// </summary>
    void ChangeStady(int Stady)
    {
        switch (Stady)
        {
            case 0:
                {
                    MapGame.Clear();

                    MapGame.Add(new List<int>());

                    MapGame.Add(new List<int>());

                    // Fixed tutorial board; its target pairs are 17/26 (8 and 2 in column 7) and
                    // 12/13 (two 2s side by side).
                    MapGame[0].AddRange(new int[]{1,3,2,2,8,6,7,8,9});
                   
                    MapGame[1].AddRange(new int[]{1,5,7,3,5,1,2,2,4});             

                    CellPicture = new List<List<GameObject>>();

                    for (int j = 0; j < CellPicture.Count; j++)
                    {
                        for (int u = 0; u < CellPicture[j].Count; u++)
                        {
                            Destroy(CellPicture[j][u]);
                        }
                    }

                    CellPicture.Clear();

                    for (int m = 0; m < MapGame.Count; m++)
                    {
                        CellPicture.Add(new List<GameObject>());

                        for (int u = 0; u < MapGame[m].Count; u++)
                        {
                            CellPicture[m].Add(Instantiate(InstTest.gameObject, CoordinateCells[m][u], Quaternion.identity) as GameObject);
                            CellPicture[m][u].SendMessage("WriteNumber", MapGame[m][u],SendMessageOptions.DontRequireReceiver);

                            CellPicture[m][u].transform.parent = transform;
                        }
                    }

                    break;
                }
            case 1:
                {
                        SendMessage("UnlockTrainInput");

                        // Cell 26 is row 1, column 7 and cell 17 is row 0, column 7.
                        Cell1 = 26;

                        Cell2 = 17;

                        SelectCellInFrames(Cell1, Cell2);

                        break;
                }
            case 2:
                {
                    Pen.SendMessage("NextCadrSpecial");

                    Cell1 = 12;

                    Cell2 = 13;

                    SelectCellInFrames(Cell1, Cell2);
                    break;
                }
            case 3:
                {
                    SendMessage("LockInput");

                    Pen.SendMessage("Stage2");

                    break;
                }
            case 4:
                {
                    SendMessage("UnlockTrainInput");

                    Cell1 = 14;

                    // Cell 32 is row 2, column 4, so this step needs a third row on the board.
                    Cell2 = 32;

                    SelectCellInFrames(Cell1, Cell2);
                    break;
                }
            case 5:
                {

                    SendMessage("LockInput");

                    Pen.SendMessage("Stage3");
                    break;
                }
            case 6:
                {
                    SendMessage("UnLockInput");
                    SendMessage("Train", false);
                    Train = false;
                    // Stores "Train" as 1, then loads StoryMode when the stored Mode is "Story"
                    // and SurvivalMode for any other value.
                    PlayerPrefs.SetInt("Train", 1);
                    PlayerPrefs.Save();

                    string Mode = PlayerPrefs.GetString("Mode");

                    if (Mode == "Story")
                    {
                        Application.LoadLevel("StoryMode");
                    }
                    else
                    {
                        Application.LoadLevel("SurvivalMode");
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Numbers of the two highlighted target cells; -1 until stage 1 sets them.
    /// </summary>
    private int Cell1 = -1;
    private int Cell2 = -1;

    /// <summary>
    /// Uses the same cell-number conversion as CellClick and puts each frame five units in front of
    /// its cell.
    /// </summary>
    void SelectCellInFrames(int Num1, int Num2)
    {
        int NumInLine = Num1 % 9;

        if (NumInLine == 0)
            NumInLine = 9;

        int NumLine = Num1 / 9;

        if (NumInLine == 9)
            NumLine -= 1;

        NumLine -= 1;

        NumInLine -= 1;

        int NumInLine1 = Num2 % 9;

        if (NumInLine1 == 0)
            NumInLine1 = 9;

        int NumLine1 = Num2 / 9;

        if (NumInLine1 == 9)
            NumLine1 -= 1;

        NumLine1 -= 1;

        NumInLine1 -= 1;

        TFrame1.transform.position = CoordinateCells[NumLine][NumInLine] - new Vector3(0f, 0f, 5f);
        TFrame2.transform.position = CoordinateCells[NumLine1][NumInLine1] - new Vector3(0f, 0f, 5f);
    }

    //туториальные рамки
    public Transform FrameSelected;

    private GameObject TFrame1;
    private GameObject TFrame2;

    private int BufSaveFirstCell = -1;

    private bool BanerCreated = true;

    /// <summary>
    /// True destroys both tutorial frames; false only parks them off screen so later stages can
    /// reuse them.
    /// </summary>
    void RemoveTrainFrames(bool Del)
    {
        if (Del)
        {
            Destroy(TFrame1);
            Destroy(TFrame2);
        }
        else
        {
            TFrame1.transform.position = new Vector3(-100f, -100f, 0f);
            TFrame2.transform.position = new Vector3(-100f, -100f, 0f);
        }
    }

    /// <summary>
    /// Marks one cell struck and adds a strike sprite to it, with no pairing rule, row check or
    /// score.
    /// </summary>
    void StrikeOutCell(int Cell)
    {
        int NumInLine = Cell % 9;

        if (NumInLine == 0)
            NumInLine = 9;

        int NumLine = Cell / 9;

        if (NumInLine == 9)
            NumLine -= 1;

        NumLine -= 1;

        NumInLine -= 1;
                
        MapGame[NumLine][NumInLine] = -1;

        GameObject Strike1 = Instantiate(Strike.gameObject, CellPicture[NumLine][NumInLine].transform.position + new Vector3(0f, 0f, -1f), Quaternion.identity) as GameObject;

        Strike1.transform.parent = CellPicture[NumLine][NumInLine].transform;
    }

    public PenRules Pen;

    private AudioSource audio;

    void FirstStadyComplete()
    {
        // Moves on by one stage, while SecondStadyComplete and CompleteTrain jump straight to
        // stages 4 and 6.
        ChangeStady(++StadyTrain);
    }

    void SecondStadyComplete()
    {
        StadyTrain = 4;

        ChangeStady(4);
    }

    void CompleteTrain()
    {
        StadyTrain = 6;

        ChangeStady(6);
    }

    void Exit()
    {
        Application.LoadLevel("StartScreen");
    }

    void StartTrain()
    {
        Pen.gameObject.SetActive(true);
    }

    void CheckTopScore()
    {
        // The !NewRecord check makes this fire at most once per game; it also schedules
        // StopParticle by name one second later.
        if(Score > TopScore && !NewRecord)
        {
            Invoke("StopParticle", 1f);

            NewRecord = true;
        }
    }

    public AudioClip[] Clips;
}

public enum CorrectNumber
{
    Empty,
    One,
    Two,
    Three,
    Four,
    Five,
    Six,
    Seven,
    Eight,
    Nine,
    LineUp,
    TwoLineUp,
    LineDown,
    TwoLineDown,
    StrikeOut,
    UndoStrike,
    Selected,
    StrikeOutStatic,
    OneStatic,
    TwoStatic,
    ThreeStatic,
    FourStatic,
    FiveStatic,
    SixStatic,
    SevenStatic,
    EightStatic,
    NineStatic,
}

public enum Language
{
    En,
    Ru
}

public enum ClockState
{
    WakeUp,
    UnSleep,
    Sleep,
    ToSleep
}

public enum PrompterOrder
{
    Back,
    Cuple,
    Rewrite
}

public enum GameState
{
    Game,
    ChoiceStage,
    Win,
    GameOver,
    Pause,
    Lock
}

public enum LocalizationMode
{
    Story,
    Survival,
    Rules,
    MainMenu,
    Train
}

/// <summary>
/// Each value is a single bit (1&lt;&lt;24, 1&lt;&lt;25, 1&lt;&lt;26), so flags combine with
/// bitwise OR without overlapping.
/// </summary>
[System.Flags]
public enum tk2dTileFlags
{
    None = 0,
    FlipX = 16777216,
    FlipY = 33554432,
    Rot90 = 67108864
}

namespace tk2dRuntime
{
    /// <summary>
    /// Lets an object report whether it uses a given sprite collection and rebuild itself on
    /// request.
    /// </summary>
    public interface ISpriteCollectionForceBuild
    {
        bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
        void ForceBuild();
    }
}
