// Stand-in for the phone's vibration motor: a vibration is written as a line.
using UnityEngine;

public static class Vibration
{
    public static void Vibrate(long milliseconds)
    {
        Debug.Log("vibrate: " + milliseconds + " ms");
    }
}
