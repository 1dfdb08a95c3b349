/*
 * Drives menu music and underwater ambience from hook movement and audio settings. Settings events
 * mute or unmute the sources, and the loaded-settings event also starts the main menu music and
 * the ambient loop. Hook direction changes switch between the main, descending and ascending
 * tracks. A coroutine started in Awake rescales the ambient volume with the hook's depth every 0.2
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class KMMusicPlayer : MonoBehaviour {

    public AudioSource _mainMenuMusic;
    public AudioSource _downMenuMusic;
    public AudioSource _upMenuMusic;
    public AudioSource _underwaterAmbient;

    void Awake () {
        KMImportantObjects.instance.hook.event_KMHook_MoveDirectionChanged          += handler_KMHook_MoveDirectionChanged;

        KMApplicationSettings.instance.event_KMApplicationSettings_Loaded           += handler_KMApplicationSettings_Loaded;
        KMApplicationSettings.instance.event_KMApplicationSettings_MusicEnabled     += handler_KMApplicationSettings_MusicChanged;
        KMApplicationSettings.instance.event_KMApplicationSettings_SFXEnabled       += handler_KMApplicationSettings_SFXChanged;

        StartCoroutine(coroutine_UpdateAmbient());
    }

    void OnDestroy() {
        if (KMImportantObjects.existingInstance != null) {
            KMImportantObjects.existingInstance.hook.event_KMHook_MoveDirectionChanged -= handler_KMHook_MoveDirectionChanged;
        }
        if (KMApplicationSettings.existingInstance != null) {
            KMApplicationSettings.existingInstance.event_KMApplicationSettings_Loaded       -= handler_KMApplicationSettings_Loaded;
            KMApplicationSettings.existingInstance.event_KMApplicationSettings_MusicEnabled -= handler_KMApplicationSettings_MusicChanged;
            KMApplicationSettings.existingInstance.event_KMApplicationSettings_SFXEnabled   -= handler_KMApplicationSettings_SFXChanged;
        }
    }

    /// <summary>
    /// Muting rather than stopping leaves the sources playing, so later setting changes only flip
    /// mute. The music flag governs the three music sources and the SFX flag governs the ambient
    /// source.
    /// </summary>
    void handler_KMApplicationSettings_Loaded () {
        _mainMenuMusic.mute         = ! KMApplicationSettings.instance.isMusicEnabled;
        _downMenuMusic.mute         = ! KMApplicationSettings.instance.isMusicEnabled;
        _upMenuMusic.mute           = ! KMApplicationSettings.instance.isMusicEnabled;
        _underwaterAmbient.mute     = ! KMApplicationSettings.instance.isSFXEnabled;

        _mainMenuMusic.Play();
        _underwaterAmbient.Play();
    }

    void handler_KMApplicationSettings_MusicChanged (bool enableMusic) {
        _mainMenuMusic.mute = ! enableMusic;
        _downMenuMusic.mute = ! enableMusic;
        _upMenuMusic.mute   = ! enableMusic;
    }

    void handler_KMApplicationSettings_SFXChanged (bool enableSFX) {
        _underwaterAmbient.mute     = ! enableSFX;
    }

    /// <summary>
    /// Ascend stops only the down track; None stops both moving tracks before resuming the main
    /// menu music.
    /// </summary>
    void handler_KMHook_MoveDirectionChanged (KMHook.MoveDirection newMoveDirection) {
        switch (newMoveDirection) {
            case KMHook.MoveDirection.None : {
                _upMenuMusic.Stop();
                _downMenuMusic.Stop();
                _mainMenuMusic.Play();
            } break;
            case KMHook.MoveDirection.Descend : {
                _mainMenuMusic.Stop();
                _downMenuMusic.Play();
            } break;
            case KMHook.MoveDirection.Ascend : {
                _downMenuMusic.Stop();
                _upMenuMusic.Play();
            } break;
        }
    }

    IEnumerator coroutine_UpdateAmbient () {
        while (true) {
            //-- check how far we are from the water
            float volume = (KMWater.instance.WaterSurface() - KMImportantObjects.instance.hook.transform.position.y) / Balancing.stage.totalHeightOfWater();
            _underwaterAmbient.volume = volume;
            yield return new WaitForSeconds(0.2f);
        }
    }
}
