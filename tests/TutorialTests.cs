/*
 * Checks the tutorial offer and the tutorial scene through a Session. Declining with No keeps the
 * offer hidden in a later session that shares the same prefs file. Accepting plays the scripted
 * tutorial step by step and then opens the survival mode it was offered from.
 */
using System.Linq;
using Xunit;

/// <summary>
/// The tutorial offer in the game scenes and the tutorial itself (jobs 5 and 6).
/// </summary>
public class TutorialTests
{
	[Fact]
	public void NoHidesTheOfferForGood()
	{
		string prefs;
		using (var game = new Session())
		{
			prefs = game.Prefs;
			game.Send("tap Play", "tap Task");
			Assert.NotNull(game.Line("Main Camera/AskTrain/Yes"));
			game.Send("tap No");
			Assert.Null(game.Line("Main Camera/AskTrain/Yes"));
			Assert.Null(game.Line("Main Camera/AskTrain/Pan"));
		}
		// Reusing the prefs file shows that the No choice carries over to the other mode.
		using (var game = new Session(prefs))
		{
			game.Send("tap Play", "tap Survival");
			Assert.Null(game.Line("Main Camera/AskTrain/Yes"));
		}
	}

	[Fact]
	public void TheTutorialTeachesThenOpensTheModeItCameFrom()
	{
		using (var game = new Session())
		{
			game.Send("tap Play", "tap Survival", "tap Yes");
			Assert.StartsWith("== Train ==", game.Screen);
			// The tutorial opens on a fixed first row rather than a generated one.
			Assert.Equal(new[] { 1, 3, 2, 2, 8, 6, 7, 8, 9 }, game.Board()[0]);
			Assert.Null(game.Line("Pen"));
			game.Send("wait 2");
			Assert.NotNull(game.Line("Pen/Cadr 1"));
			game.Send("tap Pen", "tap Pen", "tap Pen");
			Assert.Null(game.Line("Pen/Cadr 3"));
			Assert.Contains("{8}", game.Screen);
			// Cells 2 8 and 1 1 form a wrong pair, so no selection stays and the log reports the
			// error.
			game.Send("cell 2 8", "cell 1 1");
			Assert.DoesNotContain("[", game.Screen);
			Assert.Contains("log: Не верно", game.Screen);
			game.Send("cell 2 8", "cell 1 8");
			Assert.Equal(-1, game.Board()[0][7]);
			Assert.NotNull(game.Line("Pen/Cadr 4"));
			game.Send("cell 1 3", "cell 1 4");
			Assert.NotNull(game.Line("Pen/Cadr 5"));
			// Nine more Pen taps move the script to the step where the third row is written.
			for (int i = 0; i < 9; i++)
				game.Send("tap Pen");
			Assert.Equal(new[] { 3, 8, 6, 7, 2, 4 }, game.Board()[2]);
			Assert.Contains("{2}", game.Screen);
			game.Send("cell 1 5", "cell 3 5");
			Assert.NotNull(game.Line("Pen/Cadr 14"));
			// Seven more Pen taps finish the script and open survival mode, with the offer no
			// longer shown.
			for (int i = 0; i < 7; i++)
				game.Send("tap Pen");
			Assert.StartsWith("== SurvivalMode ==", game.Screen);
			Assert.Null(game.Line("Main Camera/AskTrain/Yes"));
			Assert.Equal(2, Boards.Parse(game.Send("wait 2")).Count);
		}
	}
}
