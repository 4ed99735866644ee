/// <summary>
/// Data-only record pairing a Cuple with two integers, without any behaviour.
/// </summary>
public class HistoryCuple
{
	public Cuple cuple;
	public int FirstNumber;
	public int SecondNumber;
}
