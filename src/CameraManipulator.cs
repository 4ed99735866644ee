/*
 * Moves the camera between a fixed gameplay position and one of three level-selection positions,
 * and glides it toward the selected one each frame while in ChoiceStage. The positions are static,
 * so CompleteLevelCheckCamera can set them before Setup copies NewPosition onto the transform.
 */
using UnityEngine;

public class CameraManipulator : MonoBehaviour
{
	static Vector3 PositionLevelChoise;
	static Vector3 PositionGame;
	public AudioSource audio;
	public GameState state;
	static Vector3 NewPosition;
	
	public void Setup()
	{
		PositionGame = new Vector3(0, 0, -200);
		transform.position = NewPosition;
		state = GameState.ChoiceStage;
	}
	void Update()
	{
		switch (state)
		{
			case GameState.Game:
				break;
			case GameState.ChoiceStage:
				// At 2500 units per second, the 800-unit move from x 0 to x 800 takes about 0.32
				// s.
				transform.position = Vector3.MoveTowards(transform.position, NewPosition, Time.deltaTime * 2500);
				break;
		}
	}
	
	public void Game()
	{
		state = GameState.Game;
		transform.position = PositionGame;
	}
	public void Mission()
	{
		state = GameState.ChoiceStage;
		transform.position = PositionLevelChoise;
	}
	public static void CompleteLevelCheckCamera(int CompleteLevel)
	{
		// Later checks overwrite earlier ones: 40 completed levels passes both 16 and 32, so it
		// ends at (800, 3640, -200).
		if (CompleteLevel < 16)
			PositionLevelChoise = NewPosition = new Vector3(0, 2360, -200);
		if (CompleteLevel >= 16)
			PositionLevelChoise = NewPosition = new Vector3(800, 2360, -200);
		if (CompleteLevel >= 32)
			PositionLevelChoise = NewPosition = new Vector3(800, 3640, -200);
	}
	
	public void ToLevel1()
	{
		NewPosition = new Vector3(0, 2360, -200);
		PositionLevelChoise = NewPosition;
		// Calling Stop before Play restarts the clip from its beginning even if it is still
		// playing.
		audio.Stop();
		audio.Play();
	}
	
	public void ToLevel2()
	{
		NewPosition = new Vector3(800, 2360, -200);
		PositionLevelChoise = NewPosition;
		audio.Stop();
		audio.Play();
	}
	
	public void ToLevel3()
	{
		NewPosition = new Vector3(800, 3640, -200);
		PositionLevelChoise = NewPosition;
		audio.Stop();
		audio.Play();
	}
}
