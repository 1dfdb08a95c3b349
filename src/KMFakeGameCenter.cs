/*
 * Puts the abstract game center on top of KMFakeGameCenterMB. Calls go out to that MonoBehaviour,
 * and its connect, disconnect and score events come back through the handlers here. The handlers
 * update _connectionStatus and raise the base class's events. The constructor subscribes and
 * OnDestroy unsubscribes, so OnDestroy has to run before the object is dropped.
 */
using UnityEngine;

/// <summary>
/// The editor's game center: KMFakeGameCenterMB's delayed connect, disconnect and random scores.
/// </summary>
public class KMFakeGameCenter : KMAbstractGameCenter
{
    /// <summary>
    /// Subscribing here means that constructing this object already reaches
    /// KMFakeGameCenterMB.instance.
    /// </summary>
    public KMFakeGameCenter()
    {
        KMFakeGameCenterMB.instance.event_KMFakeGameCenterMB_Connected += handler_KMFakeGameCenterMB_Connected;
        KMFakeGameCenterMB.instance.event_KMFakeGameCenterMB_Disconnected += handler_KMFakeGameCenterMB_Disconnected;
        KMFakeGameCenterMB.instance.event_KMFakeGameCenterMB_ScoresRead += handler_KMFakeGameCenterMB_ScoresRead;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // The check goes through existingInstance, so unsubscribing happens only while an MB is
        // still registered.
        if (KMFakeGameCenterMB.existingInstance != null)
        {
            KMFakeGameCenterMB.instance.event_KMFakeGameCenterMB_Connected -= handler_KMFakeGameCenterMB_Connected;
            KMFakeGameCenterMB.instance.event_KMFakeGameCenterMB_Disconnected -= handler_KMFakeGameCenterMB_Disconnected;
            KMFakeGameCenterMB.instance.event_KMFakeGameCenterMB_ScoresRead -= handler_KMFakeGameCenterMB_ScoresRead;
        }
    }

    public override void Connect()
    {
        base.Connect();
        KMFakeGameCenterMB.instance.Connect();
    }

    public override void Disconnect()
    {
        base.Disconnect();
        KMFakeGameCenterMB.instance.Disconnect();
    }

    public override string PlayerID()
    {
        return "editor_player";
    }

    /// <summary>
    /// scoresToRead is not passed on, so the MB decides which scores come back.
    /// </summary>
    public override void ReadLeaderBoardScores(int scoresToRead)
    {
        KMFakeGameCenterMB.instance.ReadScores();
    }

    /// <summary>
    /// The status is set before the notification, so listeners that read connectionStatus inside
    /// the event see CONNECTED.
    /// </summary>
    void handler_KMFakeGameCenterMB_Connected()
    {
        _connectionStatus = ConnectionStatus.CONNECTED;
        notify_KMAbstractGameCenter_Connected();
    }

    void handler_KMFakeGameCenterMB_Disconnected()
    {
        _connectionStatus = ConnectionStatus.NOT_CONNECTED;
        notify_KMAbstractGameCenter_Disconnected();
    }

    void handler_KMFakeGameCenterMB_ScoresRead(Score[] scores)
    {
        notify_KMAbstractGameCenter_ScoresRead(scores);
    }
}
