/*
 * Runs three game processes that share one PlayerPrefs file. The first switches to Ru and checks
 * the menu, the rules title and the level screens. The second starts in Ru and switches back to
 * En, and the third starts in En, so each choice must have been written to the file and read back
 * on the next start.
 */
using Xunit;

/// <summary>
/// The Ru and En choice and what every later screen shows (job 3).
/// </summary>
public class LanguageTests
{
	[Fact]
	public void TheChosenLanguageReachesEveryScreenAndIsKept()
	{
		string prefs;
		// The file starts with the saved line Train as int 1, as an earlier run would have left
		// it.
		using (var game = new Session(null, "Train\tint\t1\n"))
		{
			prefs = game.Prefs;
			Assert.Contains("sprite En/Play", game.Line("MainMenu/MenuMain/Play"));
			game.Send("tap Ru");
			Assert.Contains("sprite Ru/Play", game.Line("MainMenu/MenuMain/Play"));
			Assert.Contains("sprite Ru/Exit", game.Line("MainMenu/MenuMain/Exit"));
			game.Send("tap Rules");
			Assert.NotNull(game.Line("RulesTitleRu(Clone)"));
			game.Send("key Escape", "tap Play", "tap Task", "tap Level_1");
			Assert.Contains("sprite Ru/Hint", game.Line("UserInput/Hint"));
			Assert.Contains("sprite Ru/Cancel, shows 0.01", game.Line("RedUndo"));
		}
		// Passing the first session's file makes this process start from what the first run saved.
		using (var game = new Session(prefs))
		{
			Assert.Contains("sprite Ru/Survival", game.Send("tap Play"));
			game.Send("key Escape", "tap En");
			Assert.Contains("sprite En/Play", game.Line("MainMenu/MenuMain/Play"));
		}
		// The En choice from the second run must also survive a restart.
		using (var game = new Session(prefs))
			Assert.Contains("sprite En/Rules", game.Line("MainMenu/MenuMain/Rules"));
	}
}
