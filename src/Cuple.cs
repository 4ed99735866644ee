/// <summary>
/// Pair of grid points with helpers for copying, comparing and ordering. Normalize orders the
/// points by the key X*9+Y and puts the smaller key first: (2,1) has key 19 and (1,5) has key 14,
/// so they are swapped. Reverse returns a new Cuple with the points swapped only when the first key
/// is smaller, and otherwise returns fresh default points. Equals compares all four coordinates in
/// order. Clear sets them to -1, and Clone copies them into a fresh Cuple.
/// </summary>
public class Cuple
{
	public Point FirstPoint;
	public Point SecondPoint;
	public Cuple()
	{
		FirstPoint = new Point();
		SecondPoint = new Point();
	}
	public Cuple(int x1, int y1, int x2, int y2)
	{
		FirstPoint = new Point();
		SecondPoint = new Point();
		FirstPoint.X = x1;
		FirstPoint.Y = y1;
		SecondPoint.X = x2;
		SecondPoint.Y = y2;
	}
	
	public void SetCuples(int x1, int y1, int x2, int y2)
	{
		FirstPoint.X = x1;
		FirstPoint.Y = y1;
		SecondPoint.X = x2;
		SecondPoint.Y = y2;
	}
	
	public override string ToString()
	{
		return "F: " + FirstPoint.X + "-" + FirstPoint.Y + "   S: " +
			SecondPoint.X + "-" +SecondPoint.Y;
	}
	public bool Equals(Cuple cup)
	{
		if (FirstPoint.X == cup.FirstPoint.X && FirstPoint.Y == cup.FirstPoint.Y &&
			SecondPoint.X == cup.SecondPoint.X && SecondPoint.Y == cup.SecondPoint.Y)
			return true;
		return false;
	}
	
	public void Normalize()
	{
		if ((FirstPoint.X * 9) + FirstPoint.Y > (SecondPoint.X * 9) + SecondPoint.Y)
		{
			int X = FirstPoint.X;
			int Y = FirstPoint.Y;
			FirstPoint.X = SecondPoint.X;
			FirstPoint.Y = SecondPoint.Y;
			SecondPoint.X = X;
			SecondPoint.Y = Y;
		}
	}
	
	public Cuple Reverse()
	{
		Cuple cuple = new Cuple();
		if ((FirstPoint.X * 9) + FirstPoint.Y < (SecondPoint.X * 9) + SecondPoint.Y)
		{
			cuple.SecondPoint.X = FirstPoint.X;
			cuple.SecondPoint.Y = FirstPoint.Y;
			cuple.FirstPoint.X = SecondPoint.X;
			cuple.FirstPoint.Y = SecondPoint.Y;
		}
		return cuple;
	}
	
	public static Cuple Clone(Cuple cuple)
	{
		Cuple Temp = new Cuple();
		Temp.SetCuples(cuple.FirstPoint.X, cuple.FirstPoint.Y, cuple.SecondPoint.X, cuple.SecondPoint.Y);
		return Temp;
	}
	
	public void Clear()
	{
		FirstPoint.X = -1;
		FirstPoint.Y = -1;
		SecondPoint.X = -1;
		SecondPoint.Y = -1;
	}
}
