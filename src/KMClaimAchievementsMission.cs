using UnityEngine;

public class KMClaimAchievementsMission: KMMission
{
    public int _count;

    public override void CheckObjectives()
    {
        // Strictly greater: with _count 3 a fourth achievement is needed.
        if (KMPlayer.instance.completedAchievements.Count > _count)
        {
            isDone = true;
        }
    }
}
