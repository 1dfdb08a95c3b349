/*
 * Acts as the scene's central controller behind a static instance. Awake sets frame rate, vsync
 * and sleep settings, then hooks this object to Game Center connection events, the serializer's
 * finished-loading event, the achievement manager and player data events. Achievements that meet
 * their requirements are queued by name, and a coroutine started in Awake shows them one at a time
 * with a sound and a tween. Connection events decide which serializer loads the player, the remote
 * one when connected and the local one otherwise, and fade a status widget in or out. OnDestroy
 * removes the handlers, guarding sources that may already be gone.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Serializer that last loaded the player. It is set to the remote one on connect and to the
    /// local one on disconnect or Connect, and stays null until one of those runs.
    /// </summary>
    private KMPlayerSerializer _playerSerializer;
    private static GameController _instance;
    public UILabel _playerNameLabel;
    public UIWidget _connectionStatusWidget;
    public UILabel _connectionStatusLabel;
    public UIPanel _achievementsPanelGO;
    public UITweener _achievementTweener;
    public UILabel _achievementLabel;

    /// <summary>
    /// Achievement names waiting to be shown, first in first out. The achievement handler fills it,
    /// the coroutine takes one name per popup, and a full player data change empties it.
    /// </summary>
    public List<string> _pendingAchievements = new List<string>();

    /// <summary>
    /// Alpha the status background tweens to while a connection message is shown; the label itself
    /// goes to full alpha.
    /// </summary>
    private float OpacityOfConnectionStatusBackground = 0.5f;

    public KMPlayerSerializer playerSerializer
    {
        get
        {
            return _playerSerializer;
        }
    }

    public static GameController instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        Application.targetFrameRate = 50;
        QualitySettings.vSyncCount = 1;
        Application.runInBackground = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // A second controller only logs an error; it still subscribes and then replaces the static
        // instance below.
        if (_instance != null)
        {
            Debug.LogError(_instance);
        }
        KMGameCenterManager.instance.event_KMGameCenterManager_StartConnecting += new KMGameCenterManager.KMGameCenterManager_StartConnecting(handler_KMGameCenterManager_StartConnecting);
        KMGameCenterManager.instance.event_KMGameCenterManager_Connected += new KMGameCenterManager.KMGameCenterManager_Connected(handler_KMGameCenterManager_Connected);
        KMGameCenterManager.instance.event_KMGameCenterManager_Disconnected += new KMGameCenterManager.KMGameCenterManager_Disconnected(handler_KMGameCenterManager_Disconnected);
        KMPlayerSerializer.event_KMPlayerSerializer_FinishedLoading += new KMPlayerSerializer.KMPlayerSerializer_FinishedLoading(handler_KMPlayerSerializer_FinishedLoading);
        _instance = this;
        KMAchievementManager.instance.event_KMAchievementManager_AchievementMetRequirements += new KMAchievementManager.KMAchievementManager_AchievementMetRequirements(handler_KMAchievementManager_AchievementMetRequirements);
        KMPlayer.instance.event_KMPlayer_AllDataChanged += new KMPlayer.KMPlayer_AllDataChanged(handler_KMPlayer_AllDataChanged);
        // The popup panel starts hidden; the coroutine turns it on only while an achievement is
        // displayed.
        _achievementsPanelGO.gameObject.SetActive(false);
        StartCoroutine("coroutine_CheckAchievements");
    }

    void Start()
    {
        KMPlayer.instance.event_KMPlayer_PowerupLevelChanged += new KMPlayer.KMPlayer_PowerupLevelChanged(handler_KMPlayer_PowerupLevelChanged);
        KMUpsightManager.instance.GameLaunchPlaceholder();
        // Settings load one second after Start through Invoke by method name, so renaming the
        // method would stop the call without a compile error.
        Invoke("LoadApplicationSettings", 1);
    }

    void LoadApplicationSettings()
    {
        KMApplicationSettings.instance.Load();
    }

    void OnDestroy()
    {
        // Guarded because the player object may already be destroyed at teardown; the Game Center
        // events are removed through existingInstance for the same reason.
        if (KMPlayer.existingInstance != null)
        {
            KMPlayer.instance.event_KMPlayer_PowerupLevelChanged -= new KMPlayer.KMPlayer_PowerupLevelChanged(handler_KMPlayer_PowerupLevelChanged);
            KMPlayer.instance.event_KMPlayer_AllDataChanged -= new KMPlayer.KMPlayer_AllDataChanged(handler_KMPlayer_AllDataChanged);
        }
        KMPlayerSerializer.event_KMPlayerSerializer_FinishedLoading -= new KMPlayerSerializer.KMPlayerSerializer_FinishedLoading(handler_KMPlayerSerializer_FinishedLoading);
        if (KMAchievementManager.instance != null)
        {
            KMAchievementManager.instance.event_KMAchievementManager_AchievementMetRequirements -= new KMAchievementManager.KMAchievementManager_AchievementMetRequirements(handler_KMAchievementManager_AchievementMetRequirements);
        }
        if (KMGameCenterManager.existingInstance != null)
        {
            KMGameCenterManager.existingInstance.event_KMGameCenterManager_StartConnecting -= new KMGameCenterManager.KMGameCenterManager_StartConnecting(handler_KMGameCenterManager_StartConnecting);
            KMGameCenterManager.existingInstance.event_KMGameCenterManager_Connected -= new KMGameCenterManager.KMGameCenterManager_Connected(handler_KMGameCenterManager_Connected);
            KMGameCenterManager.existingInstance.event_KMGameCenterManager_Disconnected -= new KMGameCenterManager.KMGameCenterManager_Disconnected(handler_KMGameCenterManager_Disconnected);
        }
    }

    private void handler_KMAchievementManager_AchievementMetRequirements(string achievementID)
    {
        KMAchievement achievement = KMAchievementManager.instance.GetAchievement(achievementID);
        // Stores only the display name, so an achievement reported twice is queued twice.
        _pendingAchievements.Add(achievement._achievementName);
    }

    private void handler_KMPlayer_AllDataChanged()
    {
        // Drops every queued popup, so achievements met before a full data change are not shown
        // from this queue.
        _pendingAchievements.Clear();
    }

    private IEnumerator coroutine_CheckAchievements()
    {
        yield return new WaitForSeconds(4);//magic time, so first achievements popup do not collide with intro animations
        // Polls every half second. Each shown achievement takes the tween duration plus two
        // seconds on screen, then the duration again to hide; with a 0.5 second tween one popup
        // takes 0.5 + 2 + 0.5 = 3 seconds, plus the 0.5 second poll.
        while (true)
        {
            if (_pendingAchievements.Count > 0)
            {
                KMSoundFXPlayer.instance.PlayCoinPickedSound();
                _achievementsPanelGO.gameObject.SetActive(true);
                _achievementLabel.text = _pendingAchievements[0];
                // Removed before the tween starts, so names added during the display waits are
                // shown in later rounds.
                _pendingAchievements.RemoveAt(0);
                _achievementTweener.PlayForward();
                yield return new WaitForSeconds(_achievementTweener.duration + 2);
                _achievementTweener.PlayReverse();
                yield return new WaitForSeconds(_achievementTweener.duration);
                _achievementsPanelGO.gameObject.SetActive(false);
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    private void handler_KMGameCenterManager_StartConnecting()
    {
        // Cancels a hide still pending from an earlier disconnect so it cannot fade out the
        // Connecting message.
        CancelInvoke("StartHidingConnectionWidgets");
        TweenAlpha.Begin(_connectionStatusWidget.gameObject, 1, OpacityOfConnectionStatusBackground);
        TweenAlpha.Begin(_connectionStatusLabel.gameObject, 1, 1);
        _connectionStatusLabel.text = "Connecting...";
    }

    private void handler_KMGameCenterManager_Connected()
    {
        // Once connected, the remote serializer, keyed by the Game Center player ID, loads the
        // player; the FinishedLoading handler then saves the result locally.
        _playerSerializer = KMRemoteSerializer.instance;
        KMRemoteSerializer.instance.email = KMGameCenterManager.instance.playerID;
        _playerSerializer.Load(KMPlayer.instance);
        _playerNameLabel.text = KMGameCenterManager.instance.playerID;
        TweenAlpha.Begin(_connectionStatusWidget.gameObject, 2, 0);
        TweenAlpha.Begin(_connectionStatusLabel.gameObject, 2, 0);
        _connectionStatusLabel.text = "Connected!";
    }

    private void handler_KMGameCenterManager_Disconnected()
    {
        _playerNameLabel.text = "Click to connect";
        _playerSerializer = KMLocalPlayerSerializer.instance;
        _playerSerializer.Load(KMPlayer.instance);
        TweenAlpha.Begin(_connectionStatusWidget.gameObject, 1, OpacityOfConnectionStatusBackground);
        TweenAlpha.Begin(_connectionStatusLabel.gameObject, 1, 1);
        _connectionStatusLabel.text = "Disconnected!";
        // The Disconnected message stays for three seconds, then fades over two.
        Invoke("StartHidingConnectionWidgets", 3);
    }

    private void StartHidingConnectionWidgets()
    {
        TweenAlpha.Begin(_connectionStatusWidget.gameObject, 2, 0);
        TweenAlpha.Begin(_connectionStatusLabel.gameObject, 2, 0);
    }

    public void Connect()
    {
        // Loads the local save before asking Game Center to connect; a later Connected or
        // Disconnected event loads the player again through the matching serializer.
        _playerSerializer = KMLocalPlayerSerializer.instance;
        _playerSerializer.Load(KMPlayer.instance);
        KMGameCenterManager.instance.Connect();
    }

    public void DisconnectFromGameCenter()
    {
        KMGameCenterManager.instance.Disconnect();
    }

    public void ConnectToGameCenter()
    {
        KMGameCenterManager.instance.Connect();

    }

    void handler_KMPlayer_PowerupLevelChanged(KMPowerup powerup, KMPowerup.Level level)
    {
        // The level's integer value indexes the powerup's name array, so each level needs a
        // matching entry.
        KMSocialManager.instance.SharePowerupUnlocked(powerup._names[(int)level]);
    }

    void OnApplicationQuit()
    {
        KMUpsightManager.instance.GameQuitEvent();
    }

    void handler_KMPlayerSerializer_FinishedLoading()
    {
        // Only a load through the remote serializer triggers a local save; loads through the local
        // serializer save nothing.
        if (_playerSerializer == KMRemoteSerializer.instance) {
            KMLocalPlayerSerializer.instance.Save();
        }
    }

}
