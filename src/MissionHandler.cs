/*
 * Holds a mission's starting grid as rows of integers, its hint pairs and a try count. The
 * parameterized constructor stores the given list references, not copies.
 */
using System.Collections.Generic;
public class MissionHandler
{
	public int CountTry;
	public List<List<int>> BeginMap;
	public List<Cuple> Hints;
	public MissionHandler()
	{
		CountTry = 0;
		BeginMap = new List<List<int>>();
		Hints = new List<Cuple>();
	}
	public MissionHandler(List<List<int>> Map, List<Cuple> hint, int Count)
	{
		CountTry = Count;
		BeginMap = Map;
		Hints = hint;
	}
}
