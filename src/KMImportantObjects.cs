/*
 * Holds references to the hook, its controller and the gameplay, all set in the inspector.
 * instance searches the scene once and caches the holder.
 */
using UnityEngine;

/// <summary>
/// Scene holder of the objects many scripts reach: the hook, its controller and the gameplay.
/// </summary>
public class KMImportantObjects : MonoBehaviour
{
    private static KMImportantObjects _instance;

    public KMHook _hook;
    public KMHookController _hookController;
    public KMGameplay _gameplay;

    public static KMImportantObjects instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<KMImportantObjects>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Unlike instance, this never searches the scene. It stays null until instance has found the
    /// holder.
    /// </summary>
    public static KMImportantObjects existingInstance
    {
        get
        {
            return _instance;
        }
    }

    public KMHook hook
    {
        get
        {
            return _hook;
        }
    }

    public KMHookController hookController
    {
        get
        {
            return _hookController;
        }
    }

    public KMGameplay gameplay
    {
        get
        {
            return _gameplay;
        }
    }
}
