/*
 * Keeps the grid of a number-pairing game as a static list of rows, each holding up to nine
 * digits, with -1 marking a struck cell, and applies player actions to it. MathCore receives input
 * and starter events and checks a chosen pair by position and value. It strikes valid pairs,
 * removes rows that became fully struck, appends the surviving numbers on a rewrite, and reports
 * each change through its static events. Its History records each strike, rewrite and row removal
 * so undo can be replayed, and Save/Load persist the grid and the history actions to PlayerPrefs.
 * Prompter follows the same input events to keep the player's path and compare it with a stored
 * hint path, asking its ScanCore for a new path once the player has left it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

#region Класс ядро математической составляющей игры, отвечает за проверку пар и вычеркивание, дополнительная проверка (встроенная) пар по правилам, а также вычеркивания полных линий и их удаление
/// <summary>
/// All grid state lives in the static MapGame, so the static helpers below read whichever grid the
/// last BeginGame, Load or Cancel installed.
/// </summary>
public class MathCore : MonoBehaviour
{
	private int TurnLeft;
	/// <summary>
	/// Load and ReWriteNumber fill a row to nine cells before starting the next one.
	/// </summary>
	private static List<List<int>> MapGame = new List<List<int>>();
	private History history = new History();

    #region Декларация ивентов
    public static event Action<Cuple, bool> EraseCuple;
	public static event Action<int> EraseLine;
	public static event Action<int> PaintNumber;
    public static event Action<bool> GameEnd;
    public static event Action<int, int, List<int>> UndoDelete;
    public static event Action<int, int> UndoReWrite;
    public static event Action<int, int, int> UndoStrikeOut;
    public static event Action<List<List<int>>> LoadMap;
    public static event Action NoNGraphicsUndoRewrite;
    public static event Action< int, int > RestorationCuple;
    #endregion

    #region Подписка ивентов на делегаты и обратно
    void Awake()
	{
		TestGameStarter.starter += BeginGame;
		UserInput.EraseCuple += StrikeOutCuple;
        UserInput.CallRewrite += ReWrite;
        UserInput.CallUndo += Cancel;
        TestGameStarter.Save += Save;
        TestGameStarter.Load += Load;
	}

    void Start()
    {
        // += copies the handlers these MathCore events hold at this moment into History's events,
        // so a listener that subscribes to them after Start is not reached by History's calls.
        history.delete += UndoDelete;
        history.rewrite += UndoReWrite;
        history.write += UndoStrikeOut;
        history.CommonUndoRewrite += NoNGraphicsUndoRewrite;
        history.RestorationCuple += RestorationCuple;
    }

    void OnDestroy()
	{
		TestGameStarter.starter -= BeginGame;
		UserInput.EraseCuple -= StrikeOutCuple ;
        UserInput.CallRewrite -= ReWrite;
        UserInput.CallUndo -= Cancel;
        TestGameStarter.Save -= Save;
        TestGameStarter.Load -= Load;

		history.delete -= UndoDelete;
        history.rewrite -= UndoReWrite;
        history.write -= UndoStrikeOut;
        history.CommonUndoRewrite -= NoNGraphicsUndoRewrite;
        history.RestorationCuple -= RestorationCuple;
	}
    #endregion

    #region Дейктвия при сохранении, загрузке и начале игры

    //Метод загрузки
    void Load()
    {
        int i, j;
        string s;
        string MapMemory;
        string[] k;
        string[] l;
        // The save is one string: the grid as one character per cell, then one '/'-separated
        // record per history action (see Save).
        k = PlayerPrefs.GetString("MathCore").Split('/');
        
        MapGame.Clear();
        MapGame.Add(new List<int>());
        //Считка карты
        for( i = 0; i < k[ 0 ].Length; i++ )
        {
            // A row closes at nine cells, so the tenth character starts a new row; e.g.
            // "123456789-2" gives a full first row and a second row [-1, 2].
            if( MapGame[ MapGame.Count - 1 ].Count == 9 )
            {
                s = k[ 0 ].Substring( i, 1 );
                int value;

                if (s != "-")
                {
                    // Each cell is read as a single character, so a stored value must be one
                    // digit; '-' stands for a struck cell.
                    value = int.Parse(s);
                }
                else
                {
                    value = -1;
                }

                MapGame.Add( new List< int >() );
                MapGame[ MapGame.Count - 1 ].Add( value );
            }
            else
            {
                s = k[ 0 ].Substring(i, 1);
                int value;

                if (s != "-")
                {
                    value =  int.Parse(s);
                }
                else
                {
                    value = -1;
                }
                MapGame[ MapGame.Count - 1 ].Add( value );
            }
        }
        // Rebuilds the grid as text only for the log line below; struck cells show as -1 here, not
        // '-'.
        MapMemory = string.Empty;
        for( i = 0; i < MapGame.Count; i++ )
        {
            for( j = 0; j < MapGame[ i ].Count; j++ )
            {
                MapMemory += MapGame[ i ][ j ].ToString();
            }
        }
        Debug.Log( MapMemory );
        // History is reset before the saved actions are appended, so they replace the current
        // actions rather than extend them.
        history.NewHistory();
        //Считка истории
        for( i = 1; i < k.Length; i++ )
        {
            // Each record holds six integers: row and column of both points, then the two numbers
            // stored with that action.
            l = k[ i ].Split( '|' );
            int frX, frY, scX, scY, firstNumber, secondNumber;
            frX = int.Parse( l[ 0 ] );
            frY = int.Parse( l[ 1 ] );
            scX = int.Parse( l[ 2 ] );
            scY = int.Parse( l[ 3 ] );

            firstNumber = int.Parse( l[ 4 ] );
            secondNumber = int.Parse( l[ 5 ] );

            HistoryCuple historyCuple = new HistoryCuple();
            historyCuple.cuple = new Cuple( frX, frY, scX, scY );
            historyCuple.FirstNumber = firstNumber;
            historyCuple.SecondNumber = secondNumber;

            history.ActionsHistory.Add( historyCuple );
        }
        // Raised only after grid and history are both rebuilt, so listeners draw the restored
        // grid.
        LoadMap( MapGame );
    }
        //Метод сохранения
	void Save()
    {
        //Запись карты
        string value = string.Empty;
        int i, j, g;
        for( i = 0; i < MapGame.Count; i++ )
        {
            for( j = 0; j < MapGame[ i ].Count; j++ )
            {
                // Struck cells are written as '-', the marker Load turns back into -1.
                if( MapGame[i][j] != -1 )
                {
                    value += MapGame[ i ][ j ].ToString();
                }
                else
                {
                    value += "-";
                }
            }
        }
        //Конец записи карты
        for ( g = 0; g < history.ActionsHistory.Count; g++ )
        {
            // Load splits on '/' first and then on '|', so the record fields must keep this order:
            // x1, y1, x2, y2, then the two numbers.
            value = value + "/" + history.ActionsHistory[ g ].cuple.FirstPoint.X
            + "|" + history.ActionsHistory[ g ].cuple.FirstPoint.Y
            + "|" + history.ActionsHistory[ g ].cuple.SecondPoint.X
            + "|" + history.ActionsHistory[ g ].cuple.SecondPoint.Y
            + "|" + history.ActionsHistory[ g ].FirstNumber
            + "|" + history.ActionsHistory[ g ].SecondNumber;
        }
        PlayerPrefs.SetString( "MathCore", value );
        PlayerPrefs.Save();
    }
        //Метод предваряющий начало игры, сбрасывает все данные
	void BeginGame( MissionHandler handler )
    {
        // Clearing history first keeps undo from reaching into a previous game.
        history.NewHistory();
        MapGame = new List<List<int>>();
		for(int i =0; i < handler.BeginMap.Count; i++)
        {
            // AddRange copies the int values, so striking cells later leaves the mission's
            // BeginMap lists unchanged.
            MapGame.Add( new List< int >() );
            MapGame[ i ].AddRange( handler.BeginMap[ i ] );
        }
            
		TurnLeft = handler.CountTry;
	}
    #endregion

    #region Процесс зачеркивания
    void StrikeOutCuple( Cuple cuple )
    {
        if(!ValidateRules( MapGame, cuple ) )
		{
			// A rejected pair is still reported, with false, so listeners can react; nothing is
			// recorded and the grid stays unchanged.
			EraseCuple(cuple,false);
			return;
        }

        // History and score read the cells before they are set to -1, since both need the original
        // values; e.g. striking 3 and 7 adds 10 to the score.
        history.AddCuple( Cuple.Clone( cuple ), MapGame[ cuple.FirstPoint.X ][ cuple.FirstPoint.Y ], MapGame[ cuple.SecondPoint.X ][ cuple.SecondPoint.Y ]  );
        ManagerScore.PlusScore(MapGame[cuple.FirstPoint.X][cuple.FirstPoint.Y] + MapGame[cuple.SecondPoint.X][cuple.SecondPoint.Y]);
        MapGame[ cuple.FirstPoint.X ][ cuple.FirstPoint.Y ] = -1;
        MapGame[ cuple.SecondPoint.X ][ cuple.SecondPoint.Y ] = -1;

        EraseCuple(cuple, true);

        // Row removal runs after EraseCuple, so listeners see the strike before any EraseLine for
        // the same move.
        TryDeleteLines(cuple,ref MapGame);

        // Only row removal can empty the grid, which raises GameEnd with true.
        if( MapGame.Count == 0 )
        {
            GameEnd( true );
        }
    }

    /// <summary>
    /// Перезаполняет карту если это возможно
    /// </summary>
    void ReWrite()
    {
        // Outside story mode a rewrite is refused only when the grid would overflow; in story mode
        // it is also refused when Indicator.MovesCount is -1, and then || stops before
        // ReWriteNumber touches the grid.
        if(TestGameStarter.ModePlay != PlayMode.Story )
        {
            if( !ReWriteNumber( ref MapGame ) )
            {
                GameEnd( false );
            }
        }
        else
        {
            if( Indicator.MovesCount == -1 || !ReWriteNumber( ref MapGame ) )
            {
                GameEnd( false );
            }
        }
    }
    void Cancel()
    {
        // Undo receives the current grid and returns the one to use; the static field is replaced,
        // so later static reads see the restored grid.
        MapGame = history.Undo(MapGame);
    }

    public static int GetLenghtMap()
    {
        // Returns the zero-based index of the last cell in reading order, with 9 cells per full
        // row; 3 rows with 4 cells in the last give 2*9+3 = 21. Throws if the map has no rows.
        return (MapGame.Count- 1)*9 + MapGame[MapGame.Count-1].Count-1;
    }

    public static bool CheckCellNotStrike( int x, int y )
    {
        // Returns true for a cell still holding a number; indices are not checked, so a cell
        // outside the grid throws.
        if( MapGame[ x][ y ] == -1 )
            return false;
        else
            return true;
    }
    #endregion
    public static List<List<int>> GetCurrentGameMap()
    {
        // Each row is copied, so callers can change the returned lists without touching the live
        // grid.
        List<List<int>> MapIn = new List<List<int>>();
        int i = 0;
        foreach( List< int > list in MapGame )
        {
            MapIn.Add( new List< int >() );
            MapIn[ i ].AddRange( list );
            i++;
        }
        return MapIn;
    }

    #region Процесс перезаполнения карты
    bool ReWriteNumber(ref List<List<int>> GameMap)
	{
        // The rewrite is recorded with the last cell's row and column before anything is appended;
        // e.g. rows of 9 and 4 cells give (1, 3).
        history.AddRewrite( GameMap.Count - 1, GameMap[ GameMap.Count - 1 ].Count - 1 );
        //Проихоходит сбор всех уцелевших чисел на карте в помещение их в список
        List< int > NumbersForRewrite = new List<int>();
        // Survivors are gathered in reading order, row by row and left to right, and are appended
        // in that same order.
        for(int i = 0; i < GameMap.Count; i++)
		{
			for(int j = 0; j < GameMap[i].Count; j++)
			{
				if(GameMap[i][j] == -1)
					continue;
				
				NumbersForRewrite.Add(GameMap[i][j]);
			}
        }

        //В данном цикле собранные числа по порядку дописываются в конец карты
        for(int i = 0; i < NumbersForRewrite.Count; i ++)
		{
			// The last row is topped up to nine before a new row opens; e.g. a last row of 4 cells
			// and 7 survivors puts 5 into that row and starts a new row with 2.
			if(GameMap[GameMap.Count - 1].Count == 9)
			{
				GameMap.Add(new List<int>());
                // Opening a 13th row stops the rewrite and returns false; numbers appended so far
                // and the new empty row stay in the grid.
                if(GameMap.Count == 13)
                {
                    return false;
                }
				GameMap[GameMap.Count-1].Add(NumbersForRewrite[i]);
				// PaintNumber is raised once per appended number, in the order the numbers were
				// added.
				PaintNumber(NumbersForRewrite[i]);
			}
			else
			{
                GameMap[GameMap.Count - 1].Add(NumbersForRewrite[i]);
				PaintNumber(NumbersForRewrite[i]);
            }
        }
        return true;
	}
    #endregion

    #region Процесс удаления линии
    /// <summary>
    /// The parameter shadows the static field and is passed by ref, so removals change the grid the
    /// caller passed. Returns true when at least one row was removed.
    /// </summary>
    bool TryDeleteLines(Cuple cuple, ref List<List<int>> MapGame)
	{
		// Both points in one row: only that row can have become fully struck.
		if(cuple.FirstPoint.X == cuple.SecondPoint.X)
		{
			if(CheckLineToDelete(cuple.FirstPoint.X, ref MapGame))
			{
				// History gets the row index and its length before the row is removed.
				history.DeleteLine(cuple.FirstPoint.X, MapGame[cuple.FirstPoint.X].Count );
                MapGame.Remove(MapGame[cuple.FirstPoint.X]);
				EraseLine(cuple.FirstPoint.X);
                // With one row left it sits at index 0, where CheckLineToDelete also accepts a row
                // shorter than nine, so a fully struck remainder is removed too and the grid
                // becomes empty.
                if(MapGame.Count == 1)
                {
                    if(CheckLineToDelete(0, ref MapGame))
                    {
                        history.DeleteLine( 0, MapGame[ 0 ].Count );
                        MapGame.Remove( MapGame[0] );
                        EraseLine( 0 );
                    }
                }
                return true;
			}
		}
		else
		{
            // Points in different rows: the first point's row is checked first, with its recorded
            // length fixed at nine.
            if (CheckLineToDelete(cuple.FirstPoint.X, ref MapGame))
            {
                history.DeleteLine(cuple.FirstPoint.X, 9);
                MapGame.Remove(MapGame[cuple.FirstPoint.X]);
                EraseLine(cuple.FirstPoint.X);
                // Removing a row moves every later row up by one, so SecondPoint.X - 1 is the
                // second point's row when it came after the first; e.g. rows 2 and 3 struck
                // together leave the second row at index 2.
                if (CheckLineToDelete(cuple.SecondPoint.X - 1, ref MapGame))
                {
                    history.DeleteLine(cuple.SecondPoint.X - 1, MapGame[0].Count);
                    MapGame.Remove(MapGame[cuple.SecondPoint.X - 1]);
                    EraseLine(cuple.SecondPoint.X - 1);
                    if (MapGame.Count == 1)
                    {
                        if (CheckLineToDelete(0, ref MapGame))
                        {
                            history.DeleteLine(0, MapGame[0].Count);
                            MapGame.Remove(MapGame[0]);
                            EraseLine(0);
                        }
                    }
                }
                return true;
            }
            else if (CheckLineToDelete(cuple.SecondPoint.X, ref MapGame))
            {
                history.DeleteLine(cuple.SecondPoint.X, 9);
                MapGame.Remove(MapGame[cuple.SecondPoint.X]);
                EraseLine(cuple.SecondPoint.X);
                if (MapGame.Count == 1)
                {
                    if (CheckLineToDelete(0, ref MapGame))
                    {
                        history.DeleteLine(0, MapGame[0].Count);

                        MapGame.Remove(MapGame[0]);
                        EraseLine(0);
                    }
                }
                return true;
            }
        }
		return false;
	}

    // проверка линии на предмет зачеркнутости всех символов
	bool CheckLineToDelete(int Line, ref List<List<int>> MapGame)
	{
        // Rows shorter than nine are kept unless they are at index 0; an empty row passes, since
        // the loop finds no live cell.
        if (MapGame[ Line ].Count < 9 && Line != 0 )
            return false;
        for( int i = 0; i < MapGame[ Line ].Count; i++ )
		{
            if( MapGame[ Line ][ i ] != -1 )
                return false;
		}
		return true;
    }
#endregion

	#region Проверка на соблюдение правил
	bool ValidateRules(List<List<int>> GameMap, Cuple cuple)
	{
		// The scans below walk backwards from the point named FirstPoint after this Reverse, so
		// SecondPoint must come before it to match.
		cuple = cuple.Reverse ();
		bool RowMove = false, ColumnMove = false;
		//Сначала проверка по вертикали в одном столбце
		if(cuple.FirstPoint.Y == cuple.SecondPoint.Y)
		{
			// Going up from FirstPoint, the pair matches only if every cell between them is
			// struck; the first live cell met ends the scan with no match.
			for(int i = cuple.FirstPoint.X - 1; i >= 0; i--)
			{
				if(i == cuple.SecondPoint.X)
				{
					RowMove = true;
					break;
				}
				else if(GameMap[i][cuple.FirstPoint.Y] != -1)
				{
					break;
				}
			}
		}
		//или проверка по порядку чисел, в том числе через несколько строк
		if(!RowMove)
		{
			// Otherwise walk backwards in reading order: left along FirstPoint's row, then along
			// each earlier row from its end. The pair matches if SecondPoint is reached before any
			// live cell; e.g. (1,0) and (0,8) are neighbours across the row break.
			int fromY = cuple.FirstPoint.Y;
			bool isEnd = false;
			for(int i = cuple.FirstPoint.X; i >= 0; i--)
			{
				for(int j = fromY - 1; j >= 0; j--)
				{
                    if (i == cuple.SecondPoint.X && j == cuple.SecondPoint.Y)
                    {
                        ColumnMove = true;
                        isEnd = true;
                        break;
                    }
                    else if (GameMap[i][j] != -1)
                    {
                        ColumnMove = false;
                        isEnd = true;
                        break;
                    }
				}
				if(isEnd)
					break;

				// Rows above FirstPoint's row are scanned from column 8, the last column of a full
				// row.
				fromY = 9;
			}
		}

		if( RowMove || ColumnMove )
        {
            // Values match when they are equal or sum to ten, e.g. 4 and 4, or 3 and 7.
            if ( GameMap[ cuple.FirstPoint.X ][ cuple.FirstPoint.Y ] == GameMap[ cuple.SecondPoint.X][ cuple.SecondPoint.Y ] 
            || GameMap[ cuple.FirstPoint.X ][ cuple.FirstPoint.Y ] + GameMap[ cuple.SecondPoint.X][ cuple.SecondPoint.Y ] == 10 )
        
            {
                // Two struck cells are equal (-1 and -1), so this check is still needed after the
                // value test.
                if( GameMap[ cuple.FirstPoint.X ][ cuple.FirstPoint.Y ] == -1 
                || GameMap[ cuple.SecondPoint.X ][ cuple.SecondPoint.Y ] == -1 )
                {
                    return false;
                }
                return true;
            }
		}
		return false;
	}
	#endregion
}
#endregion

#region Путь для подсказки
/// <summary>
/// ScanCore on the same object supplies new hint paths through its Complete event.
/// </summary>
[RequireComponent(typeof(ScanCore))]
public class Prompter : MonoBehaviour
{
	public TestGameStarter manager;
    /// <summary>
    /// Sends Back when no path exists, Rewrite when the next step is the rewrite marker, and Cuple
    /// otherwise.
    /// </summary>
    public static event Action< PrompterOrder, Cuple > DrawHint;

    /// <summary>
    /// The full hint path from the game start: Road's steps followed by the steps still to play,
    /// with a rewrite step stored as Cuple(-1,-1,-1,-1).
    /// </summary>
    private List<Cuple> BaseHint;
    /// <summary>
    /// True while Road is a prefix of BaseHint, so the next hint is simply BaseHint[Moves].
    /// </summary>
    private bool Validate = true;
    private int RewriteCount;
    /// <summary>
    /// Equals Road.Count; Forward and Back change both together, which the BaseHint[Moves] lookups
    /// rely on.
    /// </summary>
    private int Moves;
    Hints NextHint;
    List< Cuple > Road;
    ScanCore scan;
    bool BackStrikeSecondMassage;

    #region Ивент подписка
    void Awake()
    {
        TestGameStarter.starter += BeginGame;
        UserInput.CallUndo += Back;
        MathCore.EraseCuple += ForwardEraseCuple;
        UserInput.CallRewrite += ReWrite;
        ScanCore.Complete += ModifyHintList;
        UserInput.TakeHint += GetHint;
        TestGameStarter.Save += Save;
        TestGameStarter.Load += Load;

        scan = GetComponent< ScanCore >();
        Road = new List< Cuple >();
    }

    void OnDestroy()
    {
        TestGameStarter.starter -= BeginGame;
        UserInput.CallUndo -= Back;
        MathCore.EraseCuple -= ForwardEraseCuple;
        UserInput.CallRewrite -= ReWrite;
        ScanCore.Complete -= ModifyHintList;
        UserInput.TakeHint -= GetHint;
        TestGameStarter.Save -= Save;
        TestGameStarter.Load -= Load;
    }
    #endregion

    #region Работа с прогрессом игрока, его историей
    public void  ReWrite()
    {
        // A rewrite enters the path as the marker Cuple(-1,-1,-1,-1), the same value the hint path
        // uses for a rewrite step.
        Forward( new Cuple( -1, -1, -1, -1 ) );

    }

    void BeginGame( MissionHandler handler )
    {
        Moves = 0;
        // A copy, so a new path searched during play never overwrites the mission's own hints.
        BaseHint = new List< Cuple >( handler.Hints );
        Road.Clear();
        Validate = true;
        BackStrikeSecondMassage = false;
    }

    //Вызывается при каждом ходе игрока
    void Forward( Cuple cup )
    {
        Moves++;
        Road.Add( Cuple.Clone( cup ) );
        // The road stays valid only while every step so far matches the stored hint path from its
        // start; a road longer than the path has left it.
        for ( int i = 0; i < Road.Count; i++ )
        {
            if ( i < BaseHint.Count && BaseHint[ i ].Equals( Road[ i ] ) )
                Validate = true;
            else
            {
                Validate = false;
                break;
            }
        }
    }

    void Back()
    {
        // Undo with no moves leaves Road and Validate unchanged.
        if( Moves > 0 )
            Moves--;
        else
            return;
        Road.RemoveAt( Road.Count - 1 );
        if (Road.Count > 0)
        {
            for (int i = 0; i < Road.Count; i++)
            {
                if (i < BaseHint.Count && BaseHint[i].Equals(Road[i]))
                    Validate = true;
                else
                {
                    Validate = false;
                    break;
                }
            }
        }
        else
        {
            // An empty road is a prefix of any path.
            Validate = true;

        }
    }
#endregion

    #region Работа с подсказками
    //Метод инициализации новой подсказки
    void ModifyHintList( List< Cuple > NewWay )
    {
        // An empty path means the scan found none: DrawHint gets Back, and the input locked by
        // GetHint is released.
        if( NewWay.Count == 0 )
        {
            DrawHint( PrompterOrder.Back, new Cuple() );
            UserInput.LockInput( false );
            return;
        }
        Validate = true;
        // The new path is joined after the moves already made, so BaseHint[Moves] is the first
        // step of the new path.
        BaseHint.Clear();
        foreach ( Cuple cup in Road )
        {
            BaseHint.Add( Cuple.Clone( cup ) );
        }
        foreach ( Cuple cup in NewWay )
        {
            BaseHint.Add( Cuple.Clone( cup ) );
        }

        if( BaseHint[ Moves ].Equals( new Cuple( -1, -1, -1, -1 ) ) )
        {
            DrawHint( PrompterOrder.Rewrite, BaseHint[ Moves ] );
        }
        else
        {
            DrawHint( PrompterOrder.Cuple, BaseHint[ Moves ] );
        }

        UserInput.LockInput( false );

    }

    //Метод вызова сканирования
    public void GetHint()
    {
        // Input stays locked until a hint is handled; when a scan starts, ModifyHintList releases
        // it once ScanCore completes.
        UserInput.LockInput( true );
        if ( !Validate )
        {
            // Off the stored path a new one is searched, passing Indicator.MovesCount in story
            // mode and 5 otherwise.
            if( TestGameStarter.ModePlay == PlayMode.Story )
                scan.StartGetHintProcess( Indicator.MovesCount );
            else
                scan.StartGetHintProcess( 5 );
        }
        else
        {
            // On the path the next step is shown directly; once Moves reaches the path's end,
            // nothing is drawn.
            if ( Moves < BaseHint.Count )
            {
                if ( BaseHint[ Moves ].Equals( new Cuple( -1, -1, -1, -1 ) ) )
                    DrawHint( PrompterOrder.Rewrite, BaseHint[ Moves ] );
                else
                    DrawHint( PrompterOrder.Cuple, BaseHint[ Moves ] );
            }
            UserInput.LockInput( false );
        }
    }
    #endregion

    //Метод сохранения подсказки и пройденного игроком пути
    void Save()
    {
        // The leading "r" fills slot 0 of the '/' split, which Load skips by starting at index 1;
        // each later slot is "x1|y1|x2|y2".
        string Acum = "r";
        int i, j;
        for( i = 0; i < BaseHint.Count; i++ )
        {
            Acum += "/" + BaseHint[ i ].FirstPoint.X + "|" + BaseHint[ i ].FirstPoint.Y + "|" + BaseHint[ i ].SecondPoint.X + "|" + BaseHint[ i ].SecondPoint.Y;
        }
        PlayerPrefs.SetString( "BaseHint", Acum );
        PlayerPrefs.Save();


        Acum = "r";
        for( j = 0; j < Road.Count; j++ )
        {
            Acum += "/" + Road[ j ].FirstPoint.X + "|" + Road[ j ].FirstPoint.Y + "|" + Road[ j ].SecondPoint.X + "|" + Road[ j ].SecondPoint.Y;
        }
        PlayerPrefs.SetString( "Road", Acum );
        // Validate and Moves are stored too, so a load resumes the prefix comparison without
        // recomputing it.
        PlayerPrefs.SetInt( "PrompterValidate", Validate ? 1 : 0 );
        PlayerPrefs.SetInt( "PrompterMoves", Moves );
        PlayerPrefs.Save();
    }

    void Load()
    {
        int i, j;
        // A missing key gives an empty string, whose split has a single slot, so the list stays
        // empty.
        string initial = PlayerPrefs.GetString( "BaseHint", string.Empty );
        string[] input = initial.Split( '/' );
        BaseHint = new List< Cuple >();
        for ( i = 1; i < input.Length; i++ )
        {
            string[] input2 = input[ i ].Split( '|' );
            int a, b, c, d;
            a = int.Parse( input2[ 0 ] );
            b = int.Parse( input2[ 1 ] );
            c = int.Parse( input2[ 2 ] );
            d = int.Parse( input2[ 3 ] );

            Cuple cup = new Cuple( a, b, c, d );
            BaseHint.Add( cup );
        }

        initial = PlayerPrefs.GetString( "Road", string.Empty );
        input = initial.Split( '/' );
        Road.Clear();
        for ( j = 1; j < input.Length; j++ )
        {
            string[] input2 = input[ j ].Split( '|' );
            int a, b, c, d;
            a = int.Parse( input2[ 0 ] );
            b = int.Parse( input2[ 1 ] );
            c = int.Parse( input2[ 2 ] );
            d = int.Parse( input2[ 3 ] );

            Cuple cup = new Cuple( a, b, c, d );
            Road.Add( cup );
        }
        // GetInt returns 0 for a missing key, so Validate then loads as false and the next hint
        // request starts a scan.
        Validate = PlayerPrefs.GetInt( "PrompterValidate" ) == 1;
        Moves = PlayerPrefs.GetInt( "PrompterMoves" );
    }

	void ForwardEraseCuple( Cuple cuple,bool b )
    {
        // Only accepted strikes enter the road; pairs reported with false are ignored.
        if( b )
            Forward( cuple );
    }
}

#endregion
