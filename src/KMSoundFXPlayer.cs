/*
 * Plays sound effects. Each public method hands one inspector-assigned AudioSource to Play, which
 * reads the SFX setting from KMApplicationSettings at that moment and plays the source only when
 * the setting is enabled. Because every effect has its own source, different effects can overlap,
 * while repeating one effect restarts its clip. The instance is found in the scene on first use;
 * none is created, so the getter gives null when the scene has no player.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sound effects, each from its own source, only while SFX are enabled.
/// </summary>
public class KMSoundFXPlayer : MonoBehaviour
{
    private static KMSoundFXPlayer _instance;

    public AudioSource _buttonClickedSound;
    public AudioSource _spendingSound;
    public AudioSource _toyPickedSound;
    public AudioSource _coinPickedSound;
    public AudioSource _explosionSound;
    public AudioSource _showerSound;
    public AudioSource _magnetSound;
    public AudioSource _hotWaterSound;
    public AudioSource _coldWaterSound;
    public AudioSource _hookSpeedUpSound;
    public AudioSource _hookSpeedDownSound;

    /// <summary>
    /// Searches again whenever the cached reference compares null, which includes a destroyed
    /// component, because no Awake assigns it.
    /// </summary>
    public static KMSoundFXPlayer instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<KMSoundFXPlayer>();
            }
            return _instance;
        }
    }

    public void ButtonClicked()
    {
        Play(_buttonClickedSound);
    }

    public void PlaySpendingSound()
    {
        Play(_spendingSound);
    }

    public void PlayToyPickedSound()
    {
        Play(_toyPickedSound);
    }

    public void PlayCoinPickedSound()
    {
        Play(_coinPickedSound);
    }

    public void PlayExplosionSound()
    {
        Play(_explosionSound);
    }

    public void PlayShowerSound()
    {
        Play(_showerSound);
    }

    public void PlayMagnetSound()
    {
        Play(_magnetSound);
    }

    public void PlayHotWaterSound()
    {
        Play(_hotWaterSound);
    }

    public void PlayColdWaterSound()
    {
        Play(_coldWaterSound);
    }

    public void PlayHookSpeedUp()
    {
        Play(_hookSpeedUpSound);
    }

    public void PlayHookSpeedDown()
    {
        Play(_hookSpeedDownSound);
    }

    private void Play(AudioSource sound)
    {
        // The setting is checked per call, so switching SFX off affects the next sound only; a
        // clip already playing runs on.
        if (KMApplicationSettings.instance.isSFXEnabled)
        {
            sound.Play();
        }
    }
}
