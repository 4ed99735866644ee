/*
 * Shows a four-part prompt built from the No, Pan, Pic and Yes objects. OK saves the current play
 * mode as "Story" or "Surv" and loads the Train scene. Cancel hides the prompt in every later
 * scene.
 */
using UnityEngine;

public class AskTrain : MonoBehaviour {

	public Transform No;
	public Transform Pan;
	public Transform Pic;
	public Transform Yes;

	public PlayMode Mode;

	void Awake(){
		if (PlayerPrefs.GetInt ("Train") == 1) {
			No.gameObject.SetActive(false);
			Pan.gameObject.SetActive(false);
			Pic.gameObject.SetActive(false);
			Yes.gameObject.SetActive(false);
		}
	}

	void OK(){
		Mode = TestGameStarter.ModePlay;
		PlayerPrefs.SetString("Mode",Mode == PlayMode.Story? "Story" : "Surv");
		PlayerPrefs.Save();
		Application.LoadLevel("Train");
		Hide();
	}

	public void Return(){
	}

	void Cancel(){
		// Awake reads this flag and hides the prompt whenever it is 1.
		PlayerPrefs.SetInt ("Train", 1);
		PlayerPrefs.Save ();		
		Hide();
	}

	public void Hide(){
		No.gameObject.SetActive(false);
		Pan.gameObject.SetActive(false);
		Pic.gameObject.SetActive(false);
		Yes.gameObject.SetActive(false);
	}
}
