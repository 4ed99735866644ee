/*
 * Chooses English or Russian artwork for a scene and applies it once the object wakes. Awake reads
 * the saved language from PlayerPrefs and calls SwitchLang, which routes on the inspector-set mode
 * to one of four appliers. The menu, survival and story paths pick a tk2d sprite collection into
 * currentLang and then reskin scene objects by their GameObject names. The rules and training
 * paths spawn per-language prefabs instead. Ru and Eng change the language, reapply it and save
 * the choice, so the next Awake restores it.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizationCore : MonoBehaviour {
	
	/// <summary>
	/// Candidate collections, matched by spriteCollection.name against "En" or "Ru". If none
	/// matches, Find returns null and currentLang stays null, so the later SetSprite calls that
	/// read currentLang.spriteCollection throw.
	/// </summary>
	public List< tk2dSpriteCollection > collections;
	/// <summary>
	/// Picks which applier SwitchLang runs. Set it in the inspector to match the scene, because
	/// each mode reads the two lists below differently.
	/// </summary>
	public LocalizationMode mode = LocalizationMode.MainMenu;
	/// <summary>
	/// Assigned only in the Survival, MainMenu and Story branches. The Rules and Train paths
	/// neither set nor read it.
	/// </summary>
	private tk2dSpriteCollection currentLang;
	private Language language;
	/// <summary>
	/// Its meaning depends on mode. In MainMenu, Survival and Story it holds scene objects to
	/// reskin, keyed by GameObject name. In Rules, index 0 is the English prefab and index 1 the
	/// Russian one. In Train it is a pool of prefabs searched by names such as "Cadr_3_En".
	/// </summary>
	public List<GameObject> LocalizationSprite;
	/// <summary>
	/// In Story, index 0 is the English prefab and index 1 the Russian prefab for the "Picture"
	/// slot. In Train it holds the parent objects, named "Cadr N", that receive the spawned
	/// prefabs.
	/// </summary>
	public List<GameObject> ObjectLocalization;

	// Use this for initialization
	void Awake () 
	{	
		// Only an exact, case-sensitive "Ru" selects Russian. A missing key (the empty default),
		// the "En" written by Eng, or any other string falls to English.
		switch (PlayerPrefs.GetString ("language", string.Empty)) 
		{
			case "Ru":
			language = Language.Ru;
			SwitchLang();
			break;
			default :
			language = Language.En;
			SwitchLang();
			break;
		}
	}

	void SwitchLang()
	{
		// MainMenu, Survival and Story first resolve currentLang, because their appliers read it.
		// Rules and Train go straight to instantiating prefabs.
		switch (mode) 
		{
			case LocalizationMode.Rules:
				SetRules();
				break;
			case LocalizationMode.Survival:
				switch (language) 
				{
					case Language.En:
						currentLang = collections.Find(x=>x.spriteCollection.name == "En");
						break;
					case Language.Ru:
						currentLang = collections.Find(x=>x.spriteCollection.name == "Ru");
						break;
				}
				Debug.Log(language);
				SetSprites();
				break;
			case LocalizationMode.MainMenu:
				switch (language) 
				{
					case Language.En:
						currentLang = collections.Find(x=>x.spriteCollection.name == "En");
						break;
					case Language.Ru:
						currentLang = collections.Find(x=>x.spriteCollection.name == "Ru");
						break;
				}
				SetMenu();
				break;
			case LocalizationMode.Story:
				switch (language) 
				{
					case Language.En:
						currentLang = collections.Find(x=>x.spriteCollection.name == "En");
						break;
					case Language.Ru:
						currentLang = collections.Find(x=>x.spriteCollection.name == "Ru");
						break;
				}
				SetSprites();
				break;
			case LocalizationMode.Train:
				SetTrain();
				break;
		}
	}

	void SetMenu()
	{
		foreach (GameObject LocSprite in LocalizationSprite) 
		{
			// Objects whose names match no case keep their sprite. They still pass through the
			// position step below.
			switch (LocSprite.name) 
			{
				case "Exit":
					// Exit alone is followed by ForceBuild, which makes tk2d rebuild the sprite
					// mesh at once. The other menu entries rely on SetSprite alone.
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Exit");
					LocSprite.GetComponent<tk2dSprite>().ForceBuild();
					Debug.Log(LocSprite.GetComponent<tk2dSprite>().name);
					break;
				case "Play":
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Play");
					break;
				case "Rules":
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Rules");
					break;
				case "Survival":
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Survival");
					break;
				case "Task":
					// The object is named "Task" but the sprite looked up in the collection is
					// "Tasks". Both names must exist for the lookup to succeed.
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Tasks");
					break;
			}
			// An optional per-object offset table. Index 0 is used for English and index 1 for
			// Russian, so any object carrying it needs at least two entries. For example, with
			// Russian active the object moves to Positions[1].
			LocalizationCorrectPosition loc = LocSprite.GetComponent<LocalizationCorrectPosition>();
			if(loc != null)
			{
				switch(language)
				{
					case Language.En:
						LocSprite.transform.localPosition = loc.Positions[0];
						break;
					case Language.Ru:
						LocSprite.transform.localPosition = loc.Positions[1];
						break;
				}
			}
		}
	}

	void SetSprites()
	{
		Debug.Log(language);
		foreach (GameObject LocSprite in LocalizationSprite) 
		{
			switch (LocSprite.name) 
			{
				// Unlike the other cases, Picture gets a fresh child instance instead of a sprite
				// swap. Nothing spawned on an earlier call is removed first.
				case "Picture":
					switch(language)
					{
						case Language.En:
							GameObject go = Instantiate(ObjectLocalization[0], Vector3.zero, Quaternion.identity) as GameObject;
							// Assigning transform.parent keeps the world position, so
							// localPosition is set on the next line, after parenting, to place the
							// child relative to the slot.
							go.transform.parent = LocSprite.transform;
							// Each language has its own prefab, so index 0 of that prefab's offset
							// table serves both languages. The prefab must carry
							// LocalizationCorrectPosition, or GetComponent returns null and this
							// line throws.
							go.transform.localPosition = go.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case Language.Ru:
							GameObject go1 = Instantiate(ObjectLocalization[1], Vector3.zero, Quaternion.identity) as GameObject;
							go1.transform.parent = LocSprite.transform;
							go1.transform.localPosition = go1.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
					}
					break;
				case "Congratulation":
					// Several slots share one sprite name: MainMenuCong, MainMenuEsc and
					// MainMenuGameOver all use "Menu", and both reload slots use "Restart".
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Cong");
					break;
				case "MainMenuCong":
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Menu");
					break;
				case "NextStageCong":
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Next");
					break;
				case "MainMenuEsc":
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Menu");
					break;
				case "ReloadEsc":
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Restart");
					break;
				case "MainMenuGameOver":
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Menu");
					break;
				case "Game":
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Game");
					break;
				case "Over":
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Over");
					break;
				case "ReloadGameOver":
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Restart");
					break;
				case "Level":
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Level");
					break;
				case "WaitText":
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Wait");
					break;
				case "Hint":
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Hint");
					break;
				case "Undo":
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Cancel");
					break;
				case "RedUndo":
					// This slot uses tk2dClippedSprite instead of tk2dSprite, so the object must
					// carry that component.
					LocSprite.GetComponent<tk2dClippedSprite>().SetSprite(currentLang.spriteCollection, "Cancel");
					// Holds three per-language fractions. English gives Xmin 0.02 and Xmax 0.88,
					// Russian gives 0.01 and 0.92, and XStart is 0.04 in both.
					CancelPaint paint = LocSprite.GetComponent<CancelPaint>();
					switch(language)
					{
						case Language.En:
							paint.Xmax = 0.88f;
							paint.XStart = 0.04f;
							paint.Xmin = 0.02f;
							break;
						case Language.Ru:
							paint.Xmax = 0.92f;
							paint.XStart = 0.04f;
							paint.Xmin = 0.01f;
							break;
					}
					break;
				case "Exit":
					// Selects the sprite by numeric id through the integer overload of SetSprite,
					// not by name as every other case does.
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, 7);
					break;
				case "Play":
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Play");
					break;
				case "Rules":
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Rules");
					break;
				case "Survival":
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Survival");
					break;
				case "Task":
					LocSprite.GetComponent<tk2dSprite>().SetSprite(currentLang.spriteCollection, "Tasks");
					break;
			}
			
			// Same rule as in SetMenu: Positions[0] for English, Positions[1] for Russian, skipped
			// when the component is absent.
			LocalizationCorrectPosition loc = LocSprite.GetComponent<LocalizationCorrectPosition>();
			if(loc != null)
			{
				switch(language)
				{
					case Language.En:
						LocSprite.transform.localPosition = loc.Positions[0];
						break;
					case Language.Ru:
						LocSprite.transform.localPosition = loc.Positions[1];
						break;
				}
			}
		}
	}

	void SetRules()
	{
		// Spawns one prefab at the world origin with no parent: entry 0 for English, entry 1 for
		// Russian. Both branches take their rotation from entry 0.
		switch (language)
		{
			case Language.En:
				Instantiate(LocalizationSprite[0], Vector3.zero, LocalizationSprite[0].transform.rotation);
				break;
			case Language.Ru:
				Instantiate(LocalizationSprite[1], Vector3.zero, LocalizationSprite[0].transform.rotation);
				break;
		}
	}

	void SetTrain()
	{
		// The outer switch fixes the name suffix. The inner loop then matches each parent by name,
		// so the same parent list serves both languages.
		switch (language)
		{
			case Language.En:
				foreach(GameObject GO in ObjectLocalization)
				{
					// Only Cadr 1, 2, 3, 7 and 11 to 20 are handled. A parent with any other name,
					// such as "Cadr 4", gets no child.
					switch(GO.name)
					{
						case "Cadr 1":
							// The parent name "Cadr N" maps to the prefab "Cadr_N_En"; for
							// example, "Cadr 12" yields "Cadr_12_En". If the pool lacks that name,
							// Find returns null and Instantiate throws.
							GameObject go1 = Instantiate(LocalizationSprite.Find(x=>x.name == "Cadr_1_En"), Vector3.zero, Quaternion.identity) as GameObject;
							go1.transform.parent = GO.transform;
							// Offset index 0 is used in both languages, because the language is
							// already encoded in which prefab was picked.
							go1.transform.localPosition = go1.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 2":
							GameObject go2 = Instantiate(LocalizationSprite.Find(x=>x.name == "Cadr_2_En"), Vector3.zero, Quaternion.identity) as GameObject;
							go2.transform.parent = GO.transform;
							go2.transform.localPosition = go2.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 3":
							GameObject go3 = Instantiate(LocalizationSprite.Find(x=>x.name == "Cadr_3_En"), Vector3.zero, Quaternion.identity) as GameObject;
							go3.transform.parent = GO.transform;
							go3.transform.localPosition = go3.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 7":
							GameObject go7 = Instantiate(LocalizationSprite.Find(x=>x.name == "Cadr_7_En"), Vector3.zero, Quaternion.identity) as GameObject;
							go7.transform.parent = GO.transform;
							go7.transform.localPosition = go7.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 11":
							GameObject go11 = Instantiate(LocalizationSprite.Find(x=>x.name == "Cadr_11_En"), Vector3.zero, Quaternion.identity) as GameObject;
							go11.transform.parent = GO.transform;
							go11.transform.localPosition = go11.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 12":
							GameObject go12 = Instantiate(LocalizationSprite.Find(x=>x.name == "Cadr_12_En"), Vector3.zero, Quaternion.identity) as GameObject;
							go12.transform.parent = GO.transform;
							go12.transform.localPosition = go12.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 13":
							GameObject go13 = Instantiate(LocalizationSprite.Find(x=>x.name == "Cadr_13_En"), Vector3.zero, Quaternion.identity) as GameObject;
							go13.transform.parent = GO.transform;
							go13.transform.localPosition = go13.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 14":
							GameObject go14 = Instantiate(LocalizationSprite.Find(x=>x.name == "Cadr_14_En"), Vector3.zero, Quaternion.identity) as GameObject;
							go14.transform.parent = GO.transform;
							go14.transform.localPosition = go14.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 15":
							GameObject go15 = Instantiate(LocalizationSprite.Find(x=>x.name =="Cadr_15_En"), Vector3.zero, Quaternion.identity) as GameObject;
							go15.transform.parent = GO.transform;
							go15.transform.localPosition = go15.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 16":
							GameObject go16 = Instantiate(LocalizationSprite.Find(x=>x.name =="Cadr_16_En"), Vector3.zero, Quaternion.identity) as GameObject;
							go16.transform.parent = GO.transform;
							go16.transform.localPosition = go16.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 17":
							GameObject go17 = Instantiate(LocalizationSprite.Find(x=>x.name =="Cadr_17_En"), Vector3.zero, Quaternion.identity) as GameObject;
							go17.transform.parent = GO.transform;
							go17.transform.localPosition = go17.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 18":
							GameObject go18 = Instantiate(LocalizationSprite.Find(x=>x.name =="Cadr_18_En"), Vector3.zero, Quaternion.identity) as GameObject;
							go18.transform.parent = GO.transform;
							go18.transform.localPosition = go18.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 19":
							GameObject go19 = Instantiate(LocalizationSprite.Find(x=>x.name =="Cadr_19_En"), Vector3.zero, Quaternion.identity) as GameObject;
							go19.transform.parent = GO.transform;
							go19.transform.localPosition = go19.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 20":
							GameObject go20 = Instantiate(LocalizationSprite.Find(x=>x.name =="Cadr_20_En"), Vector3.zero, Quaternion.identity) as GameObject;
							go20.transform.parent = GO.transform;
							go20.transform.localPosition = go20.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
					}
				}
				break;
			case Language.Ru:
				foreach(GameObject GO in ObjectLocalization)
				{
				Debug.Log(GO.name);
					switch(GO.name)
					{
						case "Cadr 1":
							// Mirrors the English block with the "_Ru" suffix; for example, "Cadr
							// 1" instantiates "Cadr_1_Ru" and parents it under that parent.
							GameObject go1 = Instantiate(LocalizationSprite.Find(x=>x.name == "Cadr_1_Ru"), Vector3.zero, Quaternion.identity) as GameObject;
							go1.transform.parent = GO.transform;
							go1.transform.localPosition = go1.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 2":
							GameObject go2 = Instantiate(LocalizationSprite.Find(x=>x.name == "Cadr_2_Ru"), Vector3.zero, Quaternion.identity) as GameObject;
							go2.transform.parent = GO.transform;
							go2.transform.localPosition = go2.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 3":
							GameObject go3 = Instantiate(LocalizationSprite.Find(x=>x.name == "Cadr_3_Ru"), Vector3.zero, Quaternion.identity) as GameObject;
							go3.transform.parent = GO.transform;
							go3.transform.localPosition = go3.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 7":
							GameObject go7 = Instantiate(LocalizationSprite.Find(x=>x.name == "Cadr_7_Ru"), Vector3.zero, Quaternion.identity) as GameObject;
							go7.transform.parent = GO.transform;
							go7.transform.localPosition = go7.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 11":
							GameObject go11 = Instantiate(LocalizationSprite.Find(x=>x.name == "Cadr_11_Ru"), Vector3.zero, Quaternion.identity) as GameObject;
							go11.transform.parent = GO.transform;
							go11.transform.localPosition = go11.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 12":
							GameObject go12 = Instantiate(LocalizationSprite.Find(x=>x.name == "Cadr_12_Ru"), Vector3.zero, Quaternion.identity) as GameObject;
							go12.transform.parent = GO.transform;
							go12.transform.localPosition = go12.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 13":
							GameObject go13 = Instantiate(LocalizationSprite.Find(x=>x.name == "Cadr_13_Ru"), Vector3.zero, Quaternion.identity) as GameObject;
							go13.transform.parent = GO.transform;
							go13.transform.localPosition = go13.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 14":
							GameObject go14 = Instantiate(LocalizationSprite.Find(x=>x.name == "Cadr_14_Ru"), Vector3.zero, Quaternion.identity) as GameObject;
							go14.transform.parent = GO.transform;
							go14.transform.localPosition = go14.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 15":
							GameObject go15 = Instantiate(LocalizationSprite.Find(x=>x.name =="Cadr_15_Ru"), Vector3.zero, Quaternion.identity) as GameObject;
							go15.transform.parent = GO.transform;
							go15.transform.localPosition = go15.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 16":
							GameObject go16 = Instantiate(LocalizationSprite.Find(x=>x.name =="Cadr_16_Ru"), Vector3.zero, Quaternion.identity) as GameObject;
							go16.transform.parent = GO.transform;
							go16.transform.localPosition = go16.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 17":
							GameObject go17 = Instantiate(LocalizationSprite.Find(x=>x.name =="Cadr_17_Ru"), Vector3.zero, Quaternion.identity) as GameObject;
							go17.transform.parent = GO.transform;
							go17.transform.localPosition = go17.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 18":
							GameObject go18 = Instantiate(LocalizationSprite.Find(x=>x.name =="Cadr_18_Ru"), Vector3.zero, Quaternion.identity) as GameObject;
							go18.transform.parent = GO.transform;
							go18.transform.localPosition = go18.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 19":
							GameObject go19 = Instantiate(LocalizationSprite.Find(x=>x.name =="Cadr_19_Ru"), Vector3.zero, Quaternion.identity) as GameObject;
							go19.transform.parent = GO.transform;
							go19.transform.localPosition = go19.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
						case "Cadr 20":
							GameObject go20 = Instantiate(LocalizationSprite.Find(x=>x.name =="Cadr_20_Ru"), Vector3.zero, Quaternion.identity) as GameObject;
							go20.transform.parent = GO.transform;
							go20.transform.localPosition = go20.GetComponent<LocalizationCorrectPosition>().Positions[0];
							break;
					}
				}
				break;
		}
	}

	/// <summary>
	/// Not called by any code in this class. It applies Russian by running SwitchLang, then
	/// persists the key. The stored "Ru" must match the case checked in Awake.
	/// </summary>
	void Ru()
	{
		language = Language.Ru;
		SwitchLang ();
		// Save writes the preference to disk immediately instead of waiting for a normal quit, so
		// the choice survives an abrupt exit.
		PlayerPrefs.SetString ("language", "Ru");
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Same sequence as Ru. The stored "En" is read back through the default branch of Awake, so
	/// any non-"Ru" value means English there.
	/// </summary>
	void Eng()
	{
		language = Language.En;
		SwitchLang ();
		PlayerPrefs.SetString ("language", "En");
		PlayerPrefs.Save ();
	}

}
