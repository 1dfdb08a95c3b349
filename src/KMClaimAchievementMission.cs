/*
 * Marks the mission done exactly while the player's completed achievements include the assigned
 * achievement's id; with no achievement set it leaves the flag alone.
 */
using UnityEngine;

public class KMClaimAchievementMission : KMMission
{
    public KMAchievement _achievement;

    public override void CheckObjectives()
    {
        if (_achievement != null)
        {
            isDone = KMPlayer.instance.completedAchievements.Contains(_achievement._id);
        }
    }
}
