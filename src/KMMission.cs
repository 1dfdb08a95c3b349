/*
 * Base mission holding a done flag. Subclasses override CheckObjectives to set the flag and Reset
 * to clear their own progress. They also override the value methods when they keep counts that
 * need storing.
 */
using UnityEngine;

public class KMMission : MonoBehaviour
{
    public string _name;

    private bool _isDone;

    public bool isDone
    {
        get { return _isDone; }
        set { _isDone = value; }
    }

    public virtual void CheckObjectives()
    {
        // Without an override, the first check completes the mission.
        _isDone = true;
    }

    public virtual void Reset()
    {
        _isDone = false;
    }

    public virtual void OnGameplayStarted()
    {
    }
    
    /// <summary>
    /// Zero means the mission stores no values, so the Get and Set methods below are not meant to
    /// be called.
    /// </summary>
    public virtual int GetValuesCount()
    {
        return 0;
    }

    public virtual int GetMissionValue(int valueIndex)
    {
        Debug.LogError("no need to call it");
        return 0;
    }
    public virtual void SetMissionValue(int valueIndex, int intValue)
    {
        Debug.LogError("no need to call it");
    }
}
