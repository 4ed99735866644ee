/*
 * Turns earned score into a count of charges, shown as text, with a clipped sprite serving as a
 * progress bar toward the next charge. ManagerScore.Up fills the bar through EarnScore, each full
 * bar adds one charge, and the MathCore undo events spend one. The InputButton sprite is drawn at
 * half alpha while the count is zero and fully opaque otherwise. TestGameStarter events reset the
 * bar for each story mission and save or restore the count under the "CountCancel" preference;
 * OnDestroy removes all of these handlers.
 */
using UnityEngine;

public class CancelPaint : MonoBehaviour {

	public float Xmax = 1f;
	public float Xmin;
	public tk2dClippedSprite UpSprite;
	public tk2dTextMesh text;
	public tk2dSprite InputButton;
	public float XStart;

	/// <summary>
	/// Points per full bar; BeginGame sets 40 in story mode and 100 otherwise.
	/// </summary>
	int MaxScore = 100;
	public int ScoreHave;
	public float LenghtLine;
	/// <summary>
	/// Target clip width that Update eases the bar toward.
	/// </summary>
	float ToLerp;
	int CountCancel;

	void Awake () {
		ManagerScore.Up += EarnScore;
		MathCore.NoNGraphicsUndoRewrite += Undo;
		MathCore.RestorationCuple += Undo;
		LenghtLine = Xmax - Xmin;
		ToLerp = Xmin;
		TestGameStarter.starter += BeginGame;
		TestGameStarter.Save += Save;
		TestGameStarter.Load += Load;
		InputButton.color = new Color(InputButton.color.r, InputButton.color.g, InputButton.color.b, 0.5f);
	}

	void OnDestroy(){
		ManagerScore.Up -= EarnScore;
		MathCore.NoNGraphicsUndoRewrite -= Undo;
		MathCore.RestorationCuple -= Undo;
		TestGameStarter.starter -= BeginGame;
		TestGameStarter.Save -= Save;
		TestGameStarter.Load -= Load;
	}

	/// <summary>
	/// Story mode starts every mission with no charges and an empty bar; other modes keep the
	/// count, which Load may have restored, and only refresh the button alpha.
	/// </summary>
	void BeginGame(MissionHandler h){
		if (TestGameStarter.ModePlay == PlayMode.Story) {
			MaxScore = 40;
			CountCancel = 0;
			InputButton.color = new Color(InputButton.color.r, InputButton.color.g, InputButton.color.b, 0.5f);
			ScoreHave = 0;
			text.text = CountCancel.ToString();
			text.Commit();
			UpSprite.ClipRect = new Rect(XStart, UpSprite.ClipRect.y, Xmin, UpSprite.ClipRect.height);
			ToLerp = Xmin;
		}
		else { 
			MaxScore = 100;
			if (CountCancel == 0) {
				InputButton.color = new Color (InputButton.color.r, InputButton.color.g, InputButton.color.b, 0.5f);
		}
		else {
				InputButton.color = new Color (InputButton.color.r, InputButton.color.g, InputButton.color.b, 1);
			}
		}
	}

	void Save(){
		PlayerPrefs.SetInt("CountCancel", CountCancel);
		PlayerPrefs.Save();
	}
	void Load(){
		CountCancel = PlayerPrefs.GetInt("CountCancel");
		if (CountCancel == 0) {
			InputButton.color = new Color (InputButton.color.r, InputButton.color.g, InputButton.color.b, 0.5f);
		}
		else {
			InputButton.color = new Color (InputButton.color.r, InputButton.color.g, InputButton.color.b, 1);
		}
		text.text = CountCancel.ToString();
		text.Commit();
	}

	void Undo(int x, int y){
		// Floored at zero, so an undo with no charges left only refreshes the display.
		if (CountCancel > 0)
			CountCancel--;
		if (CountCancel == 0) {
			InputButton.color = new Color (InputButton.color.r, InputButton.color.g, InputButton.color.b, 0.5f);
		}
		text.text = CountCancel.ToString();		
		text.Commit();
	}

	void Undo(){
		if (CountCancel > 0)
			CountCancel--;
		if (CountCancel == 0) {
			InputButton.color = new Color (InputButton.color.r, InputButton.color.g, InputButton.color.b, 0.5f);
		}
		text.text = CountCancel.ToString();		
		text.Commit();
	}

	void EarnScore(int Earn){
		ScoreHave += Earn;
		// A full bar gives a coin and the overflow carries into the next bar. Example with MaxScore
		// 100: 90 + 25 = 115, so one coin and the bar restarts at 15.
		if (ScoreHave >= MaxScore) {
			ScoreHave -= MaxScore;
			ToLerp = Xmin;
			CountCancel ++;
			if (CountCancel > 0) {
				InputButton.color = new Color (InputButton.color.r, InputButton.color.g, InputButton.color.b, 1);
			}
			text.text = CountCancel.ToString();
			text.Commit ();

		}
		// The float cast avoids integer division; with Xmin 0, LenghtLine 1 and MaxScore 100, a
		// score of 15 gives a target width of 0.15.
		ToLerp = Xmin + (float) ScoreHave / MaxScore * LenghtLine;
	}

	void Update(){
		// Each frame the width closes deltaTime times 5 of the remaining gap, about 8 percent at
		// 60 frames per second.
		UpSprite.ClipRect = new Rect(XStart, UpSprite.ClipRect.y, Mathf.Lerp(UpSprite.ClipRect.width, ToLerp, Time.deltaTime * 5f), UpSprite.ClipRect.height);
	}
}
