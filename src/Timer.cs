/*
 * One-shot countdown. Create makes a new GameObject carrying a Timer, and Initialize names it,
 * stores the callback and polls every 0.1 s against the server's integer timestamp. When the
 * elapsed difference reaches the countdown, the callback runs once and the object destroys itself.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
    public int elapsedTime = 0;

    private float countdownTime;
    private int startTimestamp;
    private int currentTimestamp;
    private TimerCallback timerCallback;
    public delegate void TimerCallback();

    public static Timer Create()
    {
        GameObject obj = new GameObject("Timer");
        Timer timer = obj.AddComponent<Timer>();

        return timer;
    }

    public void Initialize(string TimerName, float timeInSec, TimerCallback callback)
    {
        gameObject.name = TimerName;
        timerCallback = callback;
        startTimestamp = Server.intTimestamp();
        countdownTime = timeInSec;

        // Polling starts only here, so a Timer from Create does nothing until Initialize is
        // called.
        InvokeRepeating("RefreshTimer", 0.1f, 0.1f);
    }

    private void RefreshTimer()
    {
        currentTimestamp = Server.intTimestamp();
        elapsedTime = currentTimestamp - startTimestamp;
        // elapsedTime is an integer difference of timestamps, so a countdown of 2.5 fires once
        // elapsed reaches 3.
        if (elapsedTime >= countdownTime)
        {
            SendCallback();
            // Destroying the object also stops the repeating invoke, so the callback fires only
            // once.
            Destroy(gameObject);
        }
    }

    private void SendCallback()
    {
        timerCallback();
    }
}
