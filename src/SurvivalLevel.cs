/// <summary>
/// Static survival difficulty: NextLevel raises Deep up to Row, then drops Strike and resets Deep;
/// once Strike goes below zero, Row grows, capped at 12.
/// </summary>
public class SurvivalLevel 
{
	public static int Level = 1;
	public static int Deep = 1;
	public static int Strike = 2;
	public static int Row = 2;

	public static void NextLevel()
	{
		if (Deep < Row)
			Deep ++;
		else
		{
			Strike --;
			Deep = 1;
			if (Strike == -1)
			{
				Row ++;
				if (Row > 12)
				{
					Row = 12;
					Strike = 0;
					Deep ++;
				}
				else
					Strike = Row;
			}

		}
		Level ++;
		

	}

	public static void Reset()
	{
		Row = 2;
		Strike = 2; 
		Deep = 1;
		Level = 1;
	}
}
