/*
 * Counts the reasons to block input. The first increase disables KMPanelController input, and only
 * the decrease that brings the count back to zero enables it, so callers must pair their calls.
 * The instance is a plain object created on first use.
 */
using UnityEngine;

/// <summary>
/// Counts the reasons to block input; input stays off while any remain.
/// </summary>
public class KMUserInputBlocker
{
    private static KMUserInputBlocker _instance;

    private int _disablersCount;

    public static KMUserInputBlocker instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new KMUserInputBlocker();
            }
            return _instance;
        }
    }

    public void IncreaseDisablers()
    {
        _disablersCount++;
        if (_disablersCount == 1)
        {
            KMPanelController.instance.disableInput();
        }
    }

    public void DecreaseDisablers()
    {
        // A decrease at zero is ignored, so the count never goes negative.
        if (_disablersCount == 0)
        {
            return;
        }
        _disablersCount--;
        if (_disablersCount == 0)
        {
            KMPanelController.instance.enableInput();
        }
    }
}
