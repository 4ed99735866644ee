/*
 * Turns taps and the Escape key into static events, with a static GameState picking each frame's
 * work. In Game, two taps on the grid form a Cuple that is raised through EraseCuple, and Escape
 * moves between Game and Pause while stopping or resuming the clock. Win and GameOver raise Win or
 * Lose and lock input. MathCore.GameEnd sets those end states, and the starter and Load events
 * unlock input for a new game.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class UserInput : MonoBehaviour {

	public tk2dButton Pen;
	public tk2dButton Undo;
	public tk2dButton Hint;
	/// <summary>
	/// A first-point X of -1 means no cell is picked yet.
	/// </summary>
	Cuple CupleToSend;
	static GameState state = GameState.Lock;

	public static event Action<Cuple> EraseCuple;
	public static event Action<int, int> SelectFirstCell;
	public static event Action SelectFail;
	public static event Action CallRewrite;
	public static event Action CallUndo;
	public static event Action Pause;
	public static event Action Win;
	public static event Action Lose;
	public static event Action TakeHint;

	void Awake(){
		MathCore.GameEnd += GameEnd;
		TestGameStarter.starter += BeginGame;
		TestGameStarter.Load += Load;
		CupleToSend = new Cuple(-1, -1, -1, -1);
	}

	void OnDestroy(){
		MathCore.GameEnd -= GameEnd;
		TestGameStarter.starter -= BeginGame;
		TestGameStarter.Load -= Load;
	}

	void Update () {

		switch (state) {

			case GameState.Lock:
				FieldButtonEnable(false);
				break;
			
			case GameState.Game:

				FieldButtonEnable(true);

				if (Input.GetMouseButtonDown(0)){
					// The first tap must hit a cell inside the map that CheckCellNotStrike
					// accepts; cells are numbered X * 9 + Y, so X 2 and Y 4 give 22.
					if (CupleToSend.FirstPoint.X == -1){
				
						if (!GetCoordinateCell(out CupleToSend.FirstPoint.X, out CupleToSend.FirstPoint.Y)
						    || CupleToSend.FirstPoint.X * 9 + CupleToSend.FirstPoint.Y > MathCore.GetLenghtMap() || !MathCore.CheckCellNotStrike(CupleToSend.FirstPoint.X, CupleToSend.FirstPoint.Y)) {
							SelectFail();
							CupleToSend.Clear();
							break;
						}
						SelectFirstCell(CupleToSend.FirstPoint.X, CupleToSend.FirstPoint.Y);
						AudioCore.Play("Frame");
					}
					else {
						// The second tap only has to be inside the map; the pair is normalized and
						// sent, then cleared for the next pick.
						if (!GetCoordinateCell(out CupleToSend.SecondPoint.X, out CupleToSend.SecondPoint.Y ) || CupleToSend.SecondPoint.X * 9 + CupleToSend.SecondPoint.Y > MathCore.GetLenghtMap()){
					
							SelectFail();
							CupleToSend.Clear();
							break;
						}
						CupleToSend.Normalize();
						EraseCuple(CupleToSend);
						CupleToSend.Clear();	
					}
				}
			
			
				if (Input.GetKeyDown(KeyCode.Escape)){

					state = GameState.Pause;
					FieldButtonEnable(false);

					Clock.Pause(true);
					Pause();
				}
				break;

			case GameState.Pause:
				if (Input.GetKeyDown(KeyCode.Escape)){
					state = GameState.Game;
					FieldButtonEnable(true);
					Clock.Pause(false);
					Pause();
				}
                break;

			case GameState.ChoiceStage:
				if (Input.GetKeyDown(KeyCode.Escape)){
					
		
					Application.LoadLevel("StartScreen");
							
				}
                break;

			// LockInput switches the state to Lock, so Win and Lose are raised only once per game
			// end.
			case GameState.Win:
				LockInput(true);
				Win();
				break;

			case GameState.GameOver:
				LockInput(true);
				Lose();
				break;
		}
	}

	void BeginGame(MissionHandler handler){

		LockInput(false);
		CupleToSend = new Cuple(-1, -1, -1, -1);
	}

	void Load(){
		LockInput(false);
		CupleToSend = new Cuple(-1, -1, -1, -1);
	}


	void ClickHint(){
		// A button drawn at alpha 0.5 counts as unavailable, so the tap is ignored.
		if (Hint.gameObject.GetComponent<tk2dSprite>().color.a != 0.5f)
			TakeHint();
	}
	
	void UndoGame(){

		if (Undo.gameObject.GetComponent<tk2dSprite>().color.a != 0.5f)
			CallUndo();
	}
	
	
	void ReWriteNumber(){
		CallRewrite();
	}

	void GameEnd(bool win){
		state = win == true ? GameState.Win : GameState.GameOver;
		Debug.Log(state);
	}
	
	public static void LockInput(bool key){
		state = key == true ? GameState.Lock : GameState.Game;
		Debug.Log(state);
	}

	public static void SetChoiceStage(){
		state = GameState.ChoiceStage;
	}

	void FieldButtonEnable(bool val){
		Pen.enabled = val;
		Hint.enabled = val;
		Undo.enabled = val;
	}
	
	/// <summary>
	/// Needs at least two ray hits and reads the numbers from objects named Vertical_N and
	/// Horizontal_N; unless both are found, both outputs are -1 and it returns false.
	/// </summary>
	bool GetCoordinateCell(out int NumberHorizontal, out int NumberVertical){
		NumberVertical = -1;
		NumberHorizontal = -1;
		RaycastHit[] ray = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));
		if (ray.Length > 1) {
			foreach (var r in ray) {
				if (r.transform.name.Contains("Vertical_")) {
					// Removes the first 9 characters, the length of "Vertical_" (11 for
					// "Horizontal_" below), and makes the 1-based number 0-based: "Vertical_3"
					// gives 2.
					NumberVertical = int.Parse (r.transform.name.Remove(0, 9)) - 1;
				}
				if (r.transform.name.Contains("Horizontal_")){
					NumberHorizontal = int.Parse (r.transform.name.Remove(0, 11)) - 1;
				}
			}
		}
		if (NumberVertical == -1 || NumberHorizontal == -1) {
			NumberVertical = -1;
			NumberHorizontal = -1;
			return (false);
		}
		return (true);
	}
}
