/*
 * Runs the game flow for story and survival modes. It reacts to the UserInput Win, Lose and Pause
 * events and to ScanCore.CompleteGame, and it broadcasts the static starter, Save, Load and
 * RequestClear events to the rest of the scene. In survival mode ScanCore builds the next puzzle
 * while the current one is played, and the HaveSolution flag lets a level start only after the
 * puzzle is ready and the player has won. Survival progress is written to PlayerPrefs when leaving
 * for the start screen and is read back, then cleared, in Start.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using System.Threading;

public enum PlayMode
{
	Surival,
	Story
}

public class TestGameStarter : MonoBehaviour {

	public ScanCore score;
	/// <summary>
	/// Last story stage; NextStage returns to the stage choice instead of going past it, and
	/// Level48Load uses it.
	/// </summary>
	public const int MAXSTAGE = 48;

	public CongratulationMenu WinMenu;
	public EscMenu Esc;
	public GameOverMenu GameOver;
	public NextLevelSurvival NextLevelSurvival;	

	/// <summary>
	/// A finished survival puzzle held until the player wins the current level.
	/// </summary>
	MissionHandler BuffNextHealder;
	/// <summary>
	/// The survival level being played, kept for RestartMission and written under "CurrentBegin" by
	/// MainMenu.
	/// </summary>
	MissionHandler CurrentSurvivalhandler;
	int CurrentLevelToLoad = 1;
	/// <summary>
	/// Meeting flag for the survival hand-off: whichever comes first, a finished puzzle or a win,
	/// sets it true, and the second starts the level. It starts true so the first generated puzzle
	/// plays at once.
	/// </summary>
	bool HaveSolution = true;
	public tk2dSpriteAnimator Wait;

	public CameraManipulator Cam;

	public AskTrain train;

	/// <summary>
	/// Replays left in survival; above zero, RestartMission replays CurrentSurvivalhandler instead
	/// of resetting, and MainMenu saves progress.
	/// </summary>
	int Coint = 0;
	bool pause = false;
	/// <summary>
	/// Set by Lose so RestartMission hides the game-over menu.
	/// </summary>
	bool gm = false;
	public PlayMode mode;
	/// <summary>
	/// Static copy of mode set in Awake, read by other components such as AskTrain and CancelPaint.
	/// </summary>
	public static PlayMode ModePlay = PlayMode.Surival;
	public static event Action<MissionHandler> starter;
	public static event Action Save;
	public static event Action Load;

	public static event Action RequestClear;

	void Awake(){
		// -1 is Unity's never-sleep value, so the screen stays on during play.
		Screen.sleepTimeout = -1;
		ModePlay = mode;
		UserInput.Win += Win;
		UserInput.Lose += Lose;
		UserInput.Pause += Pause;
		ScanCore.CompleteGame += StartMission;
		BuffNextHealder = new MissionHandler ();
	}

	void OnDestroy(){
		UserInput.Win -= Win;
		UserInput.Lose -= Lose;
		UserInput.Pause -= Pause;
		ScanCore.CompleteGame -= StartMission;
	}

	// Use this for initialization
	void Start () {

		// Story mode opens on the stage choice with input in the ChoiceStage state; survival mode
		// either restores a saved run or starts a fresh one.
		if (mode == PlayMode.Story)
		{
			Cam.Setup();
			UserInput.SetChoiceStage();
		}
		if (mode == PlayMode.Surival) 
		{
			// HaveSave is 1 only when MainMenu left a survival run with its progress saved.
			if (PlayerPrefs.GetInt ("HaveSave") == 1) {
				Clock.Pause (false);
				CurrentSurvivalhandler = LoadMh("CurrentBegin");

				SurvivalLevel.Deep = PlayerPrefs.GetInt ("SurvivalDeep");
				SurvivalLevel.Strike = PlayerPrefs.GetInt ("SurvivalPoint");
				SurvivalLevel.Row = PlayerPrefs.GetInt ("SurvivalRow");
				SurvivalLevel.Level = PlayerPrefs.GetInt ("SurvivalLevel");
				// Raises Load after the SurvivalLevel counters are restored, so listeners such as
				// CancelPaint read their own saved values.
				Load();

				int trainDone = PlayerPrefs.GetInt("Train", 0);
				string taskSave = PlayerPrefs.GetString("TaskSave", string.Empty);
				var language = PlayerPrefs.GetString("language", string.Empty);
	
				// The save is used once: everything is wiped except the Train, TaskSave and
				// language preferences, which are read first and written back.
				PlayerPrefs.DeleteAll();
				PlayerPrefs.Save();
		
				PlayerPrefs.SetInt("Train", trainDone);
				PlayerPrefs.SetString("TaskSave", taskSave);
				PlayerPrefs.SetString("language", language);

				PlayerPrefs.Save();

				// False so the puzzle ScanCore now builds is buffered, not started, while the
				// restored level is played.
				HaveSolution = false;

				// Level was already advanced when the saved level began, so Level - 1 is the
				// number of the level in play.
				NextLevelSurvival.Show(SurvivalLevel.Level - 1);



				score.SetupAndGetGeme(SurvivalLevel.Deep, 10, SurvivalLevel.Row, 200, SurvivalLevel.Strike);
			}
			else 
			{
				Clock.Pause (false);				
				SurvivalLevel.Reset();
				score.SetupAndGetGeme(SurvivalLevel.Deep, 10, SurvivalLevel.Row, 200, SurvivalLevel.Strike);
			}

		}
	}

	void Win(){

		train.Hide ();

		if (mode == PlayMode.Story) 
		{
			AudioCore.Play("Win");
			WinMenu.Show();
			Clock.Pause(true);
			// Marks the stage complete, saves, and switches the scene object named Level_ plus the
			// stage number.
			SaveAndLoad.LevelComplete(CurrentLevelToLoad);
				SaveAndLoad.Save ();
			GameObject level = GameObject.Find ("Level_" + CurrentLevelToLoad);
			level.GetComponent<Switcher> ().Switch (true);
			
		}
		if (mode == PlayMode.Surival) 
		{
			AudioCore.Play("Win");
			// If the next puzzle is still being generated on thread g, the wait animation shows
			// and HaveSolution is set so CompleteGame starts the puzzle as soon as it arrives;
			// otherwise the puzzle is already buffered.
			if (score.g != null && score.g.ThreadState == ThreadState.Running) 
			{
				Wait.gameObject.SetActive (true);
				Wait.Play ();
				HaveSolution = true;
			} 
			else 
			{
				StartMission(BuffNextHealder);
			}
		}
	}

	void Lose(){

		train.Hide ();

		GameOver.Show();
		Clock.Pause(true);
		gm = true;
	}

	void Pause(){
		
		train.Hide ();

		if (!pause) {
				
				Esc.Show();
		} else {

			Esc.Hide();

		}


		// Each Pause event toggles the escape menu, so pause tracks whether it is shown.
		pause = !pause;
	}

	void RestartMission(){

        // Closes any open pause or game-over menu before restarting.
        if (pause)
        {
            Esc.Hide();
            pause = false;
        }

        if (gm)
        {
            GameOver.Hide();
            gm = false;
        }

        if (mode == PlayMode.Story)
        {
            Clock.Pause(false);
            starter(LibraryMissions.GetMission(CurrentLevelToLoad));
        }

		if (mode == PlayMode.Surival) 
		{
				// With replays left, one is spent to replay the same level with its number shown
				// again; otherwise the run resets to level 1, listeners clear through
				// RequestClear, and a new first puzzle is generated with HaveSolution true so it
				// starts once ready.
				if (Coint > 0)
				{
					Clock.Pause(false);
					Coint--;
					NextLevelSurvival.Show(SurvivalLevel.Level - 1);
					starter(CurrentSurvivalhandler);
				}
				else 
				{
					Clock.Pause(false);
					SurvivalLevel.Reset();
					RequestClear();
					Wait.gameObject.SetActive(true);
					score.SetupAndGetGeme(SurvivalLevel.Deep, 10, SurvivalLevel.Row, 200, SurvivalLevel.Strike);
					HaveSolution = true;
				}
		}
	}

	void StartMission(MissionHandler mh){
		if (mode == PlayMode.Story)
		{
			Clock.Pause(false);
			Cam.Game();
			starter(mh);
		}
		if (mode == PlayMode.Surival) 
		{
			// True when the player is waiting for this puzzle (start of a run, a restart, or a win
			// during generation), so it starts now; otherwise it is held until Win.
			if (HaveSolution) {

				Wait.gameObject.SetActive (false);
				starter (mh);

				CurrentSurvivalhandler = mh;

					HaveSolution = false;
					// Shows the number of the level starting, then advances the counters and
					// begins generating the following puzzle while this one is played. Example: a
					// fresh run shows level 1 and leaves Level at 2.
					NextLevelSurvival.Show(SurvivalLevel.Level);
					SurvivalLevel.NextLevel();

					score.SetupAndGetGeme(SurvivalLevel.Deep, 10, SurvivalLevel.Row, 200, SurvivalLevel.Strike);
			}
			else
			{
				HaveSolution = true;
				BuffNextHealder = mh;
			}
		}

	}





	// Update is called once per frame
	void Update () {
		if (mode == PlayMode.Story){
			if (Cam.state == GameState.ChoiceStage){
				if (Input.GetKeyUp (KeyCode.Escape)) {
				}
			}
		}
	}

	void NextStage(){
		if (mode == PlayMode.Story)
		{
			// After the last stage the player goes back to the stage choice.
			if (CurrentLevelToLoad < MAXSTAGE ) 
			{
					Clock.Pause(false);
					CurrentLevelToLoad ++;
					WinMenu.Hide();
					StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
			}
			else 
			{
				MainMenu();
			}
		}
	}

	void MainMenu(){

		if (mode == PlayMode.Story) 
		{
			Clock.Pause(true);
			Cam.Mission();
			WinMenu.Hide();			
			Esc.Hide();
			pause = false;
			GameOver.Hide();
			UserInput.SetChoiceStage();
		}

		
		if (mode == PlayMode.Surival) 
		{

			// Progress is kept when leaving from the pause menu or with replays left; leaving
			// otherwise clears the save flag, so the next survival start begins a new run.
			if (pause || Coint > 0){

                // Menu input is off while the save is written and turned back on afterwards.
                GameOver.DisableInput();

                Esc.DisableInput();

                // Raises Save so listeners such as CancelPaint write their own state.
                Save();

                SaveMh(CurrentSurvivalhandler, "CurrentBegin");

                PlayerPrefs.SetInt("SurvivalDeep", SurvivalLevel.Deep);
                PlayerPrefs.SetInt("SurvivalPoint", SurvivalLevel.Strike);
                PlayerPrefs.SetInt("SurvivalRow", SurvivalLevel.Row);
                PlayerPrefs.SetInt("SurvivalLevel", SurvivalLevel.Level);

                PlayerPrefs.SetInt("HaveSave", 1);

                PlayerPrefs.Save();

                GameOver.EnableInput();

                Esc.EnableInput();
            }
            else
            {
                PlayerPrefs.SetInt("HaveSave", 0);
                PlayerPrefs.Save();

                GameOver.EnableInput();

                Esc.EnableInput();
            }

            Application.LoadLevel("StartScreen");
			
		}
	}

	/// <summary>
	/// Parses the string SaveMh writes: map cells at one character each, '-' for -1, in rows of
	/// nine; then '/' and CountTry; then one '/'-separated hint per x1|y1|x2|y2. Example:
	/// "123456789-1/3/0|1|2|3" gives rows 1 to 9 and [-1, 1], CountTry 3 and one hint. Returns null
	/// when the key is missing or empty.
	/// </summary>
	MissionHandler LoadMh(string name)
	{
		string load = PlayerPrefs.GetString(name, string.Empty);
		if (load == string.Empty)
			return null;
		MissionHandler ret = new MissionHandler ();
		string[] first = load.Split ('/');
		ret.BeginMap.Add (new List<int> ());
		// Round-trips only when every cell is a single digit or -1, since each character is read
		// as one cell.
		for (int i = 0; i < first [0].Length; i++)
		{
			// A row with nine cells is full, so this cell opens a new row.
			if (ret.BeginMap[ret.BeginMap.Count - 1].Count == 9)
			{
				string val = first[0].Substring(i, 1);
				int s;
				if (val != "-")
					s = int.Parse(val);
				else
					s = -1;
				ret.BeginMap.Add(new List<int>());
				ret.BeginMap[ret.BeginMap.Count - 1].Add(s);
			}
			else
			{
				string val = first[0].Substring(i, 1);
				int s;
				if (val != "-")
					s = int.Parse(val);
				else
					s = -1;
				ret.BeginMap[ret.BeginMap.Count - 1].Add(s);
			}
		}
		ret.CountTry = int.Parse (first [1]);
		for (int i = 2; i < first.Length; i++)
		{
			string[] second = first[i].Split('|');
			int x1, y1, x2, y2;
			x1 = int.Parse (second [0]);
			y1 = int.Parse (second [1]);
			x2 = int.Parse (second [2]);
			y2 = int.Parse (second [3]);
			Cuple ch = new Cuple (x1, y1, x2, y2);
			ret.Hints.Add (ch);
		}

		return ret;
	}


	/// <summary>
	/// Rows are written back to back without separators; LoadMh splits them again every nine cells,
	/// and a value of -1 is written as '-'.
	/// </summary>
	void SaveMh(MissionHandler handler, string Name)
	{
		string sum = string.Empty;
		for (int i = 0; i < handler.BeginMap.Count; i++)
		{
			for (int j = 0; j < handler.BeginMap[i].Count; j++)
			{
				if (handler.BeginMap[i][j] != -1)
					sum += handler.BeginMap[i][j];
				else
					sum += "-";
			}
		}
		sum += "/" + handler.CountTry;
		for (int i = 0; i < handler.Hints.Count; i++)
		{
			sum += "/" + handler.Hints[i].FirstPoint.X + "|" + handler.Hints[i].FirstPoint.Y + "|" + handler.Hints[i].SecondPoint.X + "|" + handler.Hints[i].SecondPoint.Y;
		}
		PlayerPrefs.SetString(Name, sum);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Each LevelNLoad method selects story stage N and starts it through StartMission; the stage
	/// number is kept for Win, restarts and NextStage.
	/// </summary>
	void Level1Load(){
		CurrentLevelToLoad = 1;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}

	void Level2Load(){
		CurrentLevelToLoad = 2;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));		
	}
	
	void Level3Load(){
		CurrentLevelToLoad = 3;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level4Load(){
		CurrentLevelToLoad = 4;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level5Load(){
		CurrentLevelToLoad = 5;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level6Load(){
		CurrentLevelToLoad = 6;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level7Load(){
		CurrentLevelToLoad = 7;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));		
	}
	
	void Level8Load(){
		CurrentLevelToLoad = 8;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level9Load(){
		CurrentLevelToLoad = 9;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level10Load(){
		CurrentLevelToLoad = 10;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level11Load(){
		CurrentLevelToLoad = 11;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level12Load(){
		CurrentLevelToLoad = 12;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));		
	}
	
	void Level13Load(){
		CurrentLevelToLoad = 13;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level14Load(){
		CurrentLevelToLoad = 14;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level15Load(){
		CurrentLevelToLoad = 15;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level16Load(){
		CurrentLevelToLoad = 16;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level17Load(){
		CurrentLevelToLoad = 17;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));		
	}
	
	void Level18Load(){
		CurrentLevelToLoad = 18;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level19Load(){
		CurrentLevelToLoad = 19;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level20Load(){
		CurrentLevelToLoad = 20;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level21Load(){
		CurrentLevelToLoad = 21;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level22Load(){
		CurrentLevelToLoad = 22;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));		
	}
	
	void Level23Load(){
		CurrentLevelToLoad = 23;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level24Load(){
		CurrentLevelToLoad = 24;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level25Load(){
		CurrentLevelToLoad = 25;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level26Load(){
		CurrentLevelToLoad = 26;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level27Load(){
		CurrentLevelToLoad = 27;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));		
	}
	
	void Level28Load(){
		CurrentLevelToLoad = 28;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level29Load(){
		CurrentLevelToLoad = 29;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level30Load(){
		CurrentLevelToLoad = 30;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level31Load(){
		CurrentLevelToLoad = 31;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level32Load(){
		CurrentLevelToLoad = 32;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));		
	}
	
	void Level33Load(){
		CurrentLevelToLoad = 33;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level34Load(){
		CurrentLevelToLoad = 34;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level35Load(){
		CurrentLevelToLoad = 35;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level36Load(){
		CurrentLevelToLoad = 36;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level37Load(){
		CurrentLevelToLoad = 37;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));		
	}
	
	void Level38Load(){
		CurrentLevelToLoad = 38;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level39Load(){
		CurrentLevelToLoad = 39;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level40Load(){
		CurrentLevelToLoad = 40;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level41Load(){
		CurrentLevelToLoad = 41;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level42Load(){
		CurrentLevelToLoad = 42;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));		
	}
	
	void Level43Load(){
		CurrentLevelToLoad = 43;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level44Load(){
		CurrentLevelToLoad = 44;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level45Load(){
		CurrentLevelToLoad = 45;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}

	void Level46Load(){
		CurrentLevelToLoad = 46;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}
	
	void Level47Load(){
		CurrentLevelToLoad = 47;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));		
	}
	
	/// <summary>
	/// MAXSTAGE is 48, so this loads the last stage.
	/// </summary>
	void Level48Load(){
		CurrentLevelToLoad = MAXSTAGE;
		StartMission(LibraryMissions.GetMission(CurrentLevelToLoad));
	}

}
