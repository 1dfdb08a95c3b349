/*
 * Done when a run's total score reaches _points without any powerup having been activated during
 * that run.
 */
using UnityEngine;

public class KMScorePointsMission : KMMission
{
    public int _points;
    bool _powerupWasUsed;


    private void Awake()
    {
        // The event is static, so OnDestroy has to remove the handler; otherwise the destroyed
        // mission would stay referenced and keep receiving calls.
        KMPowerupManager.event_KMPowerupManager_powerupActivated += new KMPowerupManager.KMPowerupManager_powerupActivated(handler_KMPowerupManager_powerupActivated);
    }
    private void OnDestroy()
    {
        KMPowerupManager.event_KMPowerupManager_powerupActivated -= new KMPowerupManager.KMPowerupManager_powerupActivated(handler_KMPowerupManager_powerupActivated);
    }
    
    public override void CheckObjectives()
    {
        if (!_powerupWasUsed && KMPlayer.instance.gameSession.totalScore >= _points)
        {
            isDone = true;
        }
    }
    public override void OnGameplayStarted()
    {
        // Clears the flag at the start of each run, so a powerup from an earlier run does not
        // disqualify this one.
        _powerupWasUsed = false;
    }
    private void handler_KMPowerupManager_powerupActivated(string id)
    {
        _powerupWasUsed = true;
    }
}
