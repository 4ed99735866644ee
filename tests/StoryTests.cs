/*
 * Plays story mode through the host, one game process per test. Level writes a prefs file with
 * Train and, when given, a TaskSave string of finished levels, then opens that level from the
 * menu. Moves come from the stored missions' Hints, so expected boards are derived from
 * LibraryMissions rather than from fixed numbers.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Story mode through the host: level choice, a level's play, its end and the score (jobs 7 to 16).
/// </summary>
public class StoryTests
{
	static Session Level(int level, string done = null)
	{
		// For example, done "1" gives the line TaskSave as string "1", the state after level 1 is
		// won, which opens level 2.
		var game = new Session(null, "Train\tint\t1\n" + (done == null ? string.Empty : "TaskSave\tstring\t" + done + "\n"));
		game.Send("tap Play", "tap Task", "tap Level_" + level);
		return game;
	}

	static void Play(Session game, Cuple move)
	{
		// A move with X of -1 is a rewrite and taps the Pen. Otherwise X is the row and Y the
		// column, both 0-based, while cell commands count from 1.
		if (move.FirstPoint.X == -1)
			game.Send("tap Pen");
		else
			game.Send("cell " + (move.FirstPoint.X + 1) + " " + (move.FirstPoint.Y + 1), "cell " + (move.SecondPoint.X + 1) + " " + (move.SecondPoint.Y + 1));
	}

	static string Text(Session game, string path)
	{
		// The text is the part between the first two double quotes of the object's line, for
		// example 00000000 for a fresh score.
		return game.Line(path).Split('"')[1];
	}

	[Fact]
	public void LevelChoiceOpensOnlyTheFirstLevelWhenFresh()
	{
		using (var game = new Session())
		{
			// With a fresh prefs file, only level 1 is open: it shows its Empty child with a
			// button, and level 2 is locked with no Empty child.
			game.Send("tap Play", "tap Task", "tap No");
			Assert.Contains("button", game.Line("Level_1/Empty"));
			Assert.Null(game.Line("Level_1"));
			Assert.Contains("Lock", game.Line("Level_2"));
			Assert.Null(game.Line("Level_2/Empty"));
			// Tapping a locked level starts no board.
			Assert.Null(Boards.Parse(game.Send("tap Level_2")).FirstOrDefault());
			game.Send("tap ToLevel2");
			// The page change is seen through the position text on the screen and the PageTurn
			// sound.
			Assert.Contains("(800.0, 2360.0", game.Screen);
			Assert.Contains("Lock", game.Line("Level_17"));
			Assert.Contains("sounds: PageTurn", game.Screen);
			Assert.StartsWith("== StartScreen ==", game.Send("key Escape"));
		}
	}

	[Fact]
	public void LevelStartsWithItsStoredBoardMovesAndNoScore()
	{
		using (var game = Level(1))
		{
			MissionHandler mission = LibraryMissions.GetMission(1);
			// The starting board must equal the mission's BeginMap as parsed from the screen, with
			// struck cells as -1.
			Assert.Equal(mission.BeginMap, game.Board());
			Assert.NotNull(game.Line("Indicator/Segment_1/SegmentFull"));
			Assert.NotNull(game.Line("Indicator/Segment_2/SegmentEmpty"));
			Assert.Equal("00000000", Text(game, "Score"));
		}
	}

	[Fact]
	public void StrikingChoosesChecksAndStrikesPairsAndRemovesFullRows()
	{
		using (var game = Level(1))
		{
			List<List<int>> start = game.Board();
			// Cell 1 7 selects nothing, while cell 1 1 is shown selected as [2].
			Assert.DoesNotContain("[", game.Send("cell 1 7"));
			game.Send("cell 1 1");
			Assert.Contains("[2]", game.Screen);
			Assert.Contains("sounds: Frame", game.Screen);
			// Cells 1 1 and 1 2 do not form a pair, so the second tap drops the selection and the
			// board does not change.
			Assert.DoesNotContain("[", game.Send("cell 1 2"));
			Assert.Equal(start, game.Board());
			game.Send("cell 5 7", "cell 5 8");
			// Striking cells 5 7 and 5 8 turns both into -1 in row 5, and the score becomes 6.
			Assert.Equal(new[] { 6, 1, 1, 1, -1, 3, -1, -1, -1 }, game.Board()[4]);
			Assert.Contains("sounds: StrikeOut", game.Screen);
			Assert.Equal("00000006", Text(game, "Score"));
			Assert.DoesNotContain("shows 0.02", game.Line("RedUndo"));

			List<Cuple> path = LibraryMissions.GetMission(1).Hints;
			for (int i = 1; i < 13; i++)
				Play(game, path[i]);
			List<List<int>> before = game.Board();
			Play(game, path[13]);
			// The board expected after path[13] is made by hand: both cells are struck, then every
			// row of nine all-struck cells is dropped, which leaves four rows.
			before[path[13].FirstPoint.X][path[13].FirstPoint.Y] = -1;
			before[path[13].SecondPoint.X][path[13].SecondPoint.Y] = -1;
			before.RemoveAll(row => row.Count == 9 && row.All(v => v == -1));
			Assert.Equal(4, before.Count);
			Assert.Equal(before, game.Board());
			Assert.Contains("DelLine", game.Screen);
		}
	}

	[Fact]
	public void RewriteSpendsAMoveAndLosesWithNoneLeft()
	{
		using (var game = Level(2, "1"))
		{
			int cells = game.Board().Sum(r => r.Count);
			game.Send("tap Pen");
			Assert.True(game.Board().Sum(r => r.Count) > cells);
			Assert.NotNull(game.Line("Indicator/Segment_1/SegmentEmpty"));
			Assert.Null(game.Line("GameOverMenu/Game"));
			game.Send("tap Pen");
			Assert.NotNull(game.Line("GameOverMenu/Game"));
			Assert.Contains("sounds: GameOver", game.Screen);
			game.Send("tap ReloadGameOver");
			Assert.Null(game.Line("GameOverMenu/Game"));
			Assert.Equal(LibraryMissions.GetMission(2).BeginMap, game.Board());
			game.Send("tap Pen", "tap Pen", "tap MainMenuGameOver");
			Assert.Contains("(0.0, 2360.0", game.Screen);
			Assert.NotNull(game.Line("Level_2/Empty"));
		}
	}

	[Fact]
	public void UndoCostsACoinAndTakesBackThePairAndTheRemovedRow()
	{
		using (var game = Level(1))
		{
			List<Cuple> path = LibraryMissions.GetMission(1).Hints;
			Play(game, path[0]);
			List<List<int>> noCoin = game.Board();
			// With no coin after the first move, Undo is dimmed and tapping it leaves the board as
			// it was.
			Assert.Contains("dimmed", game.Line("UserInput/Undo"));
			Assert.Equal(noCoin, Boards.Parse(game.Send("tap Undo")));
			for (int i = 1; i < 13; i++)
				Play(game, path[i]);
			List<List<int>> before = game.Board();
			string score = Text(game, "Score");
			Play(game, path[13]);
			List<List<int>> after = game.Board();
			// After path[13] removes a row there are 3 coins. Undo must bring back both the pair
			// and the removed row, cost one coin and leave the score unchanged.
			Assert.Equal("3", Text(game, "RedUndo/Coins"));
			game.Send("tap Undo");
			Assert.Equal(before, game.Board());
			Assert.Equal("2", Text(game, "RedUndo/Coins"));
			Assert.Equal(score, Text(game, "Score"));
			Play(game, path[13]);
			// Replaying the same move must give the same board as before the undo.
			Assert.Equal(after, game.Board());
			game.Send("tap Undo", "tap Undo", "tap Undo");
			Assert.Contains("dimmed", game.Line("UserInput/Undo"));
			List<List<int>> spent = game.Board();
			// Once Undo is dimmed again, one more tap changes nothing.
			Assert.Equal(spent, Boards.Parse(game.Send("tap Undo")));
		}
	}

	[Fact]
	public void HintMarksTheNextPairThenWaitsForTheClock()
	{
		using (var game = Level(1))
		{
			game.Send("tap Hint");
			// The hinted pair is drawn with both cells marked as {3}.
			Assert.Contains("{3}{3}", game.Screen);
			Assert.Contains("dimmed", game.Line("UserInput/Hint"));
			Assert.Contains("PenSleep", game.Line("PanelPen/PanelPenSprite"));
			// Three seconds on, the hint is still dimmed, so tapping it draws no mark. Only after
			// 60 seconds in all does the button wake and the bell ring.
			game.Send("wait 3", "tap Hint");
			Assert.DoesNotContain("{", game.Screen);
			game.Send("wait 57");
			Assert.DoesNotContain("dimmed", game.Line("UserInput/Hint"));
			Assert.Contains("plays Ring", game.Line("UserInput/Hint/ClockBell"));
			game.Send("wait 2");
			// The pen wakes and its Zzz goes two seconds after the hint does.
			Assert.DoesNotContain("PenSleep", game.Line("PanelPen/PanelPenSprite"));
			Assert.Null(game.Line("PanelPen/Zzz"));
		}
	}

	[Fact]
	public void HintOffThePathSearchesANewPathAndPointsAtThePen()
	{
		using (var game = Level(1))
		{
			List<Cuple> path = LibraryMissions.GetMission(1).Hints;
			Play(game, path[1]);
			// Off the stored path the new hint is searched over frames, so it is read after a
			// one-second wait and must mark exactly two cells.
			game.Send("tap Hint", "wait 1");
			Assert.Equal(2, game.Screen.Count(ch => ch == '{'));
		}
		using (var game = Level(1))
		{
			List<Cuple> path = LibraryMissions.GetMission(1).Hints;
			// After sixteen moves along the path, the next step is a rewrite, so the hint points
			// at the Pen with its star.
			for (int i = 0; i < 16; i++)
				Play(game, path[i]);
			game.Send("tap Hint");
			Assert.NotNull(game.Line("UserInput/Pen/PenStar"));
		}
	}

	[Fact]
	public void PauseStopsPlayUntilEscapeAndLeadsToTheLevelChoice()
	{
		using (var game = Level(1))
		{
			game.Send("key Escape");
			Assert.NotNull(game.Line("EscMenu/MainMenuEsc"));
			// While paused, tapping a cell selects nothing. After Escape the same tap selects it.
			Assert.DoesNotContain("[", game.Send("cell 5 7"));
			game.Send("key Escape");
			Assert.Null(game.Line("EscMenu/MainMenuEsc"));
			Assert.Contains("[3]", game.Send("cell 5 7"));
			// Reload from the pause menu must close the menu and restore the level's BeginMap, and
			// the same pair must then strike again.
			game.Send("cell 5 8", "key Escape", "tap ReloadEsc");
			Assert.Null(game.Line("EscMenu/MainMenuEsc"));
			Assert.Equal(LibraryMissions.GetMission(1).BeginMap, game.Board());
			Assert.Contains("sounds: StrikeOut", game.Send("cell 5 7", "cell 5 8"));
			game.Send("key Escape", "tap MainMenuEsc");
			// The main menu button leads to the level choice at the first page's position.
			Assert.Contains("(0.0, 2360.0", game.Screen);
			Assert.NotNull(game.Line("Level_1/Empty"));
		}
	}

	[Fact]
	public void WinSavesTheLevelOpensTheNextAndKeepsTheScore()
	{
		string prefs;
		using (var game = Level(1))
		{
			prefs = game.Prefs;
			// Playing the whole stored path must win, with an eight-digit score that is not zero.
			foreach (Cuple move in LibraryMissions.GetMission(1).Hints)
				Play(game, move);
			Assert.NotNull(game.Line("CongratulationMenu/Congratulation"));
			Assert.Contains("sounds: Win", game.Screen);
			string score = Text(game, "Score");
			Assert.Equal(8, score.Length);
			Assert.NotEqual("00000000", score);
			game.Send("tap NextStageCong");
			Assert.Equal(LibraryMissions.GetMission(2).BeginMap, game.Board());
			// The next level starts from its own board but keeps the score.
			Assert.Equal(score, Text(game, "Score"));
			game.Send("key Escape", "tap MainMenuEsc");
			Assert.NotNull(game.Line("Level_1/Full"));
			Assert.NotNull(game.Line("Level_2/Empty"));
		}
		// A new process on the same prefs file must show level 1 finished, level 2 open and level
		// 3 locked, so the win was saved.
		using (var game = new Session(prefs))
		{
			game.Send("tap Play", "tap Task");
			Assert.NotNull(game.Line("Level_1/Full"));
			Assert.NotNull(game.Line("Level_2/Empty"));
			Assert.Contains("Lock", game.Line("Level_3"));
		}
	}
}
