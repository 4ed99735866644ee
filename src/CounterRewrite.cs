/*
 * Keeps the static ReWrite subscribed to UserInput.CallRewrite while alive, and ReWrite only
 * writes a debug log.
 */
using UnityEngine;

public class CounterRewrite : MonoBehaviour
{
    private void Awake()
    {
        Debug.Log("ddddd");
        UserInput.CallRewrite += ReWrite;
    }

    private void OnDestroy()
    {
        UserInput.CallRewrite -= ReWrite;
    }

    public static void ReWrite()
    {
        Debug.Log("ddddd");
    }
}
