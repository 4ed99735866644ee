/*
 * Drives one board cell's sprite. SetupCell stores grid coordinates and a numeric code, hides the
 * strike-out overlay, plays the matching write animation and sets a target from
 * GraphicsCore.PositionsCell, and Update then slides the cell toward that target. Correct maps
 * each CorrectNumber to an action: digits play a "Write" clip, Static variants start that clip at
 * a later frame, strike cases toggle the StrikeOut child, and line cases shift the row index x and
 * retarget. ConvertIntToCN turns the integer code into the enum that Correct consumes.
 */
using UnityEngine;

public class CellGraphics : MonoBehaviour
{
    /// <summary>
    /// Awake reads this child's tk2dSpriteAnimator, so it must be assigned before the component
    /// wakes.
    /// </summary>
    public Transform StrikeOut;

    private tk2dSpriteAnimator ani;
    private tk2dSpriteAnimator StrikeAni;

    private Vector3 Destination;
    private int x = 0;
    private int y = 0;
    private int number = -1;

    void Awake()
    {
        ani = GetComponent<tk2dSpriteAnimator>();
        StrikeAni = StrikeOut.GetComponent<tk2dSpriteAnimator>();

        ani.Stop();
        Destination = Vector3.zero;
        x = 0;
        y = 0;
        number = -1;
    }
    void Update()
    {
        // A Destination of exactly Vector3.zero means no target, so a cell stays put until
        // SetupCell runs; a cell whose real target is the origin would also never move.
        if (transform.position != Destination && Destination!=Vector3.zero)
        {
            // Moves at most 400 units per second, about 6.7 per frame at 60 fps, and stops exactly
            // on Destination without overshooting.
            transform.position = Vector3.MoveTowards(transform.position, Destination, Time.deltaTime * 400);
        }
    }

	public void SetupCell(int X, int Y, int Num)
	{
        x = X; 
        y = Y;
        number = Num;
		
		// Hides the overlay first so a reused cell drops any old strike; for Num == -1 the next
		// call shows it again.
		Correct(CorrectNumber.UndoStrike);
        Correct(ConvertIntToCN(Num));
		// x is the first index and y the second, and both must be in range.
		Destination=GraphicsCore.PositionsCell[x][y];
	}
    /// <summary>
    /// Empty and unlisted values do nothing. Line cases change x before indexing, so x = 1 with
    /// TwoLineUp gives -1 and fails; the shifted row must stay in range.
    /// </summary>
    private void Correct(CorrectNumber correct)
    {
        switch (correct)
        {
            case CorrectNumber.Empty:
                break;
            case CorrectNumber.One:
                ani.PlayFromFrame("WriteOne", 1);
                break;
            case CorrectNumber.Two:
                ani.PlayFromFrame("WriteTwo", 1);
                break;
            case CorrectNumber.Three:
                ani.PlayFromFrame("WriteThree", 1);
                break;
            case CorrectNumber.Four:
                ani.PlayFromFrame("WriteFour", 1);
                break;
            case CorrectNumber.Five:
                ani.PlayFromFrame("WriteFive", 1);
                break;
            case CorrectNumber.Six:
                ani.PlayFromFrame("WriteSix", 1);
                break;
            case CorrectNumber.Seven:
                ani.PlayFromFrame("WriteSeven", 1);
                break;
            case CorrectNumber.Eight:
                ani.PlayFromFrame("WriteEight", 1);
                break;
            case CorrectNumber.Nine:
                ani.PlayFromFrame("WriteNine", 1);
                break;
            case CorrectNumber.LineUp:
                x--;
                Destination = GraphicsCore.PositionsCell[x][y];
                break;
            case CorrectNumber.LineDown:
                x++;
                Destination = GraphicsCore.PositionsCell[x][y];
                break;
            case CorrectNumber.TwoLineUp:
                x -= 2;
                Destination = GraphicsCore.PositionsCell[x][y];
                break;
            case CorrectNumber.TwoLineDown:
                x += 2;
                Destination = GraphicsCore.PositionsCell[x][y];
                break;
            case CorrectNumber.StrikeOut:
                StrikeOut.gameObject.SetActive(true);
                // Frame 1 plays the strike from its start, while StrikeOutStatic starts at frame
                // 17.
                StrikeAni.PlayFromFrame(1);
                break;
            case CorrectNumber.UndoStrike:
                StrikeOut.gameObject.SetActive(false);
                break;
            case CorrectNumber.StrikeOutStatic:
                StrikeOut.gameObject.SetActive(true);
                StrikeAni.PlayFromFrame(17);
                break;
            case CorrectNumber.OneStatic:
                // The same clip starts at frame 24 instead of 1, so the cell skips to a later
                // point in the writing.
                ani.PlayFromFrame("WriteOne", 24);
                break;
            case CorrectNumber.TwoStatic:
                ani.PlayFromFrame("WriteTwo", 24);
                break;
            case CorrectNumber.ThreeStatic:
                ani.PlayFromFrame("WriteThree", 24);
                break;
            case CorrectNumber.FourStatic:
                ani.PlayFromFrame("WriteFour", 24);
                break;
            case CorrectNumber.FiveStatic:
                ani.PlayFromFrame("WriteFive", 24);
                break;
            case CorrectNumber.SixStatic:
                ani.PlayFromFrame("WriteSix", 24);
                break;
            case CorrectNumber.SevenStatic:
                ani.PlayFromFrame("WriteSeven", 24);
                break;
            case CorrectNumber.EightStatic:
                ani.PlayFromFrame("WriteEight", 24);
                break;
            case CorrectNumber.NineStatic:
                ani.PlayFromFrame("WriteNine", 24);
                break;
        }
    }

    /// <summary>
    /// Codes 1–9 give animated digits, and 11–19 give the Static variant of code minus 10, so 13
    /// gives ThreeStatic. -1 gives the static strike, and anything else, including 0 and 10, gives
    /// Empty.
    /// </summary>
    public static CorrectNumber ConvertIntToCN(int Num)
    {
        switch (Num)
        {
            case -1:
                return CorrectNumber.StrikeOutStatic;
            case 1:
                return CorrectNumber.One;
            case 2:
                return CorrectNumber.Two;
            case 3:
                return CorrectNumber.Three;
            case 4:
                return CorrectNumber.Four;
            case 5:
                return CorrectNumber.Five;
            case 6:
                return CorrectNumber.Six;
            case 7:
                return CorrectNumber.Seven;
            case 8:
                return CorrectNumber.Eight;
            case 9:
                return CorrectNumber.Nine;
            case 11:
                return CorrectNumber.OneStatic;
            case 12:
                return CorrectNumber.TwoStatic;
            case 13:
                return CorrectNumber.ThreeStatic;
            case 14:
                return CorrectNumber.FourStatic;
            case 15:
                return CorrectNumber.FiveStatic;
            case 16:
                return CorrectNumber.SixStatic;
            case 17:
                return CorrectNumber.SevenStatic;
            case 18:
                return CorrectNumber.EightStatic;
            case 19:
                return CorrectNumber.NineStatic;
        }
        return CorrectNumber.Empty;
    }
}
