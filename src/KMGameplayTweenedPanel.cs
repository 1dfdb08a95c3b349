/*
 * Drives the gameplay screen. When the idle animations stop, it plays the toss animation, starts
 * gameplay and queues the start hints. Hook, depth and power-up events add more one-time hints to
 * a list, which a half-second poll shows one at a time while play is running. A small state value
 * (Playing, Paused, Hint, Options) decides what Escape or Z does and whether a hint may appear.
 * Pausing and hints freeze time through pauseObjects. Tweener finish callbacks, named by string,
 * complete each transition, so the next state takes effect only after its tween ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class KMGameplayTweenedPanel : KMTweenedPanel
{
    public KMIdleAnimationPlayer _idleAnimationPlayer;
    public KMGameplay _gameplay;
    public UISpriteAnimation _tossingAnimation;
    public UISpriteAnimation _hookupAnimation;
    public UILabel _pointsLabel;
    public Transform _menuCameraTarget;
    public Transform _gameplayCameraTarget;
    public KMGameOverPanel _gameOverPanel;
    public KMMainMenuPanel _mainMenuPanel;
    public UIWidget _blackPage;
    public Collider[] _colliderDisabledByPause;

    public UILabel _hintLabel;
    public UITweener _hintTweener;
    public UIPanel _hintPanel;
    public Collider _hintCollider;
    public UISprite _hintPowerupSprite;

    public GameObject _pausedGO;
    public UITweener _pausedTweener;

    public GameObject _optionsGO;
    public UITweener _optionsTweener;
    public UITweener _optionsBackButtonTweener;

    public GameObject _musicOnButton;
    public GameObject _musicOffButton;
    public GameObject _sfxOnButton;
    public GameObject _sfxOffButton;

    /// <summary>
    /// These ids are stored in KMPlayer.acceptedHints once the player taps a hint away. Every
    /// handler below queues a hint only while its id is absent from that list.
    /// </summary>
    readonly string StartHint = "start";
    readonly string CoinsHint = "coins";
    readonly string ReelHint = "reel";
    readonly string GoUpHint = "go_up";
    readonly string HotWaterHint = "hot_water";
    readonly string ColdWaterHint = "cold_water";
    readonly string MagnetHint = "magnet";

    /// <summary>
    /// Appended to every description written into _hintLabel.
    /// </summary>
    readonly string TapToContinueText = "\n\r\n\r(Tap to continue)";
    /// <summary>
    /// CheckHints always shows element 0 and AcceptHint removes it. The same id can be queued more
    /// than once if its event fires again before the first copy is accepted, for example GoUpHint
    /// on every ascent.
    /// </summary>
    List<Hint> _hints = new List<Hint>();

    /// <summary>
    /// Incremented once per runInTween, so it counts started games since this object was created.
    /// </summary>
    int _playedGamesCount = 0;
    public int playedGamesCount
    {
        get { return _playedGamesCount; }
        set { _playedGamesCount = value; }
    }


    enum GameplayState
    {
        Undefined,
        Playing,
        Paused,
        Hint,
        Options
    }

    /// <summary>
    /// Stays Undefined until runInTween sets Playing. In Undefined and Options, Update ignores the
    /// pause keys and CheckHints shows nothing.
    /// </summary>
    GameplayState _state;


    void Awake()
    {
        // The same five subscriptions are removed in OnDestroy; both methods must keep the list in
        // step.
        KMIdleAnimationPlayer.event_KMIdleAnimationPlayer_StoppedPlaying += handler_KMIdleAnimationPlayer_StoppedPlaying;
        _gameplay.event_KMGameplay_HookReturned += handler_KMGameplay_HookReturned;
        KMImportantObjects.instance.hookController.event_KMHookController_hookReachedDepth += handler_KMHookController_hookReachedDepth;
        KMImportantObjects.instance.hookController.event_KMHookController_hookStartedAscending += handler_KMHookController_hookStartedAscending;
        KMImportantObjects.instance.hook._itemCollector.event_KMHook_PowerupCaught += handler_KMHook_PowerupCaught;

        // Rewinding the hint, pause and options tweeners puts every popup in its hidden start pose
        // before first use.
        _hintTweener.ResetToBeginning();
        _hintPanel.enabled = false;
        _hintCollider.enabled = false;

        _pausedTweener.ResetToBeginning();
        _pausedGO.SetActive(false);
        // Hidden pause buttons keep their colliders off, so they cannot catch taps; PauseGameplay
        // turns them on.
        var _pausedColliders = _pausedGO.GetComponentsInChildren<BoxCollider>();
        foreach (var col in _pausedColliders)
        {
            col.enabled = false;
        }

        _optionsTweener.ResetToBeginning();
        _optionsBackButtonTweener.ResetToBeginning();
        _optionsGO.SetActive(false);
    }

    void handler_KMHook_PowerupCaught(KMFloatingPowerup floatingPowerup)
    {
        // Power-up ids are compared as exact strings; any other id queues no hint.
        if (floatingPowerup.powerupPF._id == "Magnet")
        {
            if (!KMPlayer.instance.acceptedHints.Contains(MagnetHint))
            {
                _hints.Add(new Hint(MagnetHint, "Use the Magnet power-up and let the toys come to you.", "magnet"));
            }
        }
        else if (floatingPowerup.powerupPF._id == "HotWater")
        {
            if (!KMPlayer.instance.acceptedHints.Contains(HotWaterHint))
            {
                _hints.Add(new Hint(HotWaterHint, "Hot Water makes the heavier toys rise.", "hot_water"));
            }
        }
        else if (floatingPowerup.powerupPF._id == "ColdWater")
        {
            if (!KMPlayer.instance.acceptedHints.Contains(ColdWaterHint))
            {
                _hints.Add(new Hint(ColdWaterHint, "Cold Water slows down the movement of toys.", "cold water"));
            }
        }
    }

    void handler_KMIdleAnimationPlayer_StoppedPlaying()
    {
        // Gameplay starts from this event, through PlayAnimation, rather than directly from
        // runInTween.
        StartCoroutine(PlayAnimation());
    }

    void OnDestroy()
    {
        KMIdleAnimationPlayer.event_KMIdleAnimationPlayer_StoppedPlaying -= handler_KMIdleAnimationPlayer_StoppedPlaying;
        _gameplay.event_KMGameplay_HookReturned -= handler_KMGameplay_HookReturned;
        KMImportantObjects.instance.hookController.event_KMHookController_hookReachedDepth -= handler_KMHookController_hookReachedDepth;
        KMImportantObjects.instance.hookController.event_KMHookController_hookStartedAscending -= handler_KMHookController_hookStartedAscending;
        KMImportantObjects.instance.hook._itemCollector.event_KMHook_PowerupCaught -= handler_KMHook_PowerupCaught;
    }

    /// <summary>
    /// The object is activated because coroutines only run on an active GameObject;
    /// InitializeCoroutine hides it again after 0.5 s and reports completion.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        gameObject.SetActive(true);

        StartCoroutine(InitializeCoroutine());
    }

    IEnumerator InitializeCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false);
        NotifyFinishedInitializing();
        yield break;
    }

    void handler_KMHookController_hookStartedAscending()
    {
        // This fires on every ascent, so the hint is queued again each dive until accepted.
        if (!KMPlayer.instance.acceptedHints.Contains(GoUpHint))
        {
            _hints.Add(new Hint(GoUpHint, "On the way up, collect as many toys as you can."));
        }
    }

    void handler_KMHookController_hookReachedDepth()
    {
        // A player already owning the Reel at UPGRADE5 never gets the buy-a-longer-reel hint.
        if (KMPlayer.instance.HasPowerup("Reel") && KMPlayer.instance.PowerupLevel("Reel") == KMPowerup.Level.UPGRADE5)
        {
            return;
        }

        if (!KMPlayer.instance.acceptedHints.Contains(ReelHint))
        {
            _hints.Add(new Hint(ReelHint, "Looks like you ran out of reel. Buy a longer reel in the shop."));
        }
    }




    /// <summary>
    /// This expects at least one queued hint, which holds in the Hint state because CheckHints
    /// entered it with a non-empty list. Reversing the tween with GameplayResumed as its callback
    /// unfreezes time, re-enables input and returns to Playing once the hint has slid out.
    /// </summary>
    public void AcceptHint()
    {
        _hintCollider.enabled = false;
        KMPlayer.instance.acceptedHints.Add(_hints[0]._id);
        _hints.RemoveAt(0);

        _hintTweener.PlayReverse();
        _hintTweener.callWhenFinished = "GameplayResumed";
        _hintTweener.eventReceiver = gameObject;
        // The dimming fades out over the same duration as the hint tween, so both finish together.
        TweenAlpha.Begin(_blackPage.gameObject, _hintTweener.duration, 0);
    }

    /// <summary>
    /// Runs until stopped by StopAllCoroutines in runOutTween. WaitForSeconds uses scaled time, so
    /// while pauseObjects holds Time.timeScale at 0 the loop waits and no second hint can appear.
    /// </summary>
    IEnumerator CheckHints()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            if ((_state == GameplayState.Playing) && (_hints.Count > 0))
            {
                // Input and time are frozen and the screen is dimmed to 0.66 alpha over 1 s, the
                // same dimming as the pause menu.
                KMPanelController.instance.disableInput();
                pauseObjects(true);
                _blackPage.gameObject.SetActive(true);
                TweenAlpha.Begin(_blackPage.gameObject, 1f, 0.66f);

                _hintCollider.enabled = true;
                _hintPanel.enabled = true;
                // A GameplayResumed callback left by an earlier AcceptHint is cleared here, so it
                // does not fire when this forward tween ends.
                _hintTweener.callWhenFinished = null;
                _hintTweener.eventReceiver = null;
                _hintTweener.PlayForward();
                _state = GameplayState.Hint;



                _hintLabel.text = _hints[0]._description + TapToContinueText;
                // Hints made with the two-argument constructor carry string.Empty, so their
                // power-up sprite is hidden.
                _hintPowerupSprite.enabled = _hints[0]._spriteName.Length > 0;
                _hintPowerupSprite.spriteName = _hints[0]._spriteName;
            }
        }
    }



    /// <summary>
    /// base.runInTween is not called here; PlayAnimation calls it after the toss animation ends.
    /// </summary>
    public override void runInTween()
    {
        _pointsLabel.text = 0.ToString();
        TweenAlpha.Begin(_blackPage.gameObject, 1, 0.0f);

        KMStage.instance.DropSomeToys();
        KMStage.instance.RestartStage();
        KMPlayer.instance.gameSession.ResetSession();

        _state = GameplayState.Playing;
        gameObject.SetActive(true);

        _idleAnimationPlayer.StopIdleAnimations();

        _playedGamesCount++;
    }

    IEnumerator PlayAnimation()
    {
        // Waiting one frame lets the caller finish before the animation sprites are swapped.
        yield return new WaitForEndOfFrame();

        _tossingAnimation.Reset();
        _tossingAnimation.GetComponent<UISprite>().enabled = true;
        _hookupAnimation.GetComponent<UISprite>().enabled = false;

        _idleAnimationPlayer.HideIdleAnimations();

        // This polls each frame until the non-looping toss animation ends, then switches to the
        // looping hookup animation.
        while (_tossingAnimation.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }

        _hookupAnimation.loop = true;
        _hookupAnimation.Reset();

        _hookupAnimation.GetComponent<UISprite>().enabled = true;
        _tossingAnimation.GetComponent<UISprite>().enabled = false;

        _gameplay.StartGameplay();

        base.runInTween();

        NGUITools.SetActive(KMButtonsPanel.instance.gameObject, true);
        KMButtonsPanel.instance.ShowWidget(KMButtonsPanel.Widget.COINS, this._mainPanel.depth);

        // The start and coins hints are queued only now, after gameplay has begun. They appear
        // once CheckHints, started in OnFullyVisible, next polls.
        if (!KMPlayer.instance.acceptedHints.Contains(StartHint))
        {
            _hints.Add(new Hint(StartHint, "Tilt to avoid toys and try to get as deep as possible."));
        }
        if (!KMPlayer.instance.acceptedHints.Contains(CoinsHint))
        {
            _hints.Add(new Hint(CoinsHint, "Collect coins to buy upgrades!"));
        }

        yield return null;
    }

    public override void runOutTween(KMTweenedPanel nextPanel)
    {
        base.runOutTween(nextPanel);

        foreach (UITweener tween in _tweens)
        {
            tween.PlayReverse();
        }
        // This stops CheckHints and any PlayAnimation still waiting, so no hint or gameplay start
        // fires after leaving.
        StopAllCoroutines();

        KMTransformFollower transformFollower = Camera.main.GetComponent<KMTransformFollower>();
        transformFollower._target = _menuCameraTarget;
        
        KMButtonsPanel.instance.HideWidget(KMButtonsPanel.Widget.COINS);
    }

    protected override void OnFullyVisible()
    {
        base.OnFullyVisible();

        // Started by name only once the panel is fully shown, so no hint interrupts the slide-in.
        StartCoroutine("CheckHints");
    }

    protected override void OnFullyHidden()
    {
        base.OnFullyHidden();

        NGUITools.SetActive(KMButtonsPanel.instance.gameObject, false);
    }

    void handler_KMGameplay_HookReturned(bool gameFinishedNormally)
    {
        // Ending the loop lets the hookup animation stop at its last frame.
        _hookupAnimation.loop = false;
        if (gameFinishedNormally)
        {
            KMTransformFollower transformFollower = Camera.main.GetComponent<KMTransformFollower>();
            transformFollower._target = _menuCameraTarget;

            // Invoke counts scaled time, so a pause during these 2 s delays the game-over panel.
            Invoke("ShowGameOverPanel", 2.0f);
        }
    }

    void ShowGameOverPanel()
    {
        _gameOverPanel.ShowPanel();
    }




    

    /// <summary>
    /// Reached from the pause menu. The pause popup slides out first, and its finish callback opens
    /// the options.
    /// </summary>
    public void StartShowingOptionsPopup()
    {
        KMPanelController.instance.disableInput();
        _pausedTweener.PlayReverse();
        _pausedTweener.eventReceiver = gameObject;
        _pausedTweener.callWhenFinished = "ShowOptionsPopup";
    }
    public void ShowOptionsPopup()
    {
        // Each on/off button pair shows the current setting: exactly one of the two is active.
        _optionsGO.SetActive(true);
        _optionsBackButtonTweener.PlayForward();
        _optionsTweener.PlayForward();
        _optionsTweener.callWhenFinished = "HandleShowingOptionsPopup";
        _optionsTweener.eventReceiver = gameObject;

        _musicOnButton.SetActive(KMApplicationSettings.instance.isMusicEnabled);
        _musicOffButton.SetActive(!KMApplicationSettings.instance.isMusicEnabled);
        _sfxOnButton.SetActive(KMApplicationSettings.instance.isSFXEnabled);
        _sfxOffButton.SetActive(!KMApplicationSettings.instance.isSFXEnabled);
    }
    void HandleShowingOptionsPopup()
    {
        // The state switches to Options only when the slide-in ends, so Update ignores the pause
        // keys meanwhile.
        _state = GameplayState.Options;
    }

    public void StartHidingOptionsPopup()
    {
        KMPanelController.instance.disableInput();
        // The popup is kept active so its reverse tween is visible until HideOptionsPopup
        // deactivates it.
        _optionsGO.SetActive(true);
        _optionsBackButtonTweener.PlayReverse();
        _optionsTweener.PlayReverse();
        _optionsTweener.callWhenFinished = "HideOptionsPopup";
        _optionsTweener.eventReceiver = gameObject;
    }
    void HideOptionsPopup()
    {
        _optionsGO.SetActive(false);
        // Closing the options returns to the pause menu, not to play.
        PauseGameplay();
    }

    

    public void PauseGameplay()
    {
        // Both tweener callbacks are cleared so a callback left by an earlier reverse, such as
        // ShowOptionsPopup, does not fire when this forward tween ends.
        KMPanelController.instance.disableInput();
        _pausedGO.SetActive(true);
        _pausedTweener.PlayForward();
        _pausedTweener.eventReceiver = null;
        _pausedTweener.callWhenFinished = null;
        var _pausedColliders = _pausedGO.GetComponentsInChildren<BoxCollider>();
        foreach (var col in _pausedColliders)
        {
            col.enabled = true;
        }

        pauseObjects(true);
        _blackPage.gameObject.SetActive(true);
        TweenAlpha.Begin(_blackPage.gameObject, 1f, 0.66f);
        _state = GameplayState.Paused;

        KMUpsightManager.instance.PauseMenuPlaceholder();
    }
    /// <summary>
    /// Unpausing waits for the reverse tween. Only its GameplayResumed callback unfreezes time and
    /// re-enables input, so play does not restart mid-animation.
    /// </summary>
    public void ResumeGameplay()
    {
        _pausedTweener.PlayReverse();
        _pausedTweener.eventReceiver = gameObject;
        _pausedTweener.callWhenFinished = "GameplayResumed";
        TweenAlpha.Begin(_blackPage.gameObject, 1f, 0.0f);
    }
    /// <summary>
    /// Shared end step of ResumeGameplay and AcceptHint.
    /// </summary>
    void GameplayResumed()
    {
        pauseObjects(false);
        _pausedGO.SetActive(false);
        var _pausedColliders = _pausedGO.GetComponentsInChildren<BoxCollider>();
        foreach (var col in _pausedColliders)
        {
            col.enabled = false;
        }
        KMPanelController.instance.enableInput();
        _state = GameplayState.Playing;
    }
    public void QuitGameplay()
    {
        KMPanelController.instance.disableInput();
        _pausedTweener.PlayReverse();
        _pausedTweener.eventReceiver = gameObject;
        _pausedTweener.callWhenFinished = "GameplayQuited";
    }
    /// <summary>
    /// Time is unfrozen before QuitGameplay runs, then the screen is faded fully black over 0.1 s
    /// while the main menu is shown.
    /// </summary>
    void GameplayQuited()
    {
        _pausedGO.SetActive(false);
        var _pausedColliders = _pausedGO.GetComponentsInChildren<BoxCollider>();
        foreach (var col in _pausedColliders)
        {
            col.enabled = false;
        }
        pauseObjects(false);
        KMPanelController.instance.enableInput();
        _gameplay.QuitGameplay();
        TweenAlpha.Begin(_blackPage.gameObject, 0.1f, 1.0f);
        _mainMenuPanel.ShowPanel();
    }

    

 



    public void DisableAnimations()
    {
        _hookupAnimation.GetComponent<UISprite>().enabled = false;
        _tossingAnimation.GetComponent<UISprite>().enabled = false;
    }

    /// <summary>
    /// Both the game's own KMTime scale and Unity's Time.timeScale are set. Resuming always sets 1,
    /// so any other scale in use before pausing is not restored.
    /// </summary>
    void pauseObjects(bool paused)
    {
        if (paused)
        {
            KMTime.instance._scale = 0;
            Time.timeScale = 0;
        }
        else
        {
            KMTime.instance._scale = 1;
            Time.timeScale = 1;
        }

        foreach (var col in _colliderDisabledByPause)
        {
            col.enabled = !paused;
        }

        // Every stage toy's component and its 2D collider are switched off while paused and on
        // again when resumed.
        foreach (var toy in KMStage.instance.toys)
        {
            toy.enabled = !paused;
            toy.collider2D.enabled = !paused;
        }
    }


    public void DisableMusic()
    {
        // The buttons are set from the value read back, so they show whatever the settings object
        // ends up holding.
        KMApplicationSettings.instance.isMusicEnabled = false;
        _musicOnButton.SetActive(KMApplicationSettings.instance.isMusicEnabled);
        _musicOffButton.SetActive(!KMApplicationSettings.instance.isMusicEnabled);
    }

    public void EnableMusic()
    {
        KMApplicationSettings.instance.isMusicEnabled = true;
        _musicOnButton.SetActive(KMApplicationSettings.instance.isMusicEnabled);
        _musicOffButton.SetActive(!KMApplicationSettings.instance.isMusicEnabled);
    }

    public void DisableSFX()
    {
        KMApplicationSettings.instance.isSFXEnabled = false;
        _sfxOnButton.SetActive(KMApplicationSettings.instance.isSFXEnabled);
        _sfxOffButton.SetActive(!KMApplicationSettings.instance.isSFXEnabled);
    }

    public void EnableSFX()
    {
        KMApplicationSettings.instance.isSFXEnabled = true;
        _sfxOnButton.SetActive(KMApplicationSettings.instance.isSFXEnabled);
        _sfxOffButton.SetActive(!KMApplicationSettings.instance.isSFXEnabled);
    }




    /// <summary>
    /// GetKeyDown is true only on the frame the key goes down, so a held key pauses or resumes
    /// once.
    /// </summary>
    void Update()
    {
        // Keys count only while input is enabled and this is the current panel, so nothing happens
        // during locked transitions or on other screens.
        if (KMPanelController.instance.isInputEnabled() && (KMPanelController.instance.actualPanel == this))
        {
            if ((Input.GetKeyDown(KeyCode.Escape)) || (Input.GetKeyDown(KeyCode.Z)))
            {
                if (_state == GameplayState.Playing)
                {
                    PauseGameplay();
                }
                else if (_state == GameplayState.Paused)
                {
                    ResumeGameplay();
                }
                else if (_state == GameplayState.Hint)
                {
                    AcceptHint();
                }
            }
        }
    }

    /// <summary>
    /// A value type: the list holds copies, and each field is fixed at construction.
    /// </summary>
    struct Hint
    {
        public string _id;
        public string _description;
        public string _spriteName;

        public Hint(string id, string description, string spriteName)
        {
            _id = id;
            _description = description;
            _spriteName = spriteName;
        }

        /// <summary>
        /// The empty sprite name makes CheckHints hide the power-up sprite for this hint.
        /// </summary>
        public Hint(string id, string description)
        {
            _id = id;
            _description = description;
            _spriteName = string.Empty;
        }
    }
}
