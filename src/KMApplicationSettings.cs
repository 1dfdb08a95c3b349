/*
 * Keeps four settings flags in memory and writes each change to PlayerPrefs as 1 or 0, saving at
 * once. The instance property creates the single object lazily, while existingInstance returns it
 * without creating it, so it can be null. Load reads the stored values with defaults and raises
 * only the loaded event. The music and SFX setters raise their own events with the new value.
 * Reset goes through all four setters, so it saves each flag and raises both events.
 */
using UnityEngine;

/// <summary>
/// Music, SFX and install flags kept in PlayerPrefs; a new install has music and SFX on and the
/// intro to show.
/// </summary>
public class KMApplicationSettings
{
    private static KMApplicationSettings _instance;

    /// <summary>
    /// These key strings are the PlayerPrefs names, so renaming one loses the value already stored
    /// under it.
    /// </summary>
    static private readonly string MusicEnabledKey = "MusicEnabled";
    static private readonly string SFXEnabledKey = "SFXEnabled";
    static private readonly string ShowIntroKey = "ShowIntro";
    static private readonly string InstallPublishedInFBKey = "InstallPublishedInFB";

    public delegate void KMApplicationSettings_Loaded();
    public event KMApplicationSettings_Loaded event_KMApplicationSettings_Loaded;

    public delegate void KMApplicationSettings_MusicEnabled(bool enabled);
    public event KMApplicationSettings_MusicEnabled event_KMApplicationSettings_MusicEnabled;

    public delegate void KMApplicationSettings_SFXEnabled(bool enabled);
    public event KMApplicationSettings_SFXEnabled event_KMApplicationSettings_SFXEnabled;

    /// <summary>
    /// These defaults hold only until Load runs.
    /// </summary>
    private bool _isMusicEnabled = true;
    private bool _isSFXEnabled = true;
    private bool _showIntro = true;
    private bool _isInstallPublishedInFB;

    public static KMApplicationSettings instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new KMApplicationSettings();
            }
            return _instance;
        }
    }

    public static KMApplicationSettings existingInstance
    {
        get
        {
            return _instance;
        }
    }

    public bool isMusicEnabled
    {
        get
        {
            return _isMusicEnabled;
        }
        set
        {
            _isMusicEnabled = value;
            // The value is saved before the event fires, so handlers that read PlayerPrefs see the
            // new value.
            SaveBool(MusicEnabledKey, value);
            if (event_KMApplicationSettings_MusicEnabled != null)
            {
                event_KMApplicationSettings_MusicEnabled(value);
            }
        }
    }

    public bool isSFXEnabled
    {
        get
        {
            return _isSFXEnabled;
        }
        set
        {
            _isSFXEnabled = value;
            SaveBool(SFXEnabledKey, value);
            if (event_KMApplicationSettings_SFXEnabled != null)
            {
                event_KMApplicationSettings_SFXEnabled(value);
            }
        }
    }

    public bool showIntro
    {
        get
        {
            return _showIntro;
        }
        set
        {
            _showIntro = value;
            SaveBool(ShowIntroKey, value);
        }
    }

    public bool isInstallPublishedInFB
    {
        get
        {
            return _isInstallPublishedInFB;
        }
        set
        {
            _isInstallPublishedInFB = value;
            SaveBool(InstallPublishedInFBKey, value);
        }
    }

    public void Load()
    {
        // Any stored number other than 1 reads as false. A missing key takes the default: on for
        // music, SFX and intro, off for the install flag.
        _isMusicEnabled = PlayerPrefs.GetInt(MusicEnabledKey, 1) == 1;
        _isSFXEnabled = PlayerPrefs.GetInt(SFXEnabledKey, 1) == 1;
        _showIntro = PlayerPrefs.GetInt(ShowIntroKey, 1) == 1;
        _isInstallPublishedInFB = PlayerPrefs.GetInt(InstallPublishedInFBKey, 0) == 1;
        if (event_KMApplicationSettings_Loaded != null)
        {
            event_KMApplicationSettings_Loaded();
        }
    }

    public void Reset()
    {
        isMusicEnabled = true;
        isSFXEnabled = true;
        showIntro = true;
        isInstallPublishedInFB = false;
    }

    private void SaveBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        // PlayerPrefs.Save writes to disk on every set, so Reset writes four times.
        PlayerPrefs.Save();
    }
}
