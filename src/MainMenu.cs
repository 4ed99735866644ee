/*
 * Controls the main menu: it toggles between the main and play panels and loads scenes by name.
 * Holding Escape returns to the main panel on every frame. Train is read from PlayerPrefs at Start
 * and is 0 when the key is absent.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour 
{
	int Train;

	public Transform PlayMenu;
	public Transform MenuMain;
	tk2dSprite PlaySprite;
	tk2dSprite RulesSprite;

	tk2dSprite ExitSprite;
	void Start()
	{
		Train = PlayerPrefs.GetInt("Train");
	}
	
	void Update()
	{
		if (Input.GetKey(KeyCode.Escape)) 
			SwitchToMainMenu();
	}
	void Tetris()
	{
		Application.LoadLevel("SurvivalMode");
	}
	void Task()
	{
		Application.LoadLevel("StoryMode");
	}
	void Exit()
	{
		Application.Quit();
	}
	void Rules()
	{
		Application.LoadLevel("Rules");
	}
	void SwitchToPlayMenu()
	{
		MenuMain.gameObject.SetActive(false);
		PlayMenu.gameObject.SetActive(true);
	}

	void SwitchToMainMenu()
	{
		MenuMain.gameObject.SetActive(true);
		PlayMenu.gameObject.SetActive(false);
	}
}
