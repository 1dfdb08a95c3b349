using UnityEngine;

/// <summary>
/// Holds the mission sets and which one is current; the player works through the three missions
/// of one set at a time.
/// </summary>
public class KMMissionsManager : MonoBehaviour
{
    public struct Data
    {
        public int _setIndex;
        public bool[] _missionStatuses;
        public int[] _missionProgresses;

        /// <summary>
        /// As in ImageChallenge.Data, the bool only forces the arrays of three to be allocated.
        /// </summary>
        public Data(bool fakeParam)
        {
            _setIndex = 0;
            _missionStatuses = new bool[3];
            _missionProgresses = new int[3];
        }

        /// <summary>
        /// The higher set wins whole; on the same set a mission done on either side is done and
        /// progress takes the larger.
        /// </summary>
        public Data CreateUnion(Data otherData)
        {
            if (_setIndex != otherData._setIndex)
            {
                return _setIndex > otherData._setIndex ? this : otherData;
            }
            var forReturn = new Data(false);
            forReturn._setIndex = _setIndex;
            for (int i = 0; i != 3; ++i)
            {
                forReturn._missionStatuses[i] = _missionStatuses[i] || otherData._missionStatuses[i];
                forReturn._missionProgresses[i] = Mathf.Max(_missionProgresses[i], otherData._missionProgresses[i]);
            }
            return forReturn;
        }
    }

    private static KMMissionsManager _instance;
    public KMMissionsSet[] _missionsSets;

    private int _currentMissionsSetIndex = 0;

    public static KMMissionsManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<KMMissionsManager>();
                if (_instance == null)
                {
                    Debug.LogError("unable to find missions manager");
                }
            }
            return _instance;
        }
    }

    public int currentMissionsSetIndex
    {
        get { return _currentMissionsSetIndex; }
    }

    public KMMission[] currentMissions
    {
        get { return _missionsSets[_currentMissionsSetIndex]._missions; }
    }

    /// <summary>
    /// Reading reports the current set's state. Setting moves to the given set (kept within the
    /// array), resets its missions and applies the stored statuses and single-value progresses.
    /// </summary>
    public Data data
    {
        get
        {
            var current = new Data(false);
            current._setIndex = _currentMissionsSetIndex;
            for (int i = 0; i != 3; ++i)
            {
                KMMission mission = currentMissions[i];
                current._missionStatuses[i] = mission.isDone;
                if (mission.GetValuesCount() == 1)
                {
                    current._missionProgresses[i] = mission.GetMissionValue(0);
                }
            }
            return current;
        }
        set
        {
            _currentMissionsSetIndex = Mathf.Clamp(value._setIndex, 0, _missionsSets.Length - 1);
            for (int i = 0; i != 3; ++i)
            {
                KMMission mission = currentMissions[i];
                mission.Reset();
                mission.isDone = value._missionStatuses[i];
                if (mission.GetValuesCount() == 1)
                {
                    mission.SetMissionValue(0, value._missionProgresses[i]);
                }
            }
        }
    }
}
