using UnityEngine;

public class KMClaimAchievementsMission: KMMission
{
    public int _count;

    public override void CheckObjectives()
    {
        // Done once at least _count achievements are completed, like the other counting missions.
        if (KMPlayer.instance.completedAchievements.Count >= _count)
        {
            isDone = true;
        }
    }
}
