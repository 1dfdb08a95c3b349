/*
 * Connects the game to Facebook through the FB API: logging in and out, and posting feed items for
 * scores, achievements and unlocked power-ups. The instance getter finds a component in the scene
 * or creates a GameObject named after the type, and Awake stores whichever component woke last.
 * Login is asynchronous: FB.Login reports back to handler_FB_Login, which raises the logged-in
 * event. Logout raises its event at once. Each share returns silently when not logged in. Only the
 * score share passes a callback, handler_FB_ScoreShared, which unlocks the "shared_with_fb"
 * mission on the first share that reports no error.
 */
using UnityEngine;

/// <summary>
/// Facebook log in and out, and the game's posts to the player's feed (only while logged in).
/// </summary>
public class KMSocialManager : MonoBehaviour
{
    public delegate void KMSocialManager_LoggedIntoFB();
    public event KMSocialManager_LoggedIntoFB event_KMSocialManager_LoggedIntoFB;

    public delegate void KMSocialManager_LoggedOutFromFB();
    public event KMSocialManager_LoggedOutFromFB event_KMSocialManager_LoggedOutFromFB;

    private static KMSocialManager _instance;

    public static KMSocialManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<KMSocialManager>();
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(KMSocialManager).ToString()).AddComponent<KMSocialManager>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Never searches or creates, unlike instance, so it gives null until a component has woken or
    /// instance has been read.
    /// </summary>
    public static KMSocialManager existingInstance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Read on every feed post, so it always uses the current bundle identifier.
    /// </summary>
    private string gameLink
    {
        get
        {
            return "https://play.google.com/store/apps/details?id=" + KMApplicationVersion.instance._bundleIdentifier;
        }
    }

    void Awake()
    {
        // Assigned unconditionally, so a second component that wakes replaces the one found
        // earlier.
        _instance = this;
    }

    #region Public
    public void LoginIntoFB()
    {
        // The result arrives later in handler_FB_Login, the only place that raises the logged-in
        // event.
        FB.Login("publish_actions", handler_FB_Login);
    }

    public void LogoutFromFB()
    {
        // The event fires right after the call, without waiting for any result from FB.
        FB.Logout();
        if (event_KMSocialManager_LoggedOutFromFB != null)
        {
            event_KMSocialManager_LoggedOutFromFB();
        }
    }

    public bool IsLoggedIntoFB()
    {
        return FB.IsLoggedIn;
    }

    public void ShareScore(int score)
    {
        if (FB.IsLoggedIn)
        {
            FB.Feed(gameLink, "New high score!", "I scored " + score + " points!", "Can you beat my score?", handler_FB_ScoreShared);
        }
    }

    public void ShareAchievement(KMAchievement achievement)
    {
        if (FB.IsLoggedIn)
        {
            FB.Feed(gameLink, achievement._achievementName, "Achievement unlocked!", achievement._postDescription, null);
        }
    }

    public void SharePowerupUnlocked(string powerupName)
    {
        if (FB.IsLoggedIn)
        {
            FB.Feed(gameLink, powerupName, "Power-up unlocked!", "I have just unlocked " + powerupName + "!", null);
        }
    }
    #endregion

    #region Handlers
    void handler_FB_Login(FBResult result)
    {
        // Tests FB.IsLoggedIn rather than the result, so the event is raised only when a session
        // is open once the callback runs.
        if (FB.IsLoggedIn && event_KMSocialManager_LoggedIntoFB != null)
        {
            event_KMSocialManager_LoggedIntoFB();
        }
    }

    void handler_FB_ScoreShared(FBResult result)
    {
        // A score shared with success completes the share mission.
        if (result.Error == null && !KMPlayer.instance.IsUnlocked("shared_with_fb"))
        {
            // Runs only for the first successful share; later shares find the mission already
            // unlocked and skip it.
            KMPlayer.instance.Unlock("shared_with_fb");
        }
    }
    #endregion
}
