using UnityEngine;

/// <summary>
/// The game's one door to the leaderboard service: the fake game center in the editor, Google Play
/// on Android. Passes the game center's events on under its own names.
/// </summary>
public class KMGameCenterManager : MonoBehaviour
{
    public delegate void KMGameCenterManager_StartConnecting();
    public event KMGameCenterManager_StartConnecting event_KMGameCenterManager_StartConnecting;

    public delegate void KMGameCenterManager_Connected();
    public event KMGameCenterManager_Connected event_KMGameCenterManager_Connected;

    public delegate void KMGameCenterManager_Disconnected();
    public event KMGameCenterManager_Disconnected event_KMGameCenterManager_Disconnected;

    public delegate void KMGameCenterManager_ScoresRead(KMAbstractGameCenter.Score[] scores);
    public event KMGameCenterManager_ScoresRead event_KMGameCenterManager_ScoresRead;

    private static KMGameCenterManager _instance;
    private KMAbstractGameCenter _gameCenter;

    public static KMGameCenterManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<KMGameCenterManager>();
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(KMGameCenterManager).ToString()).AddComponent<KMGameCenterManager>();
                }
            }
            return _instance;
        }
    }

    public static KMGameCenterManager existingInstance
    {
        get
        {
            return _instance;
        }
    }

    public KMAbstractGameCenter.ConnectionStatus connectionStatus
    {
        get
        {
            return _gameCenter.connectionStatus;
        }
    }

    public string playerID
    {
        get
        {
            return _gameCenter.PlayerID();
        }
    }

    #region MonoBehaviour
    void Awake()
    {
        _instance = this;
        if (Application.isEditor)
        {
            _gameCenter = new KMFakeGameCenter();
        }
        else
        {
#if UNITY_ANDROID
            _gameCenter = new KMAndroidGameCenter();
#else
            _gameCenter = new KMAbstractGameCenter();
#endif
        }
        _gameCenter.event_KMAbstractGameCenter_StartConnecting += handler_KMAbstractGameCenter_StartConnecting;
        _gameCenter.event_KMAbstractGameCenter_Connected += handler_KMAbstractGameCenter_Connected;
        _gameCenter.event_KMAbstractGameCenter_Disconnected += handler_KMAbstractGameCenter_Disconnected;
        _gameCenter.event_KMAbstractGameCenter_ScoresRead += handler_KMAbstractGameCenter_ScoresRead;
    }

    void OnDestroy()
    {
        _gameCenter.OnDestroy();
    }
    #endregion

    #region Public
    public string GameCenterName()
    {
        return _gameCenter.GameCenterName();
    }

    public void Connect()
    {
        _gameCenter.Connect();
    }

    public void Disconnect()
    {
        _gameCenter.Disconnect();
    }

    public void PublishScore(int score)
    {
        _gameCenter.PublishScore(score);
    }

    public void ResetPlayerData()
    {
        _gameCenter.ResetPlayerData();
    }

    public void ResetLeaderBoard()
    {
        _gameCenter.ResetLeaderboard();
    }

    public void OpenRateGameWebsite()
    {
        _gameCenter.OpenRateGameWebsite();
    }

    /// <summary>
    /// On: the top 100 scores are read now and every 5 seconds; off: the reading stops.
    /// </summary>
    public void EnableLeaderBoardReading(bool enable)
    {
        // Cancelled first so turning it on twice keeps one repeating read.
        CancelInvoke("ReadLeaderBoardScores");
        if (enable)
        {
            ReadLeaderBoardScores();
            InvokeRepeating("ReadLeaderBoardScores", 5f, 5f);
        }
    }
    #endregion

    #region Handlers
    void ReadLeaderBoardScores()
    {
        _gameCenter.ReadLeaderBoardScores(100);
    }

    void handler_KMAbstractGameCenter_StartConnecting()
    {
        if (event_KMGameCenterManager_StartConnecting != null)
        {
            event_KMGameCenterManager_StartConnecting();
        }
    }

    void handler_KMAbstractGameCenter_Connected()
    {
        if (event_KMGameCenterManager_Connected != null)
        {
            event_KMGameCenterManager_Connected();
        }
    }

    void handler_KMAbstractGameCenter_Disconnected()
    {
        if (event_KMGameCenterManager_Disconnected != null)
        {
            event_KMGameCenterManager_Disconnected();
        }
    }

    void handler_KMAbstractGameCenter_ScoresRead(KMAbstractGameCenter.Score[] scores)
    {
        if (event_KMGameCenterManager_ScoresRead != null)
        {
            event_KMGameCenterManager_ScoresRead(scores);
        }
    }
    #endregion
}
