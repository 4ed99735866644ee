/*
 * Drives survival mode through a Session and checks what the screen reports: the first generated
 * level, the move to the next level after a clear, striking a pair, the Pen tap, the Hint search,
 * a loss followed by a restart, and saving and resuming a run through the prefs file. Each test
 * enters the mode with Survival, which sends the menu taps and a two-second wait. Banner reads the
 * level number, and Strike sends two one-based cell taps built from a zero-based pair.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Survival mode through the host: generated levels, their play, the loss and a saved run
/// (jobs 17 to 21).
/// </summary>
public class SurvivalTests
{
	static Session Survival(string prefs = null)
	{
		// Without a prefs path, the session gets a Train entry of 1 as its second argument. With a
		// path, that argument is null and the file is used as it stands.
		var game = new Session(prefs, prefs == null ? "Train\tint\t1\n" : null);
		game.Send("tap Play", "tap Survival", "wait 2");
		return game;
	}

	static string Banner(Session game)
	{
		// Takes the text between the first two double quotes of the banner line.
		return game.Line("NextLevelSurvival/BannerRight").Split('"')[1];
	}

	static void Strike(Session game, int[] pair)
	{
		// The pair holds the zero-based row and column of two cells, and the commands are
		// one-based, so the pair {0,2,1,5} becomes "cell 1 3" then "cell 2 6".
		game.Send("cell " + (pair[0] + 1) + " " + (pair[1] + 1), "cell " + (pair[2] + 1) + " " + (pair[3] + 1));
	}

	[Fact]
	public void ALevelIsGeneratedAndNumbered()
	{
		using (var game = Survival())
		{
			List<List<int>> board = game.Board();
			Assert.Equal(2, board.Count);
			// A fresh level has two rows of nine numbers each.
			Assert.All(board, row => Assert.Equal(9, row.Count));
			Assert.Equal("1", Banner(game));
		}
	}

	[Fact]
	public void AWinStartsTheNextLevel()
	{
		using (var game = Survival())
		{
			Boards.Clear(game, 3);
			// The three-second wait lets the win play out, so that level 2 is showing and no Wait
			// line remains.
			game.Send("wait 3");
			Assert.Equal("2", Banner(game));
			Assert.Equal(2, game.Board().Count);
			Assert.Null(game.Line("Wait"));
		}
	}

	[Fact]
	public void StrikingRewriteHintAndUndoWork()
	{
		using (var game = Survival())
		{
			List<List<int>> board = game.Board();
			int[] pair = Boards.Pairs(board).First();
			Strike(game, pair);
			// The expected board marks the struck cells as -1, the value the screen reports for
			// them.
			board[pair[0]][pair[1]] = -1;
			board[pair[2]][pair[3]] = -1;
			Assert.Equal(board, game.Board());
			int left = board.SelectMany(r => r).Count(v => v != -1);
			game.Send("tap Pen");
			// Pen appends the remaining numbers as new cells, so the count grows from 18 by the
			// number still unstruck: with 16 left there are 34 cells.
			Assert.Equal(18 + left, game.Board().Sum(r => r.Count));
			// Off the path a search runs; a board it can't clear makes the star shine on Undo.
			string screen = game.Send("tap Hint");
			// The search finishes later, so this polls up to eight quarter-second waits until
			// either two braced cells or the Star line appear.
			for (int i = 0; i < 8 && screen.Count(ch => ch == '{') < 2 && !screen.Contains("Star  ("); i++)
				screen = game.Send("wait 0.25");
			Assert.True(screen.Count(ch => ch == '{') == 2 || screen.Contains("Star  ("), screen);
			Assert.Contains("dimmed", game.Line("UserInput/Undo"));
		}
	}

	[Fact]
	public void ALossThenRestartBeginsANewRun()
	{
		using (var game = Survival())
		{
			Boards.Clear(game, 3);
			game.Send("wait 3");
			Assert.Equal("2", Banner(game));
			// Tapping Pen up to eight times keeps filling the board until the game-over menu
			// shows.
			for (int i = 0; i < 8 && game.Line("GameOverMenu/Game") == null; i++)
				game.Send("tap Pen");
			Assert.NotNull(game.Line("GameOverMenu/Game"));
			game.Send("tap ReloadGameOver", "wait 2");
			Assert.Null(game.Line("GameOverMenu/Game"));
			Assert.Equal("1", Banner(game));
			Assert.Equal(2, game.Board().Count);
		}
	}

	[Fact]
	public void MenuFromPauseSavesTheRunAndTheNextEntryResumesIt()
	{
		string prefs;
		List<List<int>> board;
		using (var game = Survival())
		{
			prefs = game.Prefs;
			Boards.Clear(game, 3);
			game.Send("wait 3");
			board = game.Board();
			Strike(game, Boards.Pairs(board).First());
			board = game.Board();
			game.Send("key Escape", "tap MainMenuEsc");
			Assert.StartsWith("== StartScreen ==", game.Screen);
		}
		// The appended entries check that resuming leaves unrelated prefs lines in place.
		File.AppendAllText(prefs, "TaskSave\tstring\t1\nlanguage\tstring\tRu\n");
		using (var game = Survival(prefs))
		{
			Assert.Equal(board, game.Board());
			Assert.Equal("2", Banner(game));
			string[] kept = File.ReadAllLines(prefs);
			Assert.Contains("Train\tint\t1", kept);
			Assert.Contains("TaskSave\tstring\t1", kept);
			Assert.Contains("language\tstring\tRu", kept);
			Assert.DoesNotContain(kept, line => line.StartsWith("HaveSave\tint\t1"));
			// Losing and leaving to the main menu ends the saved run, so the third entry starts
			// fresh at level 1.
			for (int i = 0; i < 12 && game.Line("GameOverMenu/Game") == null; i++)
				game.Send("tap Pen");
			game.Send("tap MainMenuGameOver");
		}
		using (var game = Survival(prefs))
		{
			Assert.Equal("1", Banner(game));
			Assert.Equal(2, game.Board().Count);
		}
	}
}
