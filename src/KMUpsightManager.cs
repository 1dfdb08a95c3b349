/*
 * Wraps the Upsight SDK for analytics. Each placement method sends a content request under a fixed
 * placement name; nothing here takes a reply. Each event method records a custom event under a
 * fixed name with a new dictionary of values, empty when the event has none. The instance is found
 * in the scene or created on a new GameObject named after the type, and Awake stores the component
 * that woke last.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Analytics: each "Placeholder" asks for the content placement of that screen, each "Event"
/// records a custom event with its values.
/// </summary>
public class KMUpsightManager : MonoBehaviour
{
    private static KMUpsightManager _instance;

    public static KMUpsightManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<KMUpsightManager>();
                if (_instance == null)
                {
                    // AddComponent on an active GameObject runs Awake at once, so _instance is
                    // already set before this assignment stores the same component.
                    _instance = new GameObject(typeof(KMUpsightManager).ToString()).AddComponent<KMUpsightManager>();
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    #region Placements
    public void GameLaunchPlaceholder()
    {
        Upsight.sendContentRequest("game_launch");
    }

    public void AchievementPlaceholder()
    {
        Upsight.sendContentRequest("achievements");
    }

    public void PauseMenuPlaceholder()
    {
        Upsight.sendContentRequest("pause_menu");
    }

    public void GameOverPlaceholder()
    {
        Upsight.sendContentRequest("game_over");
    }

    public void StorePlaceholder()
    {
        Upsight.sendContentRequest("store");
    }

    public void LeaderboardPlaceholder()
    {
        Upsight.sendContentRequest("leaderboard");
    }

    public void SettingsPlaceholder()
    {
        Upsight.sendContentRequest("settings");
    }

    public void ChallengePlaceholder()
    {
        Upsight.sendContentRequest("challenge");
    }
    #endregion

    #region Events
    public void GameQuitEvent()
    {
        // Events without values get an empty dictionary rather than null.
        Upsight.recordCustomEvent("game_quit", new Dictionary<string, object>());
    }

    public void SkipMissionEvent(string missionName)
    {
        // missionName is stored as given; a null name becomes a null value in the dictionary.
        Upsight.recordCustomEvent("skip_mission", new Dictionary<string, object> { { "mission", missionName } });
    }

    public void ActivatePowerupEvent(string powerupID, KMPowerup.Level level)
    {
        // The level enum is sent by its member name, as a string rather than a number.
        Upsight.recordCustomEvent("activate_powerup", new Dictionary<string, object> { { "powerup", powerupID }, { "level", level.ToString() } });
    }

    public void ReplayGameEvent()
    {
        Upsight.recordCustomEvent("replay_game", new Dictionary<string, object>());
    }

    public void ShopFromGameOverEvent()
    {
        Upsight.recordCustomEvent("shop_from_game_over", new Dictionary<string, object>());
    }
    #endregion
}
