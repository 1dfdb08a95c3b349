using UnityEngine;

/// <summary>
/// The KM serializer saves and loads KMPlayers.
/// This is the base class. Other classes may be derived from it.
/// </summary>
public class KMPlayerSerializer : MonoBehaviour
{
    public delegate void KMPlayerSerializer_StartedSaving();
    /// <summary>
    /// The events are static, so one subscriber hears from every serializer instance, and the
    /// subscription outlives any single component.
    /// </summary>
    public static event KMPlayerSerializer_StartedSaving event_KMPlayerSerializer_StartedSaving;

    public delegate void KMPlayerSerializer_FinishedSaving();
    public static event KMPlayerSerializer_FinishedSaving event_KMPlayerSerializer_FinishedSaving;

    public delegate void KMPlayerSerializer_StartedLoading();
    public static event KMPlayerSerializer_StartedLoading event_KMPlayerSerializer_StartedLoading;

    public delegate void KMPlayerSerializer_FinishedLoading();
    public static event KMPlayerSerializer_FinishedLoading event_KMPlayerSerializer_FinishedLoading;


    /// <summary>
    /// Save this player so that we can get the data back in the future
    /// </summary>
    public virtual void Save()
    {
        // An override that never calls base.Save() never raises StartedSaving. The null check
        // avoids a NullReferenceException when nobody has subscribed.
        if (event_KMPlayerSerializer_StartedSaving != null)
            event_KMPlayerSerializer_StartedSaving();
    }

    /// <summary>
    /// The base class never calls this. Derived classes must call it once their storage work is
    /// done, or FinishedSaving never fires.
    /// </summary>
    protected void NotifyFinishedSaving()
    {
        if (event_KMPlayerSerializer_FinishedSaving != null)
            event_KMPlayerSerializer_FinishedSaving();
    }

    /// <summary>
    /// Loads the saved data into the given player
    /// </summary>
    public virtual void Load(KMPlayer player)
    {
        // Overrides must call base.Load to raise StartedLoading.
        if (event_KMPlayerSerializer_StartedLoading != null)
            event_KMPlayerSerializer_StartedLoading();
    }

    protected void NotifyFinishedLoading()
    {
        if (event_KMPlayerSerializer_FinishedLoading != null)
            event_KMPlayerSerializer_FinishedLoading();
    }
}
