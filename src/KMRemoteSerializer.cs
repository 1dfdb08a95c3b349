/*
 * Saves and loads the player profile through KMRemoteStorage coroutines, and on save also writes
 * the local PlayerPrefs copy via the local serializer's InternalSave. Completion is asynchronous:
 * storage events, subscribed in Awake, relay to NotifyFinishedLoading and NotifyFinishedSaving.
 */
using UnityEngine;

internal class KMRemoteSerializer : KMPlayerSerializer {

    static private KMRemoteSerializer _instance = null;
    static public KMRemoteSerializer instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<KMRemoteSerializer>();
                if (_instance == null)
                {
                    Debug.LogError(_instance);
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// The email setter forwards to this storage object, and the save and load coroutines run on
    /// it.
    /// </summary>
    private KMRemoteStorage _remoteStorage = new KMRemoteStorage();

    public string email
    {
        set
        {
            _remoteStorage.email = value;
        }
    }

    private void Awake()
    {
        // Subscribing here means completion notices reach listeners only for coroutines started
        // after Awake.
        _remoteStorage.event_KMRemoteStorage_FinishedLoading += new KMRemoteStorage.KMRemoteStorage_FinishedLoading(handler_KMRemoteStorage_FinishedLoading);
        _remoteStorage.event_KMRemoteStorage_FinishedSaving += new KMRemoteStorage.KMRemoteStorage_FinishedSaving(handler_KMRemoteStorage_FinishedSaving);
    }

    /// <summary>
    /// The local save runs synchronously first; the finished-saving notice comes only when the
    /// remote coroutine raises its event.
    /// </summary>
    public override void Save()
    {
        base.Save();
        KMLocalPlayerSerializer.instance.InternalSave();
        StartCoroutine(_remoteStorage.SavePlayerProfileCoroutine());
    }

    /// <summary>
    /// No PlayerPrefs are read here; finished-loading is signalled from the storage event.
    /// </summary>
    public override void Load(KMPlayer player)
    {
        base.Load(player);
        StartCoroutine(_remoteStorage.LoadPlayerProfileCoroutine());
    }

    public void handler_KMRemoteStorage_FinishedLoading()
    {
        NotifyFinishedLoading();
    }

    public void handler_KMRemoteStorage_FinishedSaving()
    {
        NotifyFinishedSaving();
    }
}
