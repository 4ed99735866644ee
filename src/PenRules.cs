using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The tutorial's pen: shows its frames "Cadr 1".."Cadr 20" one at a time, a tap showing the next
/// frame of the current part. After a part's last frame it tells TrainEngine's object.
/// </summary>
public class PenRules : MonoBehaviour
{
    public GameObject Map;
    public List<GameObject> Cadrs;

    int Cadr = 0;
    // The last frame of the running part; 0 while the pen waits for no tap.
    int LastCadr = 0;
    string Message;
    bool Started = false;

    void OnEnable()
    {
        if (Started)
            return;
        Started = true;
        Part(1, 3, "FirstStadyComplete");
    }

    void NextCadrSpecial()
    {
        Show(4);
        LastCadr = 0;
    }

    void Stage2()
    {
        Part(5, 13, "SecondStadyComplete");
    }

    void Stage3()
    {
        Part(14, 20, "CompleteTrain");
    }

    void Part(int first, int last, string message)
    {
        LastCadr = last;
        Message = message;
        Show(first);
    }

    void Update()
    {
        if (LastCadr == 0 || !Input.GetMouseButtonUp(0))
            return;
        if (Cadr < LastCadr)
        {
            Show(Cadr + 1);
        }
        else
        {
            Cadrs[Cadr - 1].SetActive(false);
            LastCadr = 0;
            Map.SendMessage(Message);
        }
    }

    void Show(int number)
    {
        if (Cadr > 0)
            Cadrs[Cadr - 1].SetActive(false);
        Cadr = number;
        Cadrs[Cadr - 1].SetActive(true);
        // The pen's own demonstration: four pairs struck, then a rewrite that makes cells 14 and
        // 32 a pair.
        switch (Cadr)
        {
            case 5:
                Strike(21, 22);
                break;
            case 6:
                Strike(20, 23);
                break;
            case 8:
                Strike(10, 19);
                break;
            case 9:
                Strike(18, 24);
                break;
            case 10:
                Map.SendMessage("ReWriteNumber");
                break;
        }
    }

    void Strike(int first, int second)
    {
        Map.SendMessage("StrikeOutCell", first);
        Map.SendMessage("StrikeOutCell", second);
    }
}
