/*
 * Drives a fresh game process through the start menu. It checks that Play swaps the main menu for
 * the play menu and Escape swaps it back, and it checks scene changes by each screen's first line.
 * It also checks that the decoration starts its clip only when tapped, and that rule pages turn
 * within their range, sounding only when a page really turns.
 */
using Xunit;

/// <summary>
/// The start menu, its decoration and the rules pages (jobs 1, 2, 4).
/// </summary>
public class StartScreenTests
{
	[Fact]
	public void MainMenuOpensThePlayMenuAndGoesBackOnEscape()
	{
		using (var game = new Session())
		{
			game.Send("tap Play");
			Assert.NotNull(game.Line("MainMenu/PlayMenu/Survival"));
			Assert.NotNull(game.Line("MainMenu/PlayMenu/Task"));
			Assert.Null(game.Line("MainMenu/MenuMain/Play"));
			game.Send("key Escape");
			Assert.NotNull(game.Line("MainMenu/MenuMain/Play"));
			Assert.Null(game.Line("MainMenu/PlayMenu/Task"));
			Assert.StartsWith("== Rules ==", game.Send("tap Rules"));
			Assert.StartsWith("== StartScreen ==", game.Send("key Escape"));
			// Task is only in the play menu, so tapping it from the main menu finds nothing to
			// tap.
			Assert.StartsWith("No Task on screen.", game.Send("tap Task"));
			Assert.StartsWith("== StoryMode ==", game.Send("tap Play", "tap Task"));
			Assert.StartsWith("== StartScreen ==", game.Send("key Escape"));
			// After Exit the host's whole answer is this one line.
			Assert.Equal("The game has ended.", game.Send("key Escape", "tap Exit"));
		}
	}

	[Fact]
	public void DecorationPlaysItsClipWhilePressed()
	{
		using (var game = new Session())
		{
			// Before any tap, the bird's line names no clip.
			Assert.DoesNotContain("clip", game.Line("Bird"));
			Assert.Contains("clip Flap", game.Send("tap Bird"));
		}
	}

	[Fact]
	public void RulesTurnPagesWithinTheirBoundsWithASound()
	{
		using (var game = new Session())
		{
			game.Send("tap Rules", "click 100 600");
			Assert.NotNull(game.Line("Pages/Page1"));
			// The first click goes back from the first page, so the page stays and no sound plays.
			Assert.DoesNotContain("sounds", game.Screen);
			// Five clicks forward from page 1 end on page 5, so the last click had no page to turn
			// to, and the screen after it has no sound.
			game.Send("click 700 600", "click 700 600", "click 700 600", "click 700 600", "click 700 600");
			Assert.NotNull(game.Line("Pages/Page5"));
			Assert.DoesNotContain("sounds", game.Screen);
			game.Send("click 100 600");
			Assert.NotNull(game.Line("Pages/Page4"));
			// The sounds line shows only what played on the last command, so here it is the step
			// back from page 5.
			Assert.Contains("sounds: PageTurn", game.Screen);
		}
	}
}
