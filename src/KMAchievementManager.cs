/*
 * Keeps the scene's achievement list in step with player progress. It registers itself as the
 * static instance, subscribes to player, game session and social login events, and re-evaluates
 * achievements whenever one of them fires, skipping any already in the player's
 * completedAchievements. Most events run CheckIfAchievementsAreMet, which raises an event naming
 * each achievement that newly passes its check. A full data reload instead re-checks everything
 * and raises a general changed event. GetAchievement looks achievements up by id in a dictionary
 * built in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class KMAchievementManager : MonoBehaviour {
    //---static variables
    private static KMAchievementManager _instance;

    //---serialized private variables
    public KMAchievement[] _achievements;
    //---private variables
    private Dictionary<string, KMAchievement> _achievementsDictionary = new Dictionary<string, KMAchievement>();
    //---events
    public delegate void KMAchievementManager_AchievementsChanged();
    /// <summary>
    /// Raised after a full data reload has re-checked achievements; it carries no id.
    /// </summary>
    public event KMAchievementManager_AchievementsChanged event_KMAchievementManager_AchievementsChanged;
    public delegate void KMAchievementManager_AchievementMetRequirements(string id);
    public event KMAchievementManager_AchievementMetRequirements event_KMAchievementManager_AchievementMetRequirements;

    #region --set/get
    public static KMAchievementManager instance {
        get {
            return _instance;
        }
    }
    #endregion

    #region --public
    public KMAchievement GetAchievement(string achievementID) {
        return _achievementsDictionary[achievementID];
    }
    #endregion

    #region --private
    /// <summary>
    /// KMPlayer, its gameSession and KMSocialManager must be reachable during Awake, because the
    /// handlers are attached here and removed in OnDestroy.
    /// </summary>
    void Awake() {
        if (_instance != null) {
            Debug.LogError("should be null");
        }
        _instance = this;

        KMPlayer.instance.gameSession.event_KMGameSession_CollectedItemsChanged    += handler_KMGameSession_CollectedItemsChanged;
        KMPlayer.instance.event_KMPlayer_PowerupsChanged                            += handler_KMPlayer_PowerupsChanged;
        KMPlayer.instance.gameSession.event_KMGameSession_PowerupUsagesCountChanged += handler_KMGameSession_PowerupUsagesCountChanged;
        KMPlayer.instance.event_KMPlayer_AllDataChanged                             += handler_KMPlayer_AllDataChanged;
        KMPlayer.instance.event_KMPlayer_UnlocksChanged                             += handler_KMPlayer_UnlocksChanged;

        KMSocialManager.instance.event_KMSocialManager_LoggedIntoFB += handler_KMSocialManager_LoggedIntoFB;

        // Dictionary.Add throws ArgumentException on a repeated _id, so each achievement needs a
        // distinct id. GetAchievement with an absent id throws KeyNotFoundException.
        foreach (KMAchievement achievement in _achievements) {
            _achievementsDictionary.Add(achievement._id, achievement);
        }
    }
    void OnDestroy() {
        if (KMPlayer.existingInstance != null) {
            KMPlayer.instance.gameSession.event_KMGameSession_CollectedItemsChanged    -= handler_KMGameSession_CollectedItemsChanged;
            KMPlayer.instance.event_KMPlayer_PowerupsChanged                            -= handler_KMPlayer_PowerupsChanged;
            KMPlayer.instance.gameSession.event_KMGameSession_PowerupUsagesCountChanged -= handler_KMGameSession_PowerupUsagesCountChanged;
            KMPlayer.instance.event_KMPlayer_AllDataChanged                             -= handler_KMPlayer_AllDataChanged;
            KMPlayer.instance.event_KMPlayer_UnlocksChanged                             -= handler_KMPlayer_UnlocksChanged;
        }
        if (KMSocialManager.existingInstance != null) {
            KMSocialManager.instance.event_KMSocialManager_LoggedIntoFB -= handler_KMSocialManager_LoggedIntoFB;
        }
    }

    private void handler_KMSocialManager_LoggedIntoFB() {
        // The IsUnlocked guard makes a repeated login skip the Unlock call.
        if (KMPlayer.instance.IsUnlocked("fb") == false) {
            KMPlayer.instance.Unlock("fb");
        }
    }

    private void handler_KMPlayer_AllDataChanged() {
        // Unlike CheckIfAchievementsAreMet, this ignores isMet, so reloaded data re-evaluates
        // achievements already marked met. It raises no per-achievement event.
        foreach (KMAchievement achievement in _achievements) {
            if (KMPlayer.instance.completedAchievements.Contains(achievement._id) == false) {
                achievement.Check();
            }
        }
        if (event_KMAchievementManager_AchievementsChanged != null) {
            event_KMAchievementManager_AchievementsChanged();
        }
    }

    private void handler_KMPlayer_UnlocksChanged() {
        CheckIfAchievementsAreMet();
    }

    private void handler_KMGameSession_CollectedItemsChanged() {
        CheckIfAchievementsAreMet();
    }

    private void handler_KMPlayer_PowerupsChanged() {
        CheckIfAchievementsAreMet();
    }

    private void handler_KMGameSession_PowerupUsagesCountChanged() {
        CheckIfAchievementsAreMet();
    }

    private void CheckIfAchievementsAreMet() {
        foreach (KMAchievement achievement in _achievements) {
            // Achievements whose isMet is already true are skipped, so the id event fires when a
            // check turns isMet true, not on every later change.
            if (KMPlayer.instance.completedAchievements.Contains(achievement._id) == false && achievement.isMet == false) {
                achievement.Check();
                if (achievement.isMet) {
                    if (event_KMAchievementManager_AchievementMetRequirements != null) {
                        event_KMAchievementManager_AchievementMetRequirements(achievement._id);
                    }
                }
            }
        }
    }
    #endregion

}
