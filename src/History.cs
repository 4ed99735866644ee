/*
 * Keeps an undo stack of edits to a grid stored as a list of integer rows, and reverts them one at
 * a time. Each entry is one of three kinds: an ordinary pair of cells with the values they held, a
 * line-deletion marker Cuple(-2,-2,-2,-2), or a rewrite marker Cuple(-1,-1,-1,-1). The Add methods
 * push entries, and Undo pops the last one and changes the passed Map to match. Undo also raises
 * the events so a display can follow, while UndoWithOutGraficMetods makes the same Map changes
 * silently.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class History
{
    /// <summary>
    /// Used as a stack: entries are appended at the end, and both undo methods always take and
    /// remove the last one.
    /// </summary>
    public List<HistoryCuple> ActionsHistory;
    public History()
    {
        ActionsHistory = new List<HistoryCuple>();
    }
    /// <summary>
    /// Subscribes the delete, rewrite and write events, which Undo raises directly.
    /// </summary>
    public History(Action<int, int, List<int>> DeleteUndo, Action<int, int> RewriteUndo, Action<int, int, int> WriteNumber)
    {
        this.ActionsHistory = new List<HistoryCuple>();
        this.delete += DeleteUndo;
        this.rewrite += RewriteUndo;
        this.write += WriteNumber;
    }
    #region Events
    public event Action<int, int, List<int>> delete;
    public event Action<int, int> rewrite;
    public event Action<int, int, int> write;
    public event Action CommonUndoRewrite;
    public event Action<int, int> RestorationCuple;
    #endregion

    public void NewHistory()
    {
        ActionsHistory.Clear();
    }

    /// <summary>
    /// FirstNum and SecondNum are the values written back at the cup's first and second points when
    /// this entry is undone.
    /// </summary>
    public void AddCuple(Cuple cup, int FirstNum, int SecondNum)
    {
        HistoryCuple newCup = new HistoryCuple();
        newCup.cuple = cup;
        newCup.FirstNumber = FirstNum;
        newCup.SecondNumber = SecondNum;
        ActionsHistory.Add(newCup);
    }
    /// <summary>
    /// Marks the deletion of row NumLine; How is the row length used when Undo has to re-append the
    /// row past the end of the map.
    /// </summary>
    public void DeleteLine(int NumLine, int How)
    {
        HistoryCuple newCup = new HistoryCuple();
        newCup.cuple = new Cuple(-2, -2, -2, -2);
        newCup.FirstNumber = NumLine;
        newCup.SecondNumber = How;
        ActionsHistory.Add(newCup);
    }
    /// <summary>
    /// Stores the cell after (x,y) in rows of nine cells, so (3,8) is stored as (4,0) and (3,2) as
    /// (3,3); Undo later trims the map back to that point.
    /// </summary>
    public void AddRewrite(int x,int y)
    {
        if(y == 8)
        {
            x++;
            y = 0;
        }
        else
        {
            y++;
        }
        HistoryCuple newCup = new HistoryCuple();
        newCup.cuple = new Cuple(-1, -1, -1, -1);
        newCup.FirstNumber = x;
        newCup.SecondNumber = y;
        ActionsHistory.Add(newCup);
    }
    public List<List<int>> Undo(List<List<int>> Map)
    {
        if (ActionsHistory.Count == 0)
        {
            return Map;
        }

        else if (ActionsHistory[ActionsHistory.Count - 1].cuple.Equals(new Cuple(-2, -2, -2, -2)))
        {
            // A deletion is undone by putting back a row of -1s, then recursing so the entry
            // before the marker is undone in the same call.
            HistoryCuple a = ActionsHistory[ActionsHistory.Count - 1];
            // If the row index still exists, a full nine-cell row is inserted there; otherwise a
            // row of the recorded length is appended at the end.
            if (Map.Count - 1 >= a.FirstNumber)
            {
                Map.Insert(a.FirstNumber, new List<int>() { -1, -1, -1, -1, -1, -1, -1, -1, -1 });
                // The delete event receives cell values rebuilt from the remaining history, not
                // the -1s placed in Map.
                delete(a.FirstNumber, 9, GetNumberOfLastEraseLine(a.FirstNumber, 9));
            }
            else
            {
                List<int> zer = new List<int>();
                for (int i = 0; i < a.SecondNumber; i++)
                {
                    zer.Add(-1);
                }
                Map.Add(zer);
                delete(a.FirstNumber, a.SecondNumber, GetNumberOfLastEraseLine(a.FirstNumber, a.SecondNumber));
            }
            ActionsHistory.RemoveAt(ActionsHistory.Count - 1);
            Map = Undo(Map);
            return Map;
        }
        else if (ActionsHistory[ActionsHistory.Count - 1].cuple.Equals(new Cuple(-1, -1, -1, -1)))
        {
            if (CommonUndoRewrite != null) CommonUndoRewrite();
            HistoryCuple a = ActionsHistory[ActionsHistory.Count - 1];

            // Drops trailing rows until the last row is the marked one, calling rewrite before
            // each removal; with marker (4,0) and six rows, row 5 goes, then the else branch
            // removes row 4, leaving four rows.
            while (a.FirstNumber < Map.Count - 1)
            {
                rewrite(0,Map.Count-1);
                
                Map.RemoveAt(Map.Count - 1);
            }

            // A non-zero column keeps only the first SecondNumber cells of the marked row, so
            // marker (3,3) cuts row 3 to three cells.
            if (a.SecondNumber != 0)
            {
                rewrite(a.SecondNumber,Map.Count-1);

                Map[a.FirstNumber].RemoveRange(a.SecondNumber, Map[a.FirstNumber].Count - a.SecondNumber);
                
            }
            else
            {
                rewrite(0, Map.Count - 1);

                Map.RemoveAt(Map.Count - 1);
            }
            ActionsHistory.RemoveAt(ActionsHistory.Count - 1);
        }

        else
        {
            HistoryCuple a = ActionsHistory[ActionsHistory.Count - 1];
            // For an ordinary entry, both cells get back the values recorded before the action,
            // and then RestorationCuple and write report them.
            Map[a.cuple.FirstPoint.X][a.cuple.FirstPoint.Y] = a.FirstNumber;
            Map[a.cuple.SecondPoint.X][a.cuple.SecondPoint.Y] = a.SecondNumber;
            if (RestorationCuple != null) RestorationCuple(a.FirstNumber, a.SecondNumber);
            write(a.cuple.FirstPoint.X, a.cuple.FirstPoint.Y, a.FirstNumber);
            write(a.cuple.SecondPoint.X, a.cuple.SecondPoint.Y, a.SecondNumber);
            ActionsHistory.RemoveAt(ActionsHistory.Count - 1);
        }
        return Map;
    }

    /// <summary>
    /// Makes the same Map changes and uses the same recursion as Undo, but raises no events, so Map
    /// can be rolled back without any display update.
    /// </summary>
    public List<List<int>> UndoWithOutGraficMetods(List<List<int>> Map)
    {
        if (ActionsHistory.Count == 0)
        {
            return Map;
        }

        else if (ActionsHistory[ActionsHistory.Count - 1].cuple.Equals(new Cuple(-2, -2, -2, -2)))
        {
            HistoryCuple a = ActionsHistory[ActionsHistory.Count - 1];
            if (Map.Count - 1 >= a.FirstNumber)
            {
                Map.Insert(a.FirstNumber, new List<int>() { -1, -1, -1, -1, -1, -1, -1, -1, -1 });
            }
            else
            {
                List<int> zer = new List<int>();
                for (int i = 0; i < a.SecondNumber; i++)
                {
                    zer.Add(-1);
                }
                Map.Add(zer);
            }
            ActionsHistory.RemoveAt(ActionsHistory.Count - 1);
            Map = UndoWithOutGraficMetods(Map);
            return Map;
        }
        else if (ActionsHistory[ActionsHistory.Count - 1].cuple.Equals(new Cuple(-1, -1, -1, -1)))
        {
            HistoryCuple a = ActionsHistory[ActionsHistory.Count - 1];

            while (a.FirstNumber < Map.Count - 1)
            {

                Map.RemoveAt(Map.Count - 1);
            }

            if (a.SecondNumber != 0)
            {

                Map[a.FirstNumber].RemoveRange(a.SecondNumber, Map[a.FirstNumber].Count - a.SecondNumber);

            }
            else
            {

                Map.RemoveAt(Map.Count - 1);
            }
            ActionsHistory.RemoveAt(ActionsHistory.Count - 1);
        }

        else
        {
            HistoryCuple a = ActionsHistory[ActionsHistory.Count - 1];
            Map[a.cuple.FirstPoint.X][a.cuple.FirstPoint.Y] = a.FirstNumber;
            Map[a.cuple.SecondPoint.X][a.cuple.SecondPoint.Y] = a.SecondNumber;
            ActionsHistory.RemoveAt(ActionsHistory.Count - 1);
        }
        return Map;
    }

    /// <summary>
    /// For each column from 0 to lenght-1, finds the latest entry touching (Line, column) and takes
    /// the value it recorded for that point, or -1 if there is none; marker entries use negative
    /// points, so they never match a non-negative Line.
    /// </summary>
    public List<int> GetNumberOfLastEraseLine(int Line,int lenght)
    {
        List<int> newLine = new List<int>();
        for (int i = 0; i < lenght; i++)
        {
            HistoryCuple a = ActionsHistory.FindLast(x => (x.cuple.FirstPoint.X == Line && x.cuple.FirstPoint.Y == i) || (x.cuple.SecondPoint.X == Line && x.cuple.SecondPoint.Y == i));
            if (a == null)
            {
                newLine.Add(-1);
                continue;
            }
            else if (a.cuple.FirstPoint.X == Line && a.cuple.FirstPoint.Y == i)
            {
                newLine.Add(a.FirstNumber);
            }
            else
            {
                newLine.Add(a.SecondNumber);
            }
        }
        return newLine;
    }
    public override string ToString()
    {
        string str = string.Empty;
        foreach(HistoryCuple cup in ActionsHistory)
        {
            // Each entry is followed by a space, so a non-empty result ends with one.
            str+=cup.cuple.ToString()+" ";
        }
        return str;
    }
}
