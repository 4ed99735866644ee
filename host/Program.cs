// The host: does Unity's part for the game. It builds the scenes (Scenes.cs), runs the frames, takes
// typed commands from standard input and prints the screen as text after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each command pushes input through Player.Frame, lets the game settle and then prints Screen();
/// Start has to run before any Execute, since it registers and loads the first scene.
/// </summary>
public static class Program
{
	/// <summary>
	/// Game time let pass after a tap or a key, so what it started can be seen.
	/// </summary>
	const int SettleFrames = 60;

	static int Main()
	{
		Console.WriteLine("Commands: tap NAME | cell ROW COL | click X Y | key NAME | wait SECONDS | quit");
		Start();
		Console.Write(Screen());
		string line;
		// Quitting is checked before each read, so a quit command ends the loop without waiting
		// for more input; end of input ends it too.
		while (!Player.Quitting && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and lines starting with # are skipped without an echo, so a command
			// script can hold notes.
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			string refused = Execute(line);
			// A refused command prints only its reason and no screen, because nothing changed;
			// once the game is quitting no screen is printed either.
			if (refused != null)
				Console.WriteLine(refused + Environment.NewLine);
			else if (!Player.Quitting)
				Console.Write(Screen());
		}
		// When input runs out without a quit command, the game is still asked to quit before the
		// closing line.
		if (!Player.Quitting)
			Application.Quit();
		Console.WriteLine("The game has ended.");
		return 0;
	}

	public static void Start()
	{
		// The scenes are registered before the first load, which names one of them.
		Scenes.Register();
		Player.LoadScene("StartScreen");
		Frames(SettleFrames);
	}

	/// <summary>
	/// Carries out one command; what can't be done is answered and changes nothing.
	/// </summary>
	public static string Execute(string line)
	{
		// The line splits into at most two parts, the command and the rest: "tap Play Button"
		// gives rest "Play Button", which tap matches as one name.
		string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
		// Only cell and click use these words.
		string[] numbers = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		float a, b;
		switch (words[0])
		{
			case "tap":
				// OrderBy on a bool puts false first, so among visible objects of that name one
				// that has a BoxCollider is preferred.
				GameObject target = OnScreen().Where(go => go.name == rest).OrderBy(go => go.GetComponent<BoxCollider>() == null).FirstOrDefault();
				if (target == null)
					return "No " + rest + " on screen.";
				Press(ToScreen(target.transform.position));
				return null;
			case "cell":
				// The 1-based names come from Scenes.Colliders: "cell 3 2" finds Horizontal_3 at y
				// = 440 - 2*75 = 290 and Vertical_2 at x = -320 + 80 = -240, and taps at their
				// crossing.
				GameObject row = OnScreen().FirstOrDefault(go => go.name == "Horizontal_" + numbers.FirstOrDefault());
				GameObject column = OnScreen().FirstOrDefault(go => go.name == "Vertical_" + numbers.ElementAtOrDefault(1));
				if (row == null || column == null)
					return "No such cell on screen.";
				Press(ToScreen(new Vector3(column.transform.position.x, row.transform.position.y, 0)));
				return null;
			case "click":
				// X and Y are already screen coordinates and go to Press unchanged.
				if (numbers.Length != 2 || !Number(numbers[0], out a) || !Number(numbers[1], out b))
					return "click takes X and Y.";
				Press(new Vector3(a, b, 0));
				return null;
			case "key":
				KeyCode key;
				if (!Enum.TryParse(rest, out key) || key == KeyCode.None)
					return "No key " + rest + ".";
				// The key is held for one frame and let go on the next, so a script sees its press
				// and its release on separate frames.
				Input.SetKey(key, true);
				Player.Frame();
				Input.SetKey(key, false);
				Player.Frame();
				Frames(SettleFrames);
				return null;
			case "wait":
				// Seconds are rounded to frames: 0.5 gives 30 frames and 0.01 gives 1; negative
				// values are refused.
				if (!Number(rest, out a) || a < 0)
					return "wait takes seconds.";
				Frames((int)Math.Round(a * 60));
				return null;
			case "quit":
				Application.Quit();
				return null;
		}
		return "Unknown command: " + words[0];
	}

	static bool Number(string text, out float value)
	{
		// The invariant culture makes "1.5" parse the same on every system locale.
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	static void Frames(int count)
	{
		// The loop stops early once the game starts quitting.
		for (int i = 0; i < count && !Player.Quitting; i++)
			Player.Frame();
	}

	static void Press(Vector3 screenPoint)
	{
		// As with keys, the button goes down on one frame and up on the next, at the same point.
		Input.SetMouse(true, screenPoint);
		Player.Frame();
		Input.SetMouse(false, screenPoint);
		Player.Frame();
		Frames(SettleFrames);
	}

	static Vector3 ToScreen(Vector3 world)
	{
		// One world unit counts as one pixel, and the camera's position maps to the screen centre:
		// a point at the camera's x lands at Screen.width / 2 (integer division). Z is dropped.
		Vector3 eye = Camera.main.transform.position;
		return new Vector3(world.x - eye.x + UnityEngine.Screen.width / 2, world.y - eye.y + UnityEngine.Screen.height / 2, 0);
	}

	static IEnumerable<GameObject> OnScreen()
	{
		Camera cam = Camera.main;
		// Only active objects inside the main camera's view count, and none when there is no main
		// camera. ToList takes a snapshot at call time.
		return Player.Objects().Where(go => go.activeInHierarchy && cam != null && cam.Sees(go.transform.position)).ToList();
	}

	static bool IsCell(GameObject go)
	{
		// These are clones of the "Cell" prefab from the story and survival scenes and of the
		// "InstTest" prefab from Train.
		return go.name == "Cell(Clone)" || go.name == "InstTest(Clone)";
	}

	/// <summary>
	/// Objects with these names are drawn as brackets around a board slot, not listed under
	/// "drawn".
	/// </summary>
	static readonly string[] SelectMarks = { "SelectFrame", "Frame" };
	static readonly string[] HintMarks = { "HintMark_1", "HintMark_2", "FrameTrainCell_1", "FrameTrainCell_2" };

	/// <summary>
	/// The board slot (row, column) at a world point, when the point is on a slot.
	/// </summary>
	static bool Slot(Vector3 p, out int row, out int column)
	{
		// This reverses the layout in Scenes: y = 290 gives (440 - 290) / 75 = 2, so row 2
		// (printed as row 3). A mark parked at (-100, -100) gives r = 7.2, which misses the 0.02
		// tolerance and is ignored.
		float r = (Scenes.Top - p.y) / Scenes.CellHeight, c = (p.x - Scenes.Left) / Scenes.CellWidth;
		row = (int)Math.Round(r);
		column = (int)Math.Round(c);
		return Math.Abs(r - row) < 0.02 && Math.Abs(c - column) < 0.02 && row >= 0 && row < 12 && column >= 0 && column < 9;
	}

	/// <summary>
	/// The screen as text, ended by an empty line; sounds and log lines since the last screen.
	/// </summary>
	public static string Screen()
	{
		var o = new System.IO.StringWriter();
		List<GameObject> seen = OnScreen().ToList();
		o.WriteLine("== " + Player.SceneName + " == " + (Camera.main == null ? "" : Camera.main.transform.position.ToString()));
		// Both maps are keyed by row * 9 + column, so row 2, column 1 is 19.
		var board = new Dictionary<int, char>();
		var marks = new Dictionary<int, string>();
		int row, column;
		foreach (GameObject cell in seen.Where(IsCell))
		{
			if (!Slot(cell.transform.position, out row, out column))
				continue;
			var animator = cell.GetComponent<tk2dSpriteAnimator>();
			string clip = animator.CurrentClip == null ? string.Empty : animator.CurrentClip.name;
			// Any active child counts as struck, and struck wins over the digit.
			bool struck = Enumerable.Range(0, cell.transform.childCount).Any(i => cell.transform.GetChild(i).gameObject.activeSelf);
			// The clip "WriteFour" gives index 3 + 1 = 4. Any other clip gives -1 + 1 = 0, which
			// prints '.'.
			int digit = Array.FindIndex(new[] { "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine" }, d => clip == "Write" + d) + 1;
			board[row * 9 + column] = struck ? '-' : digit > 0 ? (char)('0' + digit) : '.';
		}
		foreach (GameObject mark in seen.Where(go => SelectMarks.Contains(go.name) || HintMarks.Contains(go.name)))
			if (Slot(mark.transform.position, out row, out column))
				marks[row * 9 + column] = SelectMarks.Contains(mark.name) ? "[]" : "{}";
		if (board.Count > 0)
		{
			o.WriteLine("board:");
			// Rows run from the first row to the highest filled one, so empty rows in between
			// print blank and rows after the last are left out.
			for (int r = 0; r <= board.Keys.Max() / 9; r++)
			{
				string text = string.Empty;
				for (int c = 0; c < 9; c++)
				{
					char ch;
					string mark;
					if (!board.TryGetValue(r * 9 + c, out ch))
						ch = ' ';
					// Each slot takes three characters, " 5 " or "[5]", and TrimEnd drops the
					// trailing blanks.
					text += marks.TryGetValue(r * 9 + c, out mark) ? mark[0] + ch.ToString() + mark[1] : " " + ch + " ";
				}
				o.WriteLine(string.Format("{0,3} {1}", r + 1, text.TrimEnd()));
			}
		}
		o.WriteLine("drawn:");
		foreach (GameObject go in seen)
		{
			var renderer = go.GetComponent<MeshRenderer>();
			// The board already shows cells, their children and the marks, so they are left out
			// here, as is anything with no enabled MeshRenderer.
			if (renderer == null || !renderer.enabled || IsCell(go) || (go.transform.parent != null && IsCell(go.transform.parent.gameObject)) || SelectMarks.Contains(go.name) || HintMarks.Contains(go.name))
				continue;
			o.WriteLine("  " + Path(go) + Describe(go));
		}
		if (AudioSource.Played.Count > 0)
			o.WriteLine("sounds: " + string.Join(", ", AudioSource.Played));
		// Sounds are cleared on every screen, so each screen lists only new ones.
		AudioSource.Played.Clear();
		List<string> lines;
		// The copy and the clear happen together under the one lock on Debug.Lines.
		lock (Debug.Lines)
		{
			lines = Debug.Lines.ToList();
			Debug.Lines.Clear();
		}
		// Runs of equal lines in a row collapse: three "Saved" lines in a row print as "Saved
		// (x3)".
		for (int i = 0; i < lines.Count;)
		{
			int same = 1;
			while (i + same < lines.Count && lines[i + same] == lines[i])
				same++;
			o.WriteLine(lines[i] + (same > 1 ? " (x" + same + ")" : string.Empty));
			i += same;
		}
		// An empty line ends each screen.
		o.WriteLine();
		return o.ToString();
	}

	static string Path(GameObject go)
	{
		// The path is every name from the root down, joined by slashes.
		return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
	}

	static string Describe(GameObject go)
	{
		// Notes are gathered in a fixed order; with none the result is empty, otherwise it reads "
		// (a, b)".
		var parts = new List<string>();
		var sprite = go.GetComponent<tk2dBaseSprite>();
		if (sprite != null && sprite.CurrentSprite != null)
			parts.Add("sprite " + sprite.CurrentSprite);
		if (sprite is tk2dClippedSprite)
			parts.Add("shows " + ((tk2dClippedSprite)sprite).ClipRect.width.ToString("0.00", CultureInfo.InvariantCulture));
		if (sprite != null && sprite.color.a < 1)
			parts.Add("dimmed");
		var text = go.GetComponent<tk2dTextMesh>();
		if (text != null && !string.IsNullOrEmpty(text.Shown))
			parts.Add("text \"" + text.Shown + "\"");
		var animator = go.GetComponent<tk2dSpriteAnimator>();
		if (animator != null && animator.Playing)
			parts.Add("clip " + animator.CurrentClip.name);
		var animated = go.GetComponent<tk2dAnimatedSprite>();
		if (animated != null && animated.Playing)
			parts.Add("clip " + animated.CurrentClip.name);
		var animation = go.GetComponent<Animation>();
		if (animation != null && animation.isPlaying)
			parts.Add("plays " + animation.PlayingClip);
		var button = go.GetComponent<tk2dButton>();
		if (button != null && button.enabled)
			parts.Add("button");
		return parts.Count == 0 ? string.Empty : "  (" + string.Join(", ", parts) + ")";
	}
}
