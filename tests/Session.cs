using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game started the README's way, in its own process with its own PlayerPrefs file, driven by
/// typed commands; each answer is the screen that comes back.
/// </summary>
public sealed class Session : IDisposable
{
	readonly Process process;
	public readonly string Prefs;
	public string Screen { get; private set; }

	/// <summary>
	/// A new PlayerPrefs file, or the one given; saved lines ("key\ttype\tvalue") are written to
	/// it first, as an earlier run would have left them.
	/// </summary>
	public Session(string prefs = null, string saved = null)
	{
		Prefs = prefs ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
		if (saved != null)
			File.WriteAllText(Prefs, saved);
		var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Host.exe") + "\"")
		{
			UseShellExecute = false,
			RedirectStandardInput = true,
			RedirectStandardOutput = true
		};
		start.EnvironmentVariables["PLAYER_PREFS"] = Prefs;
		process = Process.Start(start);
		process.StandardOutput.ReadLine();
		Screen = Read();
	}

	string Read()
	{
		var lines = new List<string>();
		string line;
		while ((line = process.StandardOutput.ReadLine()) != null && line.Length > 0)
			if (!line.StartsWith("> "))
				lines.Add(line);
		return string.Join("\n", lines);
	}

	public string Send(params string[] commands)
	{
		foreach (string command in commands)
		{
			process.StandardInput.WriteLine(command);
			Screen = Read();
		}
		return Screen;
	}

	/// <summary>
	/// The drawn line of the object at this path, or null.
	/// </summary>
	public string Line(string path)
	{
		return Screen.Split('\n').FirstOrDefault(l => l.Trim() == path || l.Trim().StartsWith(path + "  ("));
	}

	public List<List<int>> Board()
	{
		return Boards.Parse(Screen);
	}

	public void Dispose()
	{
		if (!process.HasExited)
		{
			process.StandardInput.Close();
			if (!process.WaitForExit(20000))
				process.Kill();
		}
	}
}

public static class Boards
{
	/// <summary>
	/// The board on a screen, -1 for a struck cell.
	/// </summary>
	public static List<List<int>> Parse(string screen)
	{
		var rows = new List<List<int>>();
		bool inBoard = false;
		foreach (string line in screen.Split('\n'))
		{
			if (line == "board:")
			{
				inBoard = true;
				continue;
			}
			if (line.StartsWith("drawn:"))
				break;
			if (!inBoard)
				continue;
			var row = new List<int>();
			for (int c = 5; c < line.Length; c += 3)
				if (line[c] != ' ')
					row.Add(line[c] == '-' ? -1 : line[c] - '0');
			rows.Add(row);
		}
		return rows;
	}

	/// <summary>
	/// A way to clear the board with at most the given rewrites: pairs, and null for a rewrite.
	/// </summary>
	public static List<int[]> Solve(List<List<int>> board, int rewrites)
	{
		for (int allowed = 0; allowed <= rewrites; allowed++)
		{
			List<int[]> way = Search(board, allowed, new HashSet<string>());
			if (way != null)
				return way;
		}
		return null;
	}

	static List<int[]> Search(List<List<int>> board, int rewrites, HashSet<string> seen)
	{
		if (board.Count == 0)
			return new List<int[]>();
		if (!seen.Add(rewrites + ":" + string.Join("/", board.Select(r => string.Join(",", r)))))
			return null;
		foreach (int[] pair in Pairs(board))
		{
			var next = board.Select(r => r.ToList()).ToList();
			next[pair[0]][pair[1]] = -1;
			next[pair[2]][pair[3]] = -1;
			// Rows go as MathCore removes them: a full row of nine, or row 0 whatever its length.
			Func<int, bool> gone = r => r < next.Count && (next[r].Count == 9 || r == 0) && next[r].All(v => v == -1);
			if (gone(pair[0]))
			{
				next.RemoveAt(pair[0]);
				if (pair[2] != pair[0] && gone(pair[2] - 1))
					next.RemoveAt(pair[2] - 1);
			}
			else if (pair[2] != pair[0] && gone(pair[2]))
				next.RemoveAt(pair[2]);
			if (next.Count == 1 && gone(0))
				next.RemoveAt(0);
			List<int[]> rest = Search(next, rewrites, seen);
			if (rest != null)
				return new[] { pair }.Concat(rest).ToList();
		}
		if (rewrites > 0)
		{
			var next = board.Select(r => r.ToList()).ToList();
			foreach (int v in board.SelectMany(r => r).Where(v => v != -1))
			{
				if (next[next.Count - 1].Count == 9)
					next.Add(new List<int>());
				next[next.Count - 1].Add(v);
			}
			List<int[]> rest = next.Count <= 12 ? Search(next, rewrites - 1, seen) : null;
			if (rest != null)
				return new int[][] { null }.Concat(rest).ToList();
		}
		return null;
	}

	/// <summary>
	/// Each unstruck cell with the next unstruck one in reading order and below it in its column.
	/// </summary>
	public static IEnumerable<int[]> Pairs(List<List<int>> b)
	{
		var cells = b.SelectMany((row, r) => row.Select((v, c) => new { r, c, v })).Where(x => x.v != -1).ToList();
		for (int i = 0; i < cells.Count; i++)
		{
			var a = cells[i];
			var next = cells.ElementAtOrDefault(i + 1);
			if (next != null && (next.v == a.v || next.v + a.v == 10))
				yield return new[] { a.r, a.c, next.r, next.c };
			var below = cells.Skip(i + 1).FirstOrDefault(x => x.c == a.c);
			if (below != null && below != next && (below.v == a.v || below.v + a.v == 10))
				yield return new[] { a.r, a.c, below.r, below.c };
		}
	}

	/// <summary>
	/// Plays the board as a player would until it is cleared: a pair is two cell taps, a rewrite
	/// the Pen. Returns the screen after the last move.
	/// </summary>
	public static string Clear(Session game, int rewrites)
	{
		for (int moves = 0; moves < 200; moves++)
		{
			List<List<int>> board = game.Board();
			if (board.Count == 0)
				return game.Screen;
			List<int[]> way = Solve(board, rewrites);
			Assert.NotNull(way);
			if (way[0] == null)
				game.Send("tap Pen");
			else
				game.Send("cell " + (way[0][0] + 1) + " " + (way[0][1] + 1), "cell " + (way[0][2] + 1) + " " + (way[0][3] + 1));
			if (game.Screen.Contains("plays BannerRight") || game.Screen.Contains("Wait"))
				return game.Screen;
		}
		return game.Screen;
	}
}
