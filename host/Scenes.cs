// The host's scenes: each scene's objects built in code as the scene file would hold them, with
// blank art (a sprite is a name), silent clips and the references that the scripts expect.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Register only hands Player a builder for each scene name. Each builder makes a scene's objects
/// through the small helpers below and wires the references that the game scripts read.
/// </summary>
static class Scenes
{
	/// <summary>
	/// Slot (row, column) sits at x = Left + column * CellWidth and y = Top - row * CellHeight, and
	/// Program.Slot inverts this: column 8 is at x = -320 + 640 = 320, and row 11 at y = 440 - 825
	/// = -385.
	/// </summary>
	public const float Left = -320, Top = 440, CellWidth = 80, CellHeight = 75;
	/// <summary>
	/// These make the clip names WriteOne to WriteNine, which Program.Screen turns back into
	/// digits.
	/// </summary>
	static readonly string[] Digits = { "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine" };
	/// <summary>
	/// Languages puts these names into both language collections in this order; Exit's index here
	/// is 7.
	/// </summary>
	static readonly string[] LocalizedSprites = { "Play", "Rules", "Survival", "Tasks", "Cong", "Menu", "Next", "Exit", "Restart", "Game", "Over", "Level", "Wait", "Hint", "Cancel" };

	public static void Register()
	{
		// StoryMode and SurvivalMode share the Game builder and differ only in the mode they pass.
		Player.Scene("StartScreen", StartScreen);
		Player.Scene("Rules", Rules);
		Player.Scene("StoryMode", () => Game(PlayMode.Story));
		Player.Scene("SurvivalMode", () => Game(PlayMode.Surival));
		Player.Scene("Train", Train);
	}

	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		// The position is set after parenting, so x, y and z are relative to the parent, or world
		// coordinates when there is none.
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static T Add<T>(GameObject go) where T : Component
	{
		return go.AddComponent<T>();
	}

	static tk2dSprite Sprite(GameObject go, string art)
	{
		// A tk2dSprite already on the object is reused; each call gives it a new one-sprite
		// collection, "Art", holding only this name.
		var sprite = go.GetComponent<tk2dSprite>() ?? go.AddComponent<tk2dSprite>();
		sprite.SetSprite(Collection("Art", art), art);
		return sprite;
	}

	static tk2dSpriteCollectionData Collection(string name, params string[] sprites)
	{
		var data = new tk2dSpriteCollectionData();
		data.name = name;
		data.spriteNames.AddRange(sprites);
		return data;
	}

	static tk2dButton Button(GameObject go, GameObject target, string message, float width = 160, float height = 80)
	{
		var button = go.AddComponent<tk2dButton>();
		button.targetObject = target;
		button.messageName = message;
		// The BoxCollider must be on the object once the button is added; its size is the tap
		// area, 160 by 80 by default.
		go.GetComponent<BoxCollider>().size = new Vector3(width, height, 10);
		return button;
	}

	static GameObject SpriteButton(string name, Transform parent, float x, float y, GameObject target, string message)
	{
		GameObject go = Make(name, parent, x, y);
		// The sprite's art has the same name as the object.
		Sprite(go, name);
		Button(go, target, message);
		return go;
	}

	static AudioClip Sound(string name)
	{
		var clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	static AnimationClip Clip(string name, float length, bool loop = false)
	{
		var clip = new AnimationClip();
		clip.name = name;
		clip.length = length;
		clip.loop = loop;
		return clip;
	}

	static Animation Animated(GameObject go, AnimationClip clip)
	{
		var animation = go.AddComponent<Animation>();
		animation.clip = clip;
		return animation;
	}

	static tk2dSpriteAnimator Animator(GameObject go, params tk2dSpriteAnimationClip[] clips)
	{
		// The animator is reused if present, and clips are appended after any it already has.
		var animator = go.GetComponent<tk2dSpriteAnimator>() ?? go.AddComponent<tk2dSpriteAnimator>();
		animator.Clips.AddRange(clips);
		return animator;
	}

	static tk2dSpriteAnimationClip Frames(string name, int frames, float fps, bool loop = false)
	{
		// The arguments are the clip name, its frame count and frames per second: the write clips
		// are 30 frames at 60 a second.
		return new tk2dSpriteAnimationClip(name, frames, fps, loop);
	}

	static IEnumerable<tk2dSpriteAnimationClip> WriteClips()
	{
		return Digits.Select(d => Frames("Write" + d, 30, 60));
	}

	static GameObject Camera(float x, float y)
	{
		// Z -200 puts the camera in front of everything built at z 0 or a little less. The
		// MainCamera tag makes it Camera.main, which Program uses for views and taps.
		GameObject cam = Make("Main Camera", null, x, y, -200);
		cam.tag = "MainCamera";
		Add<Camera>(cam);
		return cam;
	}

	/// <summary>
	/// The two language collections, every localised sprite in each, Exit at id 7.
	/// </summary>
	static List<tk2dSpriteCollection> Languages()
	{
		// Each language gets its own collection holding every name in LocalizedSprites.
		return new[] { "En", "Ru" }.Select(lang =>
		{
			var collection = new tk2dSpriteCollection();
			collection.name = lang;
			collection.spriteCollection = Collection(lang, LocalizedSprites);
			return collection;
		}).ToList();
	}

	static LocalizationCore Localization(LocalizationMode mode)
	{
		var core = Add<LocalizationCore>(Make("LocalizationCore"));
		core.mode = mode;
		core.collections = Languages();
		// Both lists start empty; the scene builders fill them after the objects exist.
		core.LocalizationSprite = new List<GameObject>();
		core.ObjectLocalization = new List<GameObject>();
		return core;
	}

	static GameObject Prefab(GameObject root)
	{
		// The same root is returned so the call can sit inside an assignment.
		Player.MakePrefab(root);
		return root;
	}

	/// <summary>
	/// A language's picture, text or page, placed by its LocalizationCorrectPosition.
	/// </summary>
	static GameObject LocalizedPrefab(string name, params Vector3[] positions)
	{
		GameObject go = Make(name);
		Sprite(go, name);
		// The listed positions go to LocalizationCorrectPosition as they are.
		Add<LocalizationCorrectPosition>(go).Positions = positions.ToList();
		return Prefab(go);
	}

	static void StartScreen()
	{
		Camera(0, 0);
		LocalizationCore localization = Localization(LocalizationMode.MainMenu);

		var menu = Add<MainMenu>(Make("MainMenu"));
		// Both menus hang under MainMenu, and every menu button sends its message to it. PlayMenu
		// is hidden until "SwitchToPlayMenu".
		menu.MenuMain = Make("MenuMain", menu.transform).transform;
		menu.PlayMenu = Make("PlayMenu", menu.transform).transform;
		SpriteButton("Play", menu.MenuMain, 0, 200, menu.gameObject, "SwitchToPlayMenu");
		SpriteButton("Rules", menu.MenuMain, 0, 0, menu.gameObject, "Rules");
		SpriteButton("Exit", menu.MenuMain, 0, -200, menu.gameObject, "Exit");
		SpriteButton("Survival", menu.PlayMenu, 0, 200, menu.gameObject, "Tetris");
		SpriteButton("Task", menu.PlayMenu, 0, 0, menu.gameObject, "Task");
		menu.PlayMenu.gameObject.SetActive(false);
		// First needs every name here to match a built object; the buttons above must therefore
		// exist first.
		localization.LocalizationSprite.AddRange(new[] { "Play", "Rules", "Exit", "Survival", "Task" }.Select(n => Player.Objects().First(go => go.name == n)));

		// The language buttons send "Ru" and "Eng" to the LocalizationCore object.
		SpriteButton("Ru", null, -150, -500, localization.gameObject, "Ru");
		SpriteButton("En", null, 150, -500, localization.gameObject, "Eng");

		GameObject bird = Make("Bird", null, 250, 450);
		var flap = Add<tk2dAnimatedSprite>(bird);
		Sprite(bird, "Bird");
		flap.Clips.Add(Frames("Flap", 24, 12));
		// The bird plays "Flap" when reacted to. Its tap area is the child BirdTouch, a 120 by 120
		// collider with Click_On.
		Add<AnimationReaction>(bird).AnimationClick = "Flap";
		GameObject touch = Make("BirdTouch", bird.transform);
		Add<Click_On>(touch);
		Add<BoxCollider>(touch).size = new Vector3(120, 120, 10);
	}

	static void Rules()
	{
		Camera(0, 0);
		LocalizationCore localization = Localization(LocalizationMode.Rules);
		localization.LocalizationSprite.Add(LocalizedPrefab("RulesTitleEn"));
		localization.LocalizationSprite.Add(LocalizedPrefab("RulesTitleRu"));

		var rules = Add<global::Rules>(Make("Rules"));
		rules.TotalPage = 5;
		rules.ObjectMain = Make("Pages").transform;
		// The pages lie 800 units apart along x, from Page1 at 0 to Page5 at 3200.
		for (int page = 1; page <= 5; page++)
			Sprite(Make("Page" + page, rules.ObjectMain, (page - 1) * 800, 0), "Page" + page);
		rules.audio = Add<AudioSource>(rules.gameObject);
		rules.audio.clip = Sound("PageTurn");
	}

	static void Colliders(Transform parent, string prefix, string tag, int count, bool rows)
	{
		// Lines are named from 1, so Horizontal_1 is row 0. Row lines sit at each row's y and span
		// all 9 columns. Column lines sit at each column's x, centred at 440 - 5.5 * 75 = 27.5,
		// midway between row 0 and row 11. Each is 2 units short of a cell so that neighbours
		// don't overlap.
		for (int i = 0; i < count; i++)
		{
			GameObject line = rows
				? Make(prefix + (i + 1), parent, 0, Top - i * CellHeight)
				: Make(prefix + (i + 1), parent, Left + i * CellWidth, Top - 5.5f * CellHeight);
			line.tag = tag;
			Add<BoxCollider>(line).size = rows ? new Vector3(9 * CellWidth, CellHeight - 2, 10) : new Vector3(CellWidth - 2, 12 * CellHeight, 10);
		}
	}

	static void Game(PlayMode mode)
	{
		// The GameStarter object is the manager; the end-menu buttons below send their messages to
		// it.
		var starter = Add<TestGameStarter>(Make("GameStarter"));
		starter.mode = mode;
		GameObject manager = starter.gameObject;
		Add<tk2dUIManager>(Make("UIManager"));
		LocalizationCore localization = Localization(mode == PlayMode.Story ? LocalizationMode.Story : LocalizationMode.Survival);
		localization.ObjectLocalization.Add(LocalizedPrefab("PictureEn", new Vector3(0, 0, -1)));
		localization.ObjectLocalization.Add(LocalizedPrefab("PictureRu", new Vector3(0, 0, -1)));

		GameObject cam = Camera(0, 0);
		starter.Cam = Add<CameraManipulator>(cam);
		starter.Cam.audio = Add<AudioSource>(cam);
		starter.Cam.audio.clip = Sound("PageTurn");
		// The ask panel is a child of the camera, so it moves with it. Yes and No send "OK" and
		// "Cancel" to AskTrain.
		var ask = Add<AskTrain>(Make("AskTrain", cam.transform));
		starter.train = ask;
		ask.Pan = Make("Pan", ask.transform, 0, 560, 1).transform;
		Sprite(ask.Pan.gameObject, "Pan");
		ask.Pic = Make("Picture", ask.transform, 0, 600).transform;
		ask.Yes = SpriteButton("Yes", ask.transform, -150, 540, ask.gameObject, "OK").transform;
		ask.No = SpriteButton("No", ask.transform, 150, 540, ask.gameObject, "Cancel").transform;

		Transform lines = Make("Lines").transform;
		// These lines give the cell command its crossings.
		Colliders(lines, "Horizontal_", "HorizontalCollider", 12, true);
		Colliders(lines, "Vertical_", "VerticalCollider", 9, false);

		var audio = Add<AudioCore>(Make("AudioCore"));
		audio.audio = Add<AudioSource>(audio.gameObject);
		audio.GameOver = Sound("GameOver");
		audio.Win = Sound("Win");
		audio.Buble = Sound("Bubble");
		audio.Frame = Sound("Frame");
		audio.StrikeOut = Sound("StrikeOut");
		audio.DelLine = Sound("DelLine");

		if (mode == PlayMode.Story)
		{
			var indicator = Add<Indicator>(Make("Indicator", null, 60, 600));
			// The story indicator has 7 segments, 40 units apart, each switching between an empty
			// and a full sprite.
			indicator.Segments = Enumerable.Range(1, 7).Select(i => Switch(Make("Segment_" + i, indicator.transform, (i - 1) * 40, 0), "SegmentEmpty", "SegmentFull")).ToArray();
		}

		Add<MathCore>(Make("MathCore"));
		GameObject prompter = Make("Prompter");
		starter.score = Add<ScanCore>(prompter);
		Add<Prompter>(prompter).manager = starter;

		var graphics = Add<GraphicsCore>(Make("GraphicsCore"));
		GameObject cell = Make("Cell");
		// The Cell prefab carries the write clips and a single StrikeOut child at z -1, which is
		// the child Program.Screen checks for a struck cell.
		Animator(cell, WriteClips().ToArray());
		var cellGraphics = Add<CellGraphics>(cell);
		GameObject strike = Make("StrikeOut", cell.transform, 0, 0, -1);
		Animator(strike, Frames("Strike", 20, 40));
		cellGraphics.StrikeOut = strike.transform;
		graphics.NumberPicture = Prefab(cell).transform;
		// The select frame and both hint marks start at (-100, -100), where Program.Slot finds no
		// slot; PromterSelecter parks the marks at the same point.
		GameObject frame = Make("SelectFrame", null, -100, -100);
		Animator(frame, Frames("Frame", 10, 10, true));
		graphics.SelectFrame = Add<SelectFrame>(frame);
		var hint = Add<PromterSelecter>(Make("HintMarks"));
		hint.First = Animator(Make("HintMark_1", hint.transform, -100, -100), Frames("HintMark", 30, 10));
		hint.Second = Animator(Make("HintMark_2", hint.transform, -100, -100), Frames("HintMark", 30, 10));
		graphics.SelectHint = hint;
		graphics.dragonfly = Add<DragonFly>(Make("DragonFly", null, 0, -380));
		Sprite(graphics.dragonfly.gameObject, "DragonFly");

		var input = Add<UserInput>(Make("UserInput"));
		// Pen, Undo and Hint sit along y = -560 at x -250, 0 and 250, and all send their messages
		// to UserInput.
		input.Pen = SpriteButton("Pen", input.transform, -250, -560, input.gameObject, "ReWriteNumber").GetComponent<tk2dButton>();
		input.Undo = SpriteButton("Undo", input.transform, 0, -560, input.gameObject, "UndoGame").GetComponent<tk2dButton>();
		input.Hint = SpriteButton("Hint", input.transform, 250, -560, input.gameObject, "ClickHint").GetComponent<tk2dButton>();
		// The stars built on Pen and Undo are the ones DragonFly.Fly makes shine.
		var penStar = Add<PenHintEffect>(input.Pen.gameObject);
		penStar.Star = Star("PenStar", input.Pen.transform);
		var undoStar = Add<UndoHintEffect>(input.Undo.gameObject);
		undoStar.Star = Star("UndoStar", input.Undo.transform);
		graphics.dragonfly.Pen = penStar;
		graphics.dragonfly.Undo = undoStar;
		// The clock lives on the Hint button, with its hands and bell as children.
		var clock = Add<Clock>(input.Hint.gameObject);
		clock.Hint = input.Hint;
		clock.HintSprite = input.Hint.GetComponent<tk2dSprite>();
		clock.Hour = Make("HourHand", input.Hint.transform).transform;
		clock.Min = Make("MinuteHand", input.Hint.transform).transform;
		clock.ClockAni = Animated(Make("ClockBell", input.Hint.transform, 0, 50), Clip("Ring", 0.5f));
		Sprite(clock.ClockAni.gameObject, "Bell");

		var pen = Add<PanelPen>(Make("PanelPen", null, -250, -460));
		pen.state = ClockState.UnSleep;
		// The panel starts in UnSleep and gets three clips.
		pen.PanAni = Animator(Make("PanelPenSprite", pen.transform), Frames("UpSleepIdle", 20, 10), Frames("TimePanWakeUp", 10, 10), Frames("PenSleep", 10, 10));
		pen.ZzzAni = Animated(Make("Zzz", pen.transform, 40, 40), Clip("Zzz", 1));
		Sprite(pen.ZzzAni.gameObject, "Zzz");

		GameObject bar = Make("RedUndo", null, 0, -480);
		var paint = Add<CancelPaint>(bar);
		paint.UpSprite = Add<tk2dClippedSprite>(bar);
		// The clipped width starts at 0, which Program's Describe shows as "shows 0.00"; the coin
		// text starts at "0".
		paint.UpSprite.ClipRect = new Rect(0, 0, 0, 1);
		paint.InputButton = input.Undo.GetComponent<tk2dSprite>();
		paint.text = Add<tk2dTextMesh>(Make("Coins", bar.transform, 100, 0));
		paint.text.text = "0";
		paint.text.Commit();

		// Only the story shows the score; survival keeps its ManagerScore for the points it counts.
		GameObject score = Make("Score", null, -250, 600);
		if (mode == PlayMode.Story)
			Add<tk2dTextMesh>(score);
		Add<ManagerScore>(score);

		var esc = Add<EscMenu>(Make("EscMenu"));
		// Each menu part is built here and hidden by the loop below; its buttons send their
		// messages to the manager.
		esc.Menu = SpriteButton("MainMenuEsc", esc.transform, 0, 100, manager, "MainMenu").transform;
		esc.Restart = SpriteButton("ReloadEsc", esc.transform, 0, -50, manager, "RestartMission").transform;
		esc.Back = Sprited("EscBack", esc.transform, 0, 0, 5);
		starter.Esc = esc;
		var over = Add<GameOverMenu>(Make("GameOverMenu"));
		over.Game = Sprited("Game", over.transform, 0, 200);
		over.Over = Sprited("Over", over.transform, 0, 120);
		over.Menu = SpriteButton("MainMenuGameOver", over.transform, 0, -100, manager, "MainMenu").transform;
		over.ReStart = SpriteButton("ReloadGameOver", over.transform, 0, -250, manager, "RestartMission").transform;
		over.Back = Sprited("GameOverBack", over.transform, 0, 0, 5);
		starter.GameOver = over;
		var win = Add<CongratulationMenu>(Make("CongratulationMenu"));
		win.PictureUp = Sprited("Congratulation", win.transform, 0, 150);
		var congratulation = Add<CongratulationScript>(win.PictureUp.gameObject);
		congratulation.ThisObject = Add<Animation>(win.PictureUp.gameObject);
		congratulation.start = Clip("CongStart", 1);
		// The event at time 1, the end of the 1-second CongStart clip, calls "Loop".
		congratulation.start.AddEvent(new AnimationEvent { time = 1, functionName = "Loop" });
		congratulation.loops = Clip("CongLoop", 2, true);
		congratulation.Cloud1 = Animated(Sprited("Cloud1", win.PictureUp, -200, 100).gameObject, Clip("Cloud", 2, true));
		congratulation.Cloud2 = Animated(Sprited("Cloud2", win.PictureUp, 200, 100).gameObject, Clip("Cloud", 2, true));
		win.Next = SpriteButton("NextStageCong", win.transform, 0, -100, manager, "NextStage").transform;
		win.Menu = SpriteButton("MainMenuCong", win.transform, 0, -250, manager, "MainMenu").transform;
		win.Back = Sprited("CongBack", win.transform, 0, 0, 5);
		starter.WinMenu = win;
		foreach (Transform part in new[] { esc.Menu, esc.Restart, esc.Back, over.Game, over.Over, over.Menu, over.ReStart, over.Back, win.PictureUp, win.Next, win.Menu, win.Back })
			part.gameObject.SetActive(false);

		GameObject wait = Make("Wait", null, 0, 0, -20);
		// The spinner and its text sit at z -20 and stay hidden until shown.
		starter.Wait = Animator(wait.AddComponent<tk2dUISpriteAnimator>().gameObject, Frames("Spin", 12, 12, true));
		Sprited("WaitText", wait.transform, 0, -100);
		wait.SetActive(false);

		if (mode == PlayMode.Surival)
		{
			// Survival gets the level banner; the story gets the level pages and saving instead.
			var banner = Add<NextLevelSurvival>(Make("NextLevelSurvival", null, 0, -400));
			banner.Left = Animated(Sprited("Level", banner.transform, -80, 0).gameObject, Clip("BannerLeft", 1.5f));
			banner.Right = Animated(Make("BannerRight", banner.transform, 80, 0), Clip("BannerRight", 1.5f));
			banner.text = Add<tk2dTextMesh>(banner.Right.gameObject);
			starter.NextLevelSurvival = banner;
		}
		else
		{
			Vector3[] pages = { new Vector3(0, 2360, 0), new Vector3(800, 2360, 0), new Vector3(800, 3640, 0) };
			for (int level = 1; level <= 48; level++)
			{
				// There are 48 levels, 16 to a page in a 4 by 4 grid. Level 21 takes page (800,
				// 2360) and place 4, which is column 0, row 1, so it sits at x = 800 - 270 = 530
				// and y = 2360 + 300 - 200 = 2460.
				Vector3 page = pages[(level - 1) / 16];
				int place = (level - 1) % 16;
				GameObject button = Make("Level_" + level, null, page.x - 270 + place % 4 * 180, page.y + 300 - place / 4 * 200);
				button.tag = "LevelButton";
				Sprite(button, "Lock");
				// The Lock sprite is drawn on every level button except level 1.
				button.GetComponent<MeshRenderer>().enabled = level != 1;
				var switcher = Add<Switcher>(button);
				switcher.enabled = false;
				// Empty and Full start hidden; both send "Level" + number + "Load", so level 21
				// sends "Level21Load".
				switcher.Empty = LevelPart("Empty", button, manager, level);
				switcher.Full = LevelPart("Full", button, manager, level);
			}
			foreach (Vector3 page in pages)
				for (int to = 1; to <= 3; to++)
					SpriteButton("ToLevel" + to, null, page.x - 400 + to * 200, page.y - 560, cam, "ToLevel" + to);
			Add<SaveAndLoad>(Make("SaveAndLoad"));
		}

		// FirstOrDefault and the null filter skip names that the current mode didn't build, such
		// as Level, which only survival makes.
		localization.LocalizationSprite.AddRange(new[] { "Picture", "Congratulation", "MainMenuCong", "NextStageCong", "MainMenuEsc", "ReloadEsc", "MainMenuGameOver", "Game", "Over", "ReloadGameOver", "Level", "WaitText", "Hint", "Undo", "RedUndo" }
			.Select(n => Player.Objects().FirstOrDefault(go => go.name == n)).Where(go => go != null));
	}

	static Transform LevelPart(string name, GameObject level, GameObject manager, int number)
	{
		GameObject part = Make(name, level.transform);
		Sprite(part, "Level" + name);
		// Level buttons get a 150 by 150 tap area and start hidden.
		Button(part, manager, "Level" + number + "Load", 150, 150);
		part.SetActive(false);
		return part.transform;
	}

	static Switcher Switch(GameObject go, string empty, string full)
	{
		var switcher = Add<Switcher>(go);
		// Both sprites sit on the same spot of the object.
		switcher.Empty = Sprited(empty, go.transform, 0, 0);
		switcher.Full = Sprited(full, go.transform, 0, 0);
		return switcher;
	}

	static Transform Sprited(string name, Transform parent, float x, float y, float z = 0)
	{
		GameObject go = Make(name, parent, x, y, z);
		Sprite(go, name);
		return go.transform;
	}

	static Animation Star(string name, Transform button)
	{
		// The star sits 60 units above its button and starts hidden.
		Animation star = Animated(Sprited(name, button, 0, 60).gameObject, Clip("Shine", 0.5f));
		star.gameObject.SetActive(false);
		return star;
	}

	static void Train()
	{
		Camera(0, 0);
		LocalizationCore localization = Localization(LocalizationMode.Train);
		// Every listed frame number gets one localized picture per language.
		foreach (int n in new[] { 1, 2, 3, 7, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20 })
			foreach (string lang in new[] { "En", "Ru" })
				localization.LocalizationSprite.Add(LocalizedPrefab("Cadr_" + n + "_" + lang, new Vector3(0, 120, -1)));

		GameObject map = Make("Map");
		var tiles = Add<AddTileComponent>(map);
		var engine = Add<TrainEngine>(map);
		Add<AudioSource>(map);
		// Map carries the tile builder, the engine and an audio source; the rewrite button and the
		// pen send their messages to it.
		engine.Map = map;
		// Clips are named after the sounds they stand for, in this order.
		engine.Clips = new[] { "StrikeOut", "Frame", "Rewrite", "GameOver", "Click", "DelLine" }.Select(Sound).ToArray();

		// The first sheet's row lines hang under the map, and the Sheet prefab holds the same 12
		// lines; the 9 column lines are one separate object.
		tiles.FirstSheet = Make("Sheet_1", map.transform).transform;
		Colliders(tiles.FirstSheet, "Horizontal_", "HorizontalCollider", 12, true);
		GameObject sheet = Make("Sheet");
		Colliders(sheet.transform, "Horizontal_", "HorizontalCollider", 12, true);
		tiles.Sheet = Prefab(sheet).transform;
		GameObject verticals = Make("VerticalColliders");
		Colliders(verticals.transform, "Vertical_", "VerticalCollider", 9, false);
		engine.VerticalColiders = verticals;

		// Program.IsCell treats clones of this InstTest prefab as board cells.
		GameObject cell = Make("InstTest");
		Animator(cell, WriteClips().Concat(new[] { Frames("WriteFrame", 10, 10, true) }).ToArray());
		Add<ControlAnimation>(cell);
		engine.InstTest = Prefab(cell).transform;
		GameObject frame = Make("Frame", null, -100, -100, 1);
		Animator(frame, Frames("WriteFrame", 10, 10, true));
		Add<ControlAnimation>(frame);
		engine.Frame = frame.transform;
		GameObject strike = Make("Strike");
		var strikeSprite = Add<tk2dAnimatedSprite>(strike);
		Sprite(strike, "Strike");
		strikeSprite.Clips.Add(Frames("Strike", 20, 40));
		// Strike clones play their clip as soon as they run.
		strikeSprite.playAutomatically = true;
		engine.Strike = Prefab(strike).transform;
		GameObject selected = Make("FrameSelected");
		Animator(selected, Frames("Select", 10, 10, true));
		Sprite(selected, "FrameSelected");
		engine.FrameSelected = Prefab(selected).transform;

		// The rewrite button sends "ReWriteNumber" to the map.
		tiles.ButtonRewrite = SpriteButton("ButtonRewrite", null, 250, -560, map, "ReWriteNumber").GetComponent<tk2dButton>();
		engine.Menu = Sprited("Menu", null, 0, 0, -10).gameObject;
		engine.GameOver1 = Sprited("GameOver1", null, 0, 100, -10).gameObject;
		engine.GameOver2 = Sprited("GameOver2", null, 0, -100, -10).gameObject;
		foreach (GameObject go in new[] { engine.Menu, engine.GameOver1, engine.GameOver2 })
			go.SetActive(false);

		// The pen gets twenty hidden frames, "Cadr 1" to "Cadr 20", which are also localized. The
		// pen itself starts hidden, and PenRules starts its first part from OnEnable, so showing
		// the pen starts the tutorial.
		var pen = Add<PenRules>(Make("Pen", null, 0, -520, -5));
		Sprite(pen.gameObject, "PenHand");
		pen.Map = map;
		pen.Cadrs = Enumerable.Range(1, 20).Select(n => Sprited("Cadr " + n, pen.transform, 0, 0).gameObject).ToList();
		pen.Cadrs.ForEach(c => c.SetActive(false));
		localization.ObjectLocalization.AddRange(pen.Cadrs);
		engine.Pen = pen;
		pen.gameObject.SetActive(false);
	}
}
