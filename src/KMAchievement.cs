using UnityEngine;

/// <summary>
/// Base of every achievement: Check, overridden by each kind, sets whether its goal is met.
/// </summary>
public class KMAchievement : MonoBehaviour {
    //---serialized variables
    public string _id;
    public string _achievementName;
    public string _preDescription;
    public string _postDescription;
    public int _reward;
    //---protected variables
    protected bool _isMet;

    public bool isMet {
        get {
            return _isMet;
        }
    }

    public virtual void Check() {
    }
}
