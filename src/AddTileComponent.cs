/*
 * Turns mouse releases into cell indices by raycasting through a grid of named colliders, and
 * keeps a vertical stack of sheets in Book. Awake seeds Book with FirstSheet plus one instantiated
 * sheet. On each release, Update asks GetCoordinateCell for a column, read from a "Vertical_"
 * collider's name, and a row, read from a "Horizontal_" collider's name offset by its parent
 * sheet's number, then sends CellClick with y * 9 + x. Escape locks input and sends ShowMenu
 * unless GameOver or train is set; these flags change only through SetGameOver and Train.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AddTileComponent : MonoBehaviour
{
    /// <summary>
    /// Rows per sheet, used to offset row numbers by sheet: Horizontal_3 under Sheet_2 gives 3 + (2
    /// - 1) * 12 = 15.
    /// </summary>
    const int NUMBER_HORIZONTAL_LINES_IN_SHEET = 12;
    const float DELAY_TIMER = 0.2f; //задержка в таймере для притормаживания при нажатии на одну точку.
    float timer = 0;
    bool TimerRun;
    Vector3 MouseStartDragPosition;
    Vector3 StartDragPosition;
    bool BlockInput;                    //блокировка ввода
    bool GameOver;
    bool train;
    /// <summary>
    /// Sheets from top to bottom; AddNewSheet places each new sheet relative to the last entry.
    /// </summary>
    public List<Transform> Book;
    public Transform FirstSheet;
    public Transform Sheet;
    public tk2dButton ButtonRewrite;
    GameObject VerticalLines;



    void Awake()
    {
        // Any list assigned in the inspector is replaced here, and FirstSheet must be added before
        // AddNewSheet runs because AddNewSheet reads Book[Book.Count - 1].
        Book = new List<Transform>();
        Book.Add(FirstSheet);
        Book.Add(AddNewSheet());

        VerticalLines = GameObject.Find("VerticalColliders");
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!GameOver && !train)
            {
                LockInput();
                SendMessage("ShowMenu", SendMessageOptions.DontRequireReceiver);
            }
        }

        // While locked, no clicks are handled and the press timer is reset every frame; Escape is
        // still checked above.
        if (BlockInput)
        {
            timer = 0f;
            TimerRun = false;
            return;
        }

        if (TimerRun)
        {
            timer += Time.deltaTime;
        }

        if (Input.GetMouseButtonDown(0))
        {
            TimerRun = true;
            MouseStartDragPosition = Input.mousePosition;
            StartDragPosition = transform.position;
        }

        if (Input.GetMouseButtonUp(0))
        {
                int x;
                int y;
                GetCoordinateCell(out x, out y);
                // A cell needs both a vertical and a horizontal collider under the click.
                if (x != -1 && y != -1)
                {
                    // Assumes nine columns: column 4 on row 15 sends 15 * 9 + 4 = 139.
                    SendMessage("CellClick", y * 9 + x, SendMessageOptions.DontRequireReceiver);
                }
            
        }
        if (Input.GetMouseButtonUp(0))
        {
            timer = 0f;
            TimerRun = false;
        }
    }
    void GetCoordinateCell(out int NumberVertical, out int NumberHorizontal)
    {
        NumberVertical = -1;
        NumberHorizontal = -1;
        // RaycastAll returns every collider along the ray, so a cell needs overlapping vertical
        // and horizontal colliders; fewer than two hits leaves both results at -1.
        RaycastHit[] hit = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));
        if (hit.Length > 1)
        {
            foreach (RaycastHit h in hit)
            {
                if (h.transform.name.Contains("Vertical_"))
                {
                    // Remove(0, 9) strips the nine characters of "Vertical_", so "Vertical_4"
                    // yields 4; with several matching hits, the last one wins.
                    NumberVertical = int.Parse(h.transform.name.Remove(0, 9));//тк в именах коллайдеров сохранены их позиции, то можно регенирировать сетку ввода.
                }
                if (h.transform.name.Contains("Horizontal_"))
                {
                    // Remove(0, 11) strips "Horizontal_" and Remove(0, 6) strips "Sheet_" from the
                    // parent's name; int.Parse throws if either remainder is not a number.
                    NumberHorizontal = int.Parse(h.transform.name.Remove(0, 11)) + (int.Parse(h.transform.parent.name.Remove(0, 6)) - 1) * NUMBER_HORIZONTAL_LINES_IN_SHEET;
                }

            }

        }
    }
    Transform AddNewSheet()
    {
        // The new sheet sits 1050 units below and 1 unit behind the last sheet in Book, aligned in
        // x with FirstSheet.
        var newSheet = Instantiate(Sheet.gameObject, new Vector3(FirstSheet.transform.position.x, Book[Book.Count - 1].transform.position.y - 1050, Book[Book.Count - 1].transform.position.z + 1), Quaternion.identity) as GameObject;
        // Book does not yet hold this sheet, so the name matches its 1-based place once added:
        // with only FirstSheet present, it becomes Sheet_2.
        newSheet.transform.name = "Sheet_" + (Book.Count + 1);
        newSheet.transform.parent = transform;
        return newSheet.transform;
    }
    void RemoveLastSheet()
    {
    }

    /// <summary>
    /// The two unlocks differ: UnlockTrainInput leaves ButtonRewrite disabled, while UnLockInput
    /// enables it again.
    /// </summary>
    void LockInput()
    {
        BlockInput = true;
        ButtonRewrite.enabled = false;
    }
    void UnlockTrainInput()
    {
        BlockInput = false;
    }
    void UnLockInput()
    {
        BlockInput = false;
        ButtonRewrite.enabled = true;
    }

    void SetGameOver(bool g)
    {
        GameOver = g;
    }

    void Train(bool t)
    {
        train = t;
    }
}

public class Hints
{
    public int pid;
    public Cuple cuple;
    public Hints(int pid, Cuple cup)
    {
        cuple = cup;
        this.pid = pid;
    }
}

public class Point
{
    public int X;
    public int Y;

    public Point()
    {
    }

    public Point(int x, int y)
    {
        X = x;
        Y = y;
    }
}
