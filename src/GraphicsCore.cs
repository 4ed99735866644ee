/*
 * Builds the on-screen grid of number cells and keeps it in step with events from MathCore,
 * TestGameStarter, UserInput and Prompter. Cell positions come once from tagged colliders in
 * Awake, and GraphicsMap holds the live cells by row and column. Strike-outs and line deletions
 * are queued and played a step at a time in Update, with input locked during delays. After game
 * end or while paused, the whole queue is played at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Random = UnityEngine.Random;

public class GraphicsCore : MonoBehaviour {
	private const float DEPTH = 4f;							// 场景深度
	/// <summary>
	/// Indexed [row][column]: row i takes y from collider Horizontal_(i+1), column j takes x from
	/// Vertical_(j+1), and z is DEPTH.
	/// </summary>
	public static List<List<Vector3>> PositionsCell;		// 储存每个单元格的正确坐标
	public Transform NumberPicture;							// 预制体单元格
	public SelectFrame SelectFrame;
	public PromterSelecter SelectHint;
	public DragonFly dragonfly;

	public Transform StrikeOutCellStatic;

	/// <summary>
	/// A row may hold fewer cells than the grid has columns while numbers are still being written
	/// into it.
	/// </summary>
	List<List<GameObject>> GraphicsMap;	 					// 单元格的对象组

	/// <summary>
	/// 动画表，由一个动画数组和一个目标物体数组组成。
	/// </summary>

	List<object> ActionQuare;
	/// <summary>
	/// Names the queued steps in order: "Cuple" owns three ActionQuare items (delegate, Cuple,
	/// success flag) and "Del" owns two (delegate, row index), and Update consumes both lists from
	/// the front together.
	/// </summary>
	List<string> AnimationQuare;

	float timer = 0f;				// 动画计时器，=0时禁用控制
	bool GameEnd = false;
	bool pause = false;
	void Awake(){
		TestGameStarter.starter += BeginGame;
		TestGameStarter.RequestClear += Clear;
		UserInput.SelectFirstCell += SelectFrame.Select;
		UserInput.SelectFail += SelectFrame.UnSelect;

		MathCore.EraseCuple += StrikeOutCuple;
		MathCore.EraseLine += EraseLine;
		MathCore.PaintNumber += WriteNumber;
		MathCore.UndoDelete += UndoDelete;
		MathCore.UndoReWrite += UndoRewrite;
		MathCore.UndoStrikeOut += UndoStrikeOut;

		MathCore.GameEnd += GameEnds;

		Prompter.DrawHint += DrawHint;

		MathCore.LoadMap += Load;
		UserInput.Pause += Pause;

		List<GameObject> hs = new List<GameObject>(GameObject.FindGameObjectsWithTag("HorizontalCollider"));
		List<GameObject> vs = new List<GameObject>(GameObject.FindGameObjectsWithTag("VerticalCollider"));

		PositionsCell = new List<List<Vector3>> ();
		for (int i = 0; i < hs.Count; i++) {
			PositionsCell.Add(new List<Vector3>());
			for(int j = 0;j < vs.Count;j++){
				// Example: cell [0][2] takes x from Vertical_3 and y from Horizontal_1; every such
				// name up to the collider counts must exist.
				PositionsCell[i].Add(new Vector3(vs.Find(x => x.transform.name == "Vertical_"+(j+1).ToString()).transform.position.x,hs.Find(x => x.transform.name == "Horizontal_"+(i+1).ToString()).transform.position.y,DEPTH));
			}
		}
	}

	void OnDestroy(){
		TestGameStarter.starter -= BeginGame;
		TestGameStarter.RequestClear -= Clear;
		UserInput.SelectFirstCell -= SelectFrame.Select;
		UserInput.SelectFail -= SelectFrame.UnSelect;

		MathCore.EraseCuple -= StrikeOutCuple;
		MathCore.EraseLine -= EraseLine;
		MathCore.PaintNumber -= WriteNumber;
		MathCore.UndoDelete -= UndoDelete;
		MathCore.UndoReWrite -= UndoRewrite;
		MathCore.UndoStrikeOut -= UndoStrikeOut;

		MathCore.GameEnd -= GameEnds;

		Prompter.DrawHint -= DrawHint;

		MathCore.LoadMap -= Load;
		UserInput.Pause -= Pause;
	}

	void Start () {
		AnimationQuare = new List<string>();
		ActionQuare = new List<object>();
	}

	void GameEnds(bool b){
		GameEnd = true;
	}

	void Pause(){
		pause ^= true;
	}

	void StrikeOutCuple(Cuple cuple,bool success){
		// Only queues the strike-out; Update later runs StrikeOutQuare with the stored clone.
		ActionQuare.Add(new Action<Cuple,bool>(StrikeOutQuare));
		ActionQuare.Add(Cuple.Clone(cuple));
		ActionQuare.Add(success);
		AnimationQuare.Add("Cuple");
	}

	//消除两单元格
	void StrikeOutQuare(Cuple cuple,bool success){
		if (success) {
			GraphicsMap [cuple.FirstPoint.X] [cuple.FirstPoint.Y].SendMessage ("Correct", CorrectNumber.StrikeOut,SendMessageOptions.DontRequireReceiver);
			GraphicsMap [cuple.SecondPoint.X] [cuple.SecondPoint.Y].SendMessage ("Correct", CorrectNumber.StrikeOut,SendMessageOptions.DontRequireReceiver);
		}
		SelectFrame.UnSelect ();
	}

	void Load(List<List<int>> Map){
		if (GraphicsMap != null) { //关闭原有棋局
			for (int i = 0; i < GraphicsMap.Count; i++) {
				for (int j = 0; j < GraphicsMap [i].Count; j++) {
					Destroy (GraphicsMap [i] [j]);
				}
			}
			GraphicsMap.Clear ();
		} else
			GraphicsMap = new List<List<GameObject>> ();
		for (int i = 0; i < Map.Count; i++) {
			GraphicsMap.Add (new List<GameObject> ());
			for (int j = 0; j < Map [i].Count; j++) {
				// Cell [i][j] sits at PositionsCell[i][j], so the map must fit inside the collider
				// grid.
				GraphicsMap [i].Add (Instantiate (NumberPicture.gameObject, PositionsCell[i][j], Quaternion.identity) as GameObject);
				GraphicsMap [i] [j].GetComponent<CellGraphics> ().SetupCell (i, j, Map [i] [j]);
				GraphicsMap [i] [j].transform.parent = transform;
			}
		}
		GameEnd = false;
	}

	/// <summary>
	/// Rebuilds the grid exactly as Load does, but from the mission's starting map.
	/// </summary>
	void BeginGame(MissionHandler handler){
		if (GraphicsMap != null) {
			for (int i = 0; i < GraphicsMap.Count; i++) {
				for (int j = 0; j < GraphicsMap [i].Count; j++) {
					Destroy (GraphicsMap [i] [j]);
				}
			}
			GraphicsMap.Clear ();
		} else
			GraphicsMap = new List<List<GameObject>> ();
		for (int i = 0; i < handler.BeginMap.Count; i++) {
			GraphicsMap.Add (new List<GameObject> ());
			for (int j = 0; j < handler.BeginMap [i].Count; j++) {
				//生成棋局
				GraphicsMap [i].Add (Instantiate (NumberPicture.gameObject, PositionsCell[i][j], Quaternion.identity) as GameObject);
				GraphicsMap [i] [j].GetComponent<CellGraphics> ().SetupCell (i, j, handler.BeginMap [i] [j]);
				GraphicsMap [i] [j].transform.parent = transform;
			}
		}
		GameEnd = false;
		// A restart or a new level from the pause menu starts unpaused.
		pause = false;
	}
		

	void Clear(){
		if (GraphicsMap != null) {
			for (int i = 0; i < GraphicsMap.Count; i++) {
				for (int j = 0; j < GraphicsMap [i].Count; j++) {
					Destroy (GraphicsMap [i] [j]);
				}
			}
			GraphicsMap.Clear ();
		} else
			GraphicsMap = new List<List<GameObject>> ();
	}

	//检测整行单元格
	void EraseLine(int Line){
		// Queued behind earlier strike-outs, so the row goes only after their animations run.
		ActionQuare.Add(new Action<int>(DelLine));
		ActionQuare.Add(Line);
		AnimationQuare.Add("Del");
	}

	void DelLine(int Line){
		foreach (GameObject go in GraphicsMap[Line]) {
			Destroy(go);
		}
		GraphicsMap.RemoveAt (Line);
		// Rows after the removed one shift up one index, and their cells are told to move up to
		// match.
		for (int i = Line; i < GraphicsMap.Count; i++) {
			for (int j = 0; j < GraphicsMap[i].Count; j++) {
				GraphicsMap[i][j].SendMessage("Correct",CorrectNumber.LineUp);
			}
		}
	}

	//生成一个新单元格
	void WriteNumber(int Num){
		// A row holds at most nine cells: a full last row gives j = 8 and a new row starts at
		// column 0, while 4 cells give j = 3, so the cell goes to column 4.
		int i = GraphicsMap.Count - 1;
		int j = GraphicsMap [i].Count - 1;

		if(j < 8){
			GraphicsMap [i].Add (Instantiate (NumberPicture.gameObject, PositionsCell[i][j + 1], Quaternion.identity) as GameObject);
			j = GraphicsMap [i].Count - 1;
			GraphicsMap [i][j].GetComponent<CellGraphics> ().SetupCell (i, j, Num);
			GraphicsMap [i] [j].transform.parent = transform;
		} else {
			GraphicsMap.Add (new List<GameObject> ());
			i = GraphicsMap.Count - 1;
			GraphicsMap [i].Add (Instantiate (NumberPicture.gameObject, PositionsCell[i][0], Quaternion.identity) as GameObject);
			GraphicsMap [i][0].GetComponent<CellGraphics> ().SetupCell (i, 0, Num);
			GraphicsMap [i][0].transform.parent = transform;
		}
	}

	//撤销删除
	void UndoDelete(int Line,int Count,List<int> Numbers){
		if(GraphicsMap.Count > Line){
			GraphicsMap.Insert (Line, new List<GameObject> ());
		}else{
			GraphicsMap.Add (new List<GameObject> ());
		}
		// Rows after the restored one moved down an index, so their cells are told to move down.
		for (int i = Line + 1; i < GraphicsMap.Count; i++) {
			for (int j = 0; j < GraphicsMap [i].Count; j++) {
				GraphicsMap [i] [j].SendMessage ("Correct", CorrectNumber.LineDown);
			}
		}
		for (int i = 0; i < Count; i++) {
			GraphicsMap [Line].Add (Instantiate (NumberPicture.gameObject, PositionsCell[Line][i], Quaternion.identity) as GameObject);
			CellGraphics cg = GraphicsMap [Line] [i].GetComponent<CellGraphics> ();
			// -1 restores an empty cell; other values are set up as Numbers[i] + 10, then given
			// the StrikeOutStatic look.
			if (Numbers [i] != -1) {
				cg.SetupCell (Line, i, Numbers [i] + 10);
				cg.SendMessage ("Correct", CorrectNumber.StrikeOutStatic);//撤销删除还原成模糊状态
			} else
				cg.SetupCell (Line, i, -1);
			GraphicsMap [Line] [i].transform.parent = transform;
		}
	}

	//撤销重写
	void UndoRewrite(int x,int y){
		// Here y is the row and x the column: x = 3 in a 7-cell row destroys 4 cells, while x = 0
		// removes the whole row.
		for (int i = x; i < GraphicsMap[y].Count; i++) {
			Destroy(GraphicsMap[y][i]);
		}
		if(x != 0)
			GraphicsMap [y].RemoveRange (x, GraphicsMap [y].Count - x);
		else
			GraphicsMap.RemoveAt (y);
	}

	//撤销消除
	void UndoStrikeOut(int x,int y,int Num){
		// Here x is the row and y the column; the cell is un-struck, then shown with the converted
		// number.
		GraphicsMap [x] [y].SendMessage ("Correct", CorrectNumber.UndoStrike);
		GraphicsMap [x] [y].SendMessage ("Correct", CellGraphics.ConvertIntToCN (Num));
	}

	//驱动提示
	void DrawHint(PrompterOrder p,Cuple c){
		switch(p){
		case PrompterOrder.Back:
			dragonfly.Fly ("Undo");
			break;
		case PrompterOrder.Cuple:
			SelectHint.Select (c);
			break;
		case PrompterOrder.Rewrite:
			dragonfly.Fly ("Rewrite");
			break;
		}
	}

	/// <summary>
	/// update中的动画控制
	/// </summary>
	void Update () {
		// Ended or paused: every queued step runs now, without sound, input lock or delay; the
		// timer is zeroed afterwards, so a 0.6 set in the loop never waits.
		if (GameEnd || pause) {
			while (ActionQuare.Count > 0) {//完成动画表所备动画
				switch (AnimationQuare [0]) {
				case "Del":
					(ActionQuare [0] as Action<int>).Invoke ((int)ActionQuare [1]);
					ActionQuare.RemoveRange (0, 2);
					break;

				case "Cuple":
					if (AnimationQuare.Count > 1 && AnimationQuare [1] == "Del") {
						timer = 0.6f;
					}
					(ActionQuare [0] as Action<Cuple, bool>).Invoke (ActionQuare [1] as Cuple, (bool)ActionQuare [2]);
					ActionQuare.RemoveRange (0, 3);
					break;
				}
				AnimationQuare.RemoveAt (0);
			}
			timer = 0f;
		} else {
			// At most one step starts per frame, once the timer is at or below zero. With Cuple
			// then Del queued, Cuple sets the timer to 0.6, which counts down with input locked,
			// and Del runs on the frame after it reaches zero.
			if (ActionQuare.Count > 0 || timer > 0) {				//当动画表不空或计时器开启时，启用动画管理
				if (timer <= 0f) {									//按动画表完成动画

					UserInput.LockInput (true);						//动画开始时锁定用户输入

					switch (AnimationQuare [0]) {
					case "Del":
						(ActionQuare [0] as Action<int>).Invoke ((int)ActionQuare [1]);
						ActionQuare.RemoveRange (0, 2);
						AudioCore.Play("DelLine");
						break;

					case "Cuple":
						if (AnimationQuare.Count > 1 && AnimationQuare [1] == "Del") {//特别设计的中断延迟
							timer = 0.6f;
						}
						(ActionQuare [0] as Action<Cuple, bool>).Invoke (ActionQuare [1] as Cuple, (bool)ActionQuare [2]);

						// Only a successful pair plays the strike-out sound.
						if((bool)ActionQuare[2])
							AudioCore.Play("StrikeOut");
						
						ActionQuare.RemoveRange (0, 3);
						break;
					}
					AnimationQuare.RemoveAt (0);	//从动画表中移除完成的动画
				}
				timer -= Time.deltaTime;	//计时开始
				// Without a delay the timer goes negative this same frame, so the lock is released
				// at once.
				if (timer <= 0f) {			//动画完毕，解锁输入
					UserInput.LockInput(false);
				}
			}
		}
	}
}
