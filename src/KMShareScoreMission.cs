/*
 * Done exactly while the player has the shared_with_fb unlock.
 */
using UnityEngine;

public class KMShareScoreMission : KMMission
{
    public override void CheckObjectives()
    {
        isDone = KMPlayer.instance.IsUnlocked("shared_with_fb");
    }
}
