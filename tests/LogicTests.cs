/*
 * Builds a one-scene game named Logic holding only a MathCore and a Prompter object, and drives
 * them with the same SendMessage calls the game uses. Handlers on the static events of MathCore,
 * Prompter, ScanCore and ManagerScore record the results the tests check: whether and how the game
 * ended, failed strikes, the last hint, a loaded map and a generated mission. Each test instance
 * gets its own PlayerPrefs file. Dispose removes every handler, because the events are static and
 * would otherwise go on calling handlers of earlier instances.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules under the jobs, through the game's own MathCore, Prompter and ScanCore in a scene of
/// their own, reached by the messages that the game sends them.
/// </summary>
public class LogicTests : IDisposable
{
	GameObject math;
	GameObject prompter;
	bool? ended;
	int rejected;
	Cuple hinted;
	List<List<int>> loaded;
	MissionHandler generated;

	public LogicTests()
	{
		// Each instance points PLAYER_PREFS at a new temp file, so Save and Load in one test do
		// not meet the saved state of another.
		Environment.SetEnvironmentVariable("PLAYER_PREFS", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt"));
		MathCore.EraseCuple += Erased;
		MathCore.EraseLine += Ignore;
		MathCore.PaintNumber += Ignore;
		MathCore.GameEnd += Ended;
		MathCore.UndoDelete += Ignore;
		MathCore.UndoReWrite += Ignore;
		MathCore.UndoStrikeOut += Ignore;
		MathCore.RestorationCuple += Ignore;
		MathCore.LoadMap += Loaded;
		ManagerScore.Up += Ignore;
		Prompter.DrawHint += Hinted;
		ScanCore.CompleteGame += Generated;
		// The scene is registered, loaded and given one frame before any test sends messages to
		// its objects.
		Player.Scene("Logic", () =>
		{
			math = new GameObject("MathCore");
			math.AddComponent<MathCore>();
			prompter = new GameObject("Prompter");
			prompter.AddComponent<Prompter>();
		});
		Player.LoadScene("Logic");
		Player.Frame();
	}

	public void Dispose()
	{
		MathCore.EraseCuple -= Erased;
		MathCore.EraseLine -= Ignore;
		MathCore.PaintNumber -= Ignore;
		MathCore.GameEnd -= Ended;
		MathCore.UndoDelete -= Ignore;
		MathCore.UndoReWrite -= Ignore;
		MathCore.UndoStrikeOut -= Ignore;
		MathCore.RestorationCuple -= Ignore;
		MathCore.LoadMap -= Loaded;
		ManagerScore.Up -= Ignore;
		Prompter.DrawHint -= Hinted;
		ScanCore.CompleteGame -= Generated;
	}

	/// <summary>
	/// Only failed strikes are counted, so a correct path must leave rejected at 0.
	/// </summary>
	void Erased(Cuple cuple, bool success)
	{
		if (!success)
			rejected++;
	}

	void Ended(bool win)
	{
		ended = win;
	}

	void Hinted(PrompterOrder order, Cuple cuple)
	{
		hinted = cuple;
	}

	void Loaded(List<List<int>> map)
	{
		loaded = map;
	}

	void Generated(MissionHandler mission)
	{
		generated = mission;
	}

	/// <summary>
	/// These empty overloads only match the delegate shapes of events whose arguments no test
	/// checks.
	/// </summary>
	static void Ignore(int a) { }
	static void Ignore(int a, int b) { }
	static void Ignore(int a, int b, int c) { }
	static void Ignore(int a, int b, List<int> c) { }
	static void Ignore() { }

	/// <summary>
	/// The recorded end and the rejected count are cleared after both components have begun, so
	/// nothing from the previous game or from starting this one is counted.
	/// </summary>
	void Begin(MissionHandler mission)
	{
		math.SendMessage("BeginGame", mission);
		prompter.SendMessage("BeginGame", mission);
		ended = null;
		rejected = 0;
	}

	/// <summary>
	/// Plays the moves as UserInput hands them on: a pair to strike, a marker a rewrite, with the
	/// story indicator's count of the moves left.
	/// </summary>
	int Play(MissionHandler mission, IEnumerable<Cuple> moves)
	{
		// A Cuple of four -1 marks a rewrite. Before each rewrite the indicator is set to CountTry
		// minus the rewrites so far: with CountTry 2, the first rewrite leaves 1. Each strike
		// sends a clone, so MathCore never gets the mission's own Hints entries.
		int rewrites = 0;
		foreach (Cuple move in moves)
		{
			if (move.Equals(new Cuple(-1, -1, -1, -1)))
			{
				rewrites++;
				Indicator.MovesCount = mission.CountTry - rewrites;
				math.SendMessage("ReWrite");
				prompter.SendMessage("ReWrite");
			}
			else
				math.SendMessage("StrikeOutCuple", Cuple.Clone(move));
		}
		return rewrites;
	}

	[Fact]
	public void EveryStoredLevelPathClearsItsBoardWithinItsRewrites()
	{
		TestGameStarter.ModePlay = PlayMode.Story;
		// Every stored level, 1 to COUNT_LEVEL, played along its own Hints must end in a win, with
		// no rejected strike and no more rewrites than CountTry.
		for (int level = 1; level <= LibraryMissions.COUNT_LEVEL; level++)
		{
			MissionHandler mission = LibraryMissions.GetMission(level);
			Begin(mission);
			int rewrites = Play(mission, new List<Cuple>(mission.Hints));
			Assert.True(ended == true, "level " + level);
			Assert.Equal(0, rejected);
			Assert.InRange(rewrites, 0, mission.CountTry);
		}
	}

	[Fact]
	public void AGeneratedLevelIsClearedByItsOwnPath()
	{
		TestGameStarter.ModePlay = PlayMode.Surival;
		// ScanCore is taken from the Prompter object, although only Prompter was added to it.
		var scan = prompter.GetComponent<ScanCore>();
		// A level asked for again after the first one is made, before a frame hands it on.
		scan.SetupAndGetGeme(1, 10, 2, 200, 2);
		Stopwatch clock = Stopwatch.StartNew();
		// This waits on wall time with sleeps, not frames, so the first level is made but not yet
		// handed on when the second is asked for. The expected 3 rows match the second request's
		// third argument, not the 2 of the first.
		while (!ScanCore.GameOK && clock.Elapsed.TotalSeconds < 60)
			System.Threading.Thread.Sleep(1);
		scan.SetupAndGetGeme(2, 10, 3, 200, 3);
		while (generated == null && clock.Elapsed.TotalSeconds < 60)
			Player.Frame();
		Assert.NotNull(generated);
		Assert.Equal(3, generated.BeginMap.Count);
		Begin(generated);
		Play(generated, new List<Cuple>(generated.Hints));
		Assert.True(ended == true);
		Assert.Equal(0, rejected);
	}

	/// <summary>
	/// Plays frames for up to 30 seconds until DrawHint fires. It gives null if no hint comes in
	/// that time.
	/// </summary>
	Cuple Hint()
	{
		hinted = null;
		prompter.SendMessage("GetHint");
		Stopwatch clock = Stopwatch.StartNew();
		while (hinted == null && clock.Elapsed.TotalSeconds < 30)
			Player.Frame();
		return hinted;
	}

	[Fact]
	public void LeavingOrOutrunningThePathSearchesANewOneAndKeepsTheMissionsOwn()
	{
		TestGameStarter.ModePlay = PlayMode.Surival;
		MissionHandler mission = LibraryMissions.GetMission(1);
		List<Cuple> path = new List<Cuple>(mission.Hints);
		Begin(mission);
		// Playing path[1] without path[0] leaves the stored path. A hint must still be found, and
		// the mission's Hints list must come out unchanged.
		Play(mission, path.GetRange(1, 1));
		Assert.NotNull(Hint());
		Assert.Equal(path, mission.Hints);

		// Here the mission's path holds only the first five moves while six are played, so the
		// player has run past its end.
		Begin(new MissionHandler(mission.BeginMap, path.GetRange(0, 5), mission.CountTry));
		Play(mission, path.GetRange(0, 6));
		Assert.NotNull(Hint());
	}

	[Fact]
	public void SaveThenLoadGivesBackTheMapHistoryAndPath()
	{
		TestGameStarter.ModePlay = PlayMode.Surival;
		MissionHandler mission = LibraryMissions.GetMission(1);
		List<Cuple> path = new List<Cuple>(mission.Hints);
		Begin(mission);
		// Moves 0 to 12 give the map before the last move, and move 13 gives the map that is
		// saved.
		Play(mission, path.GetRange(0, 13));
		List<List<int>> beforeLast = MathCore.GetCurrentGameMap();
		Play(mission, path.GetRange(13, 1));
		List<List<int>> saved = MathCore.GetCurrentGameMap();
		math.SendMessage("Save");
		prompter.SendMessage("Save");

		// Starting level 2 before Load means the checks can only pass if Load replaces the running
		// game.
		Begin(LibraryMissions.GetMission(2));
		math.SendMessage("Load");
		prompter.SendMessage("Load");
		Assert.Equal(saved, loaded);
		Assert.Equal(saved, MathCore.GetCurrentGameMap());
		prompter.SendMessage("GetHint");
		// The hint is read right after GetHint with no frames between, and must be the saved
		// path's next move, path[14].
		Assert.True(path[14].Equals(hinted));
		math.SendMessage("Cancel");
		// Cancel after Load must undo move 13, so the history was saved as well as the map.
		Assert.Equal(beforeLast, MathCore.GetCurrentGameMap());
	}
}
