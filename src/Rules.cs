/*
 * Pages through a horizontal strip of rules: a press on the right half moves the target 800 units
 * left, up to TotalPage - 1 times, and the left half moves it back. Each page turn restarts the
 * first AudioSource found in the scene, and Escape loads StartScreen.
 */
using UnityEngine;

public class Rules : MonoBehaviour {
	public int TotalPage;
	public Transform ObjectMain;
	public AudioSource audio;
	Vector3 To;
	int ListCount;
	
	void Start () 
	{
		To = ObjectMain.transform.position;
		audio = FindObjectOfType(typeof(AudioSource)) as AudioSource;
	}
	
	void Update () {
		if(Input.GetMouseButtonDown(0))
		{
			if(Input.mousePosition.x > Screen.width/2 && ListCount < TotalPage -1 )
			{
				To = To - new Vector3(800, 0, 0);
				ListCount++;
				audio.Stop();
				audio.Play();
			}
			if(Input.mousePosition.x < Screen.width/2 && ListCount > 0 )
			{
				To = To + new Vector3(800, 0, 0);
				audio.Stop();
				audio.Play();
				ListCount--;
			}
		}
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			Application.LoadLevel("StartScreen");
		}
		// Lerp by deltaTime*5 eases toward To each frame, so rapid taps just shift the target.
		ObjectMain.transform.position = Vector3.Lerp(ObjectMain.transform.position, To, Time.deltaTime * 5);
	}
}
