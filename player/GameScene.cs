// The start: the game's scene, built in code as a saved scene would hold it, with the plainest
// data that lets every job run. No art: sprites and atlases are names.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GameScene
{
    /// <summary>
    /// Creates a named GameObject, optionally under a parent, and sets its active state last; every
    /// builder in this class goes through here, so a null parent leaves the object at the scene's
    /// top level, which is where prefabs, atlases and managers end up.
    /// </summary>
    static GameObject Node(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // Assigning transform.parent attaches the child to the parent's transform, so the
            // hierarchy built below follows the nesting of the builder calls.
            go.transform.parent = parent.transform;
        }
        // Activity is set after parenting; objects built inactive here (popups, tweened panels,
        // the hook, hooked points, the product prototype) stay hidden until game code activates
        // them.
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// A fresh node holding one component of type T; the component, not the GameObject, is returned
    /// so callers can fill its fields in place.
    /// </summary>
    static T Add<T>(string name, GameObject parent, bool active = true) where T : Component
    {
        return Node(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// Text defaults to the empty string, so labels whose text is set at run time, such as scores,
    /// names and counters, start blank rather than null.
    /// </summary>
    static UILabel Label(GameObject parent, string name, string text = "")
    {
        UILabel label = Add<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    static UISprite Sprite(GameObject parent, string name, string spriteName = null, UIAtlas atlas = null)
    {
        UISprite sprite = Add<UISprite>(name, parent);
        // With no sprite name given, the object's own name is used: Sprite(world, "SinkHole") asks
        // for a sprite called "SinkHole". The atlas stays null unless one is passed.
        sprite.spriteName = spriteName ?? name;
        sprite.atlas = atlas;
        return sprite;
    }

    /// <summary>A button wired as the game's buttons are: a collider and a message to a target.</summary>
    static GameObject Button(GameObject parent, string name, Component target, string method)
    {
        GameObject go = Node(name, parent);
        go.AddComponent<BoxCollider>();
        Wire(go, target, method);
        return go;
    }

    static void Wire(GameObject go, Component target, string method, UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick)
    {
        // Each call adds a new UIButtonMessage, so calling Wire twice on one object sends two
        // messages for the same event, as the logout-yes button and the gameplay touch area do.
        UIButtonMessage message = go.AddComponent<UIButtonMessage>();
        message.target = target.gameObject;
        // The method is named only by a string, so it must match a method on a component of the
        // target's GameObject; renaming such a method needs the string here changed too.
        message.functionName = method;
        message.trigger = trigger;
    }

    /// <summary>
    /// Adds a tweener of type T with the given duration and leaves it disabled, so nothing animates
    /// at build time; the bubble tween in BuildPowerups is the one place that switches it back on.
    /// </summary>
    static T Tween<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.AddComponent<T>();
        tween.duration = duration;
        tween.enabled = false;
        // Only alpha tweens get a range here, 0 to 1, a fade-in; position and scale tweens get
        // their targets from the caller, as the bubble, power-up button and game-over tweens do.
        TweenAlpha alpha = tween as TweenAlpha;
        if (alpha != null)
        {
            alpha.from = 0;
            alpha.to = 1;
        }
        return tween;
    }

    static AudioSource Sound(GameObject parent, string name, float length = 1)
    {
        // Each source gets a new clip of the given length, 1 second unless the caller passes
        // another, such as 1.5 for the two ascend sounds on the game-over panel.
        AudioSource source = Add<AudioSource>(name, parent);
        source.clip = new AudioClip();
        source.clip.length = length;
        return source;
    }

    static UIAtlas Atlas(string name, params string[] sprites)
    {
        // Atlases sit at the scene's top level and hold only a list of sprite names; Powerup,
        // SpecialToy and the toy-chest loop read that list.
        UIAtlas atlas = Add<UIAtlas>(name, null);
        atlas.spriteNames = new List<string>(sprites);
        return atlas;
    }

    static UISpriteAnimation Animation(GameObject parent, string name, int frames, int framesPerSecond, bool loop = false)
    {
        // The sprite is named after the animation and, through Sprite's default, also uses that
        // name as its sprite name; for example MagnetAnimation gets 8 frames at 16 per second, so
        // one loop takes half a second.
        UISprite sprite = Sprite(parent, name);
        UISpriteAnimation animation = sprite.gameObject.AddComponent<UISpriteAnimation>();
        animation.frames = frames;
        animation.framesPerSecond = framesPerSecond;
        animation.loop = loop;
        return animation;
    }

    /// <summary>A popup window: a panel whose tweener plays it in and out.</summary>
    static UITweener Popup(GameObject parent, string name, out UIPanel panel)
    {
        // The popup panel is built inactive, and the alpha tween on the same object fades it from
        // 0 to 1 over 0.3 seconds; the panel comes back through the out parameter because callers
        // keep both it and the tweener.
        panel = Add<UIPanel>(name, parent, false);
        return Tween<TweenAlpha>(panel.gameObject, 0.3f);
    }

    static T Panel<T>(GameObject root, string name, KMTweenedPanel parentPanel) where T : KMTweenedPanel
    {
        // Tweened panels start inactive too; KMPanelController is told separately, in BuildUI,
        // which panel is shown first.
        GameObject go = Node(name, root, false);
        UIPanel uiPanel = go.AddComponent<UIPanel>();
        T panel = go.AddComponent<T>();
        // Every panel gets the same wiring: its own UIPanel as main panel, one 0.3 s alpha tween,
        // empty collider and popup-panel arrays rather than null, and the parent panel passed in,
        // which is null only for the main menu.
        panel._mainPanel = uiPanel;
        panel._tweens = new UITweener[] { Tween<TweenAlpha>(go, 0.3f) };
        panel._externalColliders = new Collider[0];
        panel._panelsOnPopup = new UIPanel[0];
        panel._parentPanel = parentPanel;
        return panel;
    }

    static UIWidget BlackPage(GameObject parent)
    {
        // The black page is a sprite named "BlackPage" with alpha 0, so it starts fully
        // transparent on each of the seven panels that hold one.
        UIWidget page = Sprite(parent, "BlackPage");
        page.alpha = 0;
        return page;
    }

    static T Prefab<T>(T component) where T : Component
    {
        // Marks the component's GameObject through Engine and returns the same component, so the
        // call can wrap a builder expression, as in Prefab(Atlas(...)) or the return of Toy and
        // Coin.
        Engine.MarkPrefab(component.gameObject);
        return component;
    }

    /// <summary>Builds the whole scene, then lets it wake as a loaded scene does.</summary>
    public static void Build()
    {
        // BuildScene runs between BeginScene and EndScene, so every object it creates is made
        // inside that bracket, before the scene is let to wake.
        Engine.BeginScene();
        BuildScene();
        Engine.EndScene();
    }

    /// <summary>
    /// The two atlases are kept statically because the power-up, special-toy, shop, game-over and
    /// toy-chest builders read them; BuildScene creates them before BuildWorld for that reason.
    /// </summary>
    static UIAtlas _powerupsAtlas;
    static UIAtlas _pictureAtlas;

    static void BuildScene()
    {
        // Balancing gets a fresh instance of each balancing data object; only the stage numbers
        // below carry values set in this method.
        Balancing balancing = Add<Balancing>("Balancing", null);
        balancing.toyBalancing = new ToyBalancing();
        balancing.coinBalancing = new CoinBalancing();
        balancing.powerUpBalancing = new PowerUpBalancing();
        balancing.upgradesBalancing = new UpgradesBalancing();
        // Toys swim in three zones of 10 below 5 free units; the basic reel reaches 15 deep and
        // the water drains in 40 s, so a round lasts about a minute.
        balancing._stageBalancing = new KMStageBalancing { _heightOfSingleZone = 10, _widthOfStage = 8, _stageDuration = 40,
            _toysInAKind = 4, _toysThrownDown = 3, _toyFreeHeight = 5, _bathtubBottomHeight = 5 };
        // Application data holds fixed identifier strings for the build, its leaderboard and a
        // store key.
        KMApplicationVersion version = Add<KMApplicationVersion>("ApplicationVersion", null);
        version._bundleIdentifier = "com.example.kmbathtub";
        version._leaderboardID = "high_scores";
        version._androidIAPHash = "store-public-key";
        Add<KMTime>("Time", null);
        // The power-ups atlas lists the same eight sprite names that BuildPowerups passes to
        // Powerup, in the same order, and the picture atlas lists the three picture pieces used by
        // the special toy and the toy chest.
        _powerupsAtlas = Prefab(Atlas("PowerupsAtlas", "hook", "reel", "magnet", "hot_water", "cold_water", "shower", "multiplier", "double_or_nothing"));
        _pictureAtlas = Prefab(Atlas("PictureAtlas", "piece_sun", "piece_boat", "piece_fish"));

        // Order matters: BuildWorld fills the static fields (hook, toys, coins, power-ups,
        // cameras, idle animations) that BuildManagers and BuildUI read, and BuildManagers creates
        // the achievement manager and social manager that BuildUI uses.
        BuildWorld();
        BuildManagers();
        BuildUI();
    }

    /// <summary>
    /// Layer 9 is given to the popup camera and, through SetLayer, to the gameplay hint, pause and
    /// options popups, so the camera and the popups must use the same number.
    /// </summary>
    const int PopupLayer = 9;
    /// <summary>
    /// These static fields carry objects from BuildWorld to the later builders; each Build call
    /// overwrites them.
    /// </summary>
    static UICamera _uiCamera;
    static KMHook _hook;
    static KMHookController _hookController;
    static KMGameplay _gameplay;
    static KMSpeedMultiplierController _speedController;
    static KMIdleAnimationPlayer _idleAnimationPlayer;
    static Transform _menuCameraTarget;
    static KMToy[] _toyPFs;
    static KMCoin[] _coinPFs;
    static KMPowerup[] _powerupPFs;

    static void BuildWorld()
    {
        GameObject world = Node("Bathtub");
        KMWater water = Add<KMWater>("Water", world);
        water._waterSplashPF = Prefab(Sprite(null, "WaterSplash")).gameObject;
        water._splashParent = world;
        water._surfaceTransform = Sprite(world, "WaterSurface").transform;

        _menuCameraTarget = Node("MenuCameraTarget", world).transform;
        // The menu camera target rests at height 6; the rope starts at 4 and the hot-water points
        // sit at -35, so the tub extends downward along negative y.
        _menuCameraTarget.position = new Vector3(0, 6);
        GameObject cameraGO = Node("Main Camera");
        cameraGO.AddComponent<Camera>();
        _uiCamera = cameraGO.AddComponent<UICamera>();
        // The popups that take taps while the panels' input is off (hint, pause menu, its options)
        // are on their own layer, handled by their own UI camera.
        GameObject popupCamera = Node("PopupCamera");
        popupCamera.layer = PopupLayer;
        popupCamera.AddComponent<UICamera>();
        // The follower starts aimed at the menu target for both its target and its top target; the
        // gameplay panel later gets this same menu target and the hook's gameplay target.
        KMTransformFollower follower = cameraGO.AddComponent<KMTransformFollower>();
        follower._target = _menuCameraTarget;
        follower._cameraTopTarget = _menuCameraTarget;
        follower._sinkHoleSprite = Sprite(world, "SinkHole");

        GameObject hookGO = Node("Hook", world, false);
        // The hook body is kinematic with a gravity scale of 0, so neither forces nor gravity move
        // it.
        Rigidbody2D hookBody = hookGO.AddComponent<Rigidbody2D>();
        hookBody.gravityScale = 0;
        hookBody.isKinematic = true;
        _hook = hookGO.AddComponent<KMHook>();
        // Six hook sprites, HookLevel0 to HookLevel5, are built in index order; the hook
        // controller is handed index 0.
        _hook._hookSprites = Enumerable.Range(0, 6).Select(i => Sprite(hookGO, "HookLevel" + i)).ToArray();
        _hook._toysPosition = Sprite(hookGO, "ToysPosition").transform;
        _hook._gameplayCameraTarget = Node("GameplayCameraTarget", hookGO).transform;
        _hook._magnetAnimation = Animation(hookGO, "MagnetAnimation", 8, 16, true);
        // The magnet animation loops, but its sprite is fully transparent, so nothing shows until
        // its alpha is raised.
        _hook._magnetAnimation.GetComponent<UISprite>().alpha = 0;
        _hook._trailRenderer = Add<TrailRenderer>("Trail", hookGO);
        Add<LineRenderer>("LowerRope", hookGO).gameObject.AddComponent<KMLowerRope>();
        KMItemCollector collector = Add<KMItemCollector>("ItemCollector", hookGO);
        // The collector's 2 by 2 trigger box reports overlaps without physical contact, and the
        // collector shares the hook's ToysPosition transform.
        BoxCollider2D catchArea = collector.gameObject.AddComponent<BoxCollider2D>();
        catchArea.isTrigger = true;
        catchArea.size = new Vector2(2, 2);
        collector._toysPosition = _hook._toysPosition;
        // One points indicator prefab is built at the top level and shared by both the collector
        // and the hook.
        KMPointsIndicator pointsIndicator = Prefab(Add<UILabel>("PointsIndicator", null).gameObject.AddComponent<KMPointsIndicator>());
        collector._pointsIndicator = pointsIndicator;
        _hook._pointsIndicator = pointsIndicator;
        _hook._itemCollector = collector;
        // The rope's line is given RopeStart at (0, 4) as its start and the hook's transform as
        // its mount.
        KMRope rope = Add<LineRenderer>("Rope", world).gameObject.AddComponent<KMRope>();
        rope._startPositionTransform = Node("RopeStart", world).transform;
        rope._startPositionTransform.position = new Vector3(0, 4);
        rope._lineMount = hookGO.transform;

        // Side movement, speed multiplier and hook controller share one object; the speed
        // controller is kept statically because the gameplay touch area sends its press and
        // release messages to it.
        GameObject controllerGO = Node("HookController", world);
        controllerGO.AddComponent<KMSideMovementController>();
        _speedController = controllerGO.AddComponent<KMSpeedMultiplierController>();
        _hookController = controllerGO.AddComponent<KMHookController>();
        _hookController._hook = _hook;
        _hookController._hookSprite = _hook._hookSprites[0];
        _gameplay = Add<KMGameplay>("Gameplay", world);
        _gameplay._water = water;
        _gameplay._hookController = _hookController;
        // ImportantObjects holds a second set of references to the hook, its controller and
        // gameplay, on its own top-level object.
        KMImportantObjects importantObjects = Add<KMImportantObjects>("ImportantObjects", null);
        importantObjects._hook = _hook;
        importantObjects._hookController = _hookController;
        importantObjects._gameplay = _gameplay;

        _idleAnimationPlayer = Add<KMIdleAnimationPlayer>("Character", world);
        // Each animation list has two variants, all at 10 frames per second: idle ones run 1 or
        // 1.5 seconds (10 or 15 frames), action ones 2 seconds (20 frames), and none loop.
        _idleAnimationPlayer._idleHeadAnimations = new[] { Animation(world, "IdleHead1", 10, 10), Animation(world, "IdleHead2", 15, 10) };
        _idleAnimationPlayer._idleBodyAnimations = new[] { Animation(world, "IdleBody1", 10, 10), Animation(world, "IdleBody2", 15, 10) };
        _idleAnimationPlayer._actionHeadAnimations = new[] { Animation(world, "ActionHead1", 20, 10), Animation(world, "ActionHead2", 20, 10) };
        _idleAnimationPlayer._actionBodyAnimations = new[] { Animation(world, "ActionBody1", 20, 10), Animation(world, "ActionBody2", 20, 10) };

        // Toy order matters: index 0, the duck, is the toy of the "Catch 2 ducks" mission; heavier
        // types are worth more points, 10, 20 and 40.
        _toyPFs = new[] { Toy("duck", KMToy.Type.LIGHT, 10), Toy("boat", KMToy.Type.MEDIUM, 20), Toy("whale", KMToy.Type.HEAVY, 40) };
        // Coin arguments are type, value, minimal and maximal depth, and probability: the gold
        // coin is worth 1 between depths 2 and 15 with probability 1, the red one 5 between 8 and
        // 25 with 0.6. Index 0, the gold coin, is the coin of the gold mission.
        _coinPFs = new[] { Coin("GoldCoin", KMCoin.Type.GOLD, 1, 2, 15, 1), Coin("RedCoin", KMCoin.Type.RED, 5, 8, 25, 0.6f),
            Coin("BlueCoin", KMCoin.Type.BLUE, 10, 15, 30, 0.4f), Coin("ZallevikCoin", KMCoin.Type.ZALLEVIK, 25, 20, 35, 0.25f) };

        KMStage stage = Add<KMStage>("Stage", world);
        stage._coinsParentGO = Node("Spawned", world);
        stage._toyPFs = _toyPFs;
        stage._coinPFs = _coinPFs;
        stage._coinsInAKind = 8;
        // Mines use the same collectible builder as coins, radius 0.4, with a depth range of 8 to
        // 30; the stage is told to place three.
        KMMine mine = Prefab(Collectible<KMMine>("Mine", 0.4f));
        mine._minimalDepth = 8;
        mine._maximalDepth = 30;
        stage._minePF = mine;
        stage._minesCount = 3;
        // The explosion prefab is a parent node holding an 8-frame, 16 fps animation that does not
        // loop, so it plays for half a second.
        GameObject explosion = Node("MineExplosion");
        Animation(explosion, "Explosion", 8, 16);
        stage._mineExplosionPF = Prefab(explosion.transform).gameObject;
        stage._toyParticleSystem = Prefab(Add<ParticleSystem>("ToyParticles", null));
        GameObject hotWater = Node("HotWater", world);
        // The two hot-water points sit 4 units left and right of a parent at (0, -35), so in world
        // space they are at (-4, -35) and (4, -35).
        hotWater.transform.position = new Vector3(0, -35);
        stage._leftHotWaterTransform = Node("HotWaterLeft", hotWater).transform;
        stage._leftHotWaterTransform.localPosition = new Vector3(-4, 0);
        stage._rightHotWaterTransform = Node("HotWaterRight", hotWater).transform;
        stage._rightHotWaterTransform.localPosition = new Vector3(4, 0);
        // Left and right freeze sprites are built with alpha 0, so they start invisible.
        stage._freezeSprites = new UIWidget[] { Sprite(world, "FreezeLeft"), Sprite(world, "FreezeRight") };
        foreach (UIWidget freeze in stage._freezeSprites)
        {
            freeze.alpha = 0;
        }
        // SpecialToy reads _pictureAtlas, which BuildScene sets before calling BuildWorld.
        stage._specialToyPF = SpecialToy();
        stage._specialToyCounter = Add<KMSpecialToyCounter>("SpecialToyCounter", world);
        stage._specialToyCounter._hookController = _hookController;
        stage._borderLine = Sprite(world, "BorderLine").transform;
        stage._bottomTransform = Sprite(world, "Bottom").transform;

        KMPowerupManager powerupManager = Add<KMPowerupManager>("PowerupManager", null);
        // The floating power-up uses the power-ups atlas and a larger collider radius, 0.6, than
        // coins and mines at 0.4.
        KMFloatingPowerup floating = Prefab(Collectible<KMFloatingPowerup>("FloatingPowerup", 0.6f));
        floating.GetComponent<UISprite>().atlas = _powerupsAtlas;
        powerupManager._floatingPowerupPF = floating;
        // The chained assignment stores the power-up prefabs both on the manager and in
        // _powerupPFs, which the gameplay panel and the magnet mission read later.
        powerupManager._powerupPFs = _powerupPFs = BuildPowerups();
    }

    static KMToy Toy(string id, KMToy.Type type, int points)
    {
        // Each toy is its own top-level prefab: a gravity-free body with drag 1, a 0.5 circle
        // collider, and a visual sprite whose sprite name is the toy id.
        GameObject go = Node(id);
        Rigidbody2D body = go.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        body.drag = 1;
        go.AddComponent<CircleCollider2D>().radius = 0.5f;
        KMToy toy = go.AddComponent<KMToy>();
        toy.toyID = id;
        toy._type = type;
        toy._points = points;
        toy._minimumSpeedMultiplier = 0.5f;
        toy._visualTransform = Sprite(go, "Visual", id).transform;
        // The inactive HookedPoint node holds a second sprite with the same sprite name, and its
        // transform is what the toy keeps as its hooked point.
        GameObject hookedPoint = Node("HookedPoint", go, false);
        Sprite(hookedPoint, "HookedSprite", id);
        toy._hookedPoint = hookedPoint.transform;
        return Prefab(toy);
    }

    static KMSpecialToy SpecialToy()
    {
        // The special toy copies the toy body settings but draws from the picture atlas, and one
        // sprite serves as its sprite, hooked sprite and visual transform at once.
        GameObject go = Node("SpecialToy");
        Rigidbody2D body = go.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        body.drag = 1;
        go.AddComponent<CircleCollider2D>().radius = 0.5f;
        KMSpecialToy toy = go.AddComponent<KMSpecialToy>();
        toy.toyID = "special";
        toy._points = 50;
        toy._reward = 500;
        toy._sprite = Sprite(go, "Sprite", "special", _pictureAtlas);
        toy._hookedSprite = toy._sprite;
        toy._visualTransform = toy._sprite.transform;
        GameObject hookedPoint = Node("HookedPoint", go, false);
        // Under its inactive hooked point it gets one sprite per picture-atlas entry, three with
        // the current list.
        foreach (string piece in _pictureAtlas.spriteNames)
        {
            Sprite(hookedPoint, piece, piece, _pictureAtlas);
        }
        toy._hookedPoint = hookedPoint.transform;
        return Prefab(toy);
    }

    static T Collectible<T>(string name, float radius) where T : Component
    {
        // Collectibles are top-level UI sprites whose sprite name is their own name, with a circle
        // collider of the given radius and the requested component on the same object.
        UISprite sprite = Sprite(null, name);
        sprite.gameObject.AddComponent<CircleCollider2D>().radius = radius;
        return sprite.gameObject.AddComponent<T>();
    }

    static KMCoin Coin(string name, KMCoin.Type type, int value, float minimalDepth, float maximalDepth, float probability)
    {
        KMCoin coin = Collectible<KMCoin>(name, 0.4f);
        coin._type = type;
        coin._value = value;
        coin._minimalDepth = minimalDepth;
        coin._maximalDepth = maximalDepth;
        coin._probability = probability;
        return Prefab(coin);
    }

    /// <summary>A power-up prefab: its icon on the power-ups atlas and its per-level data.</summary>
    static T Powerup<T>(string id, string sprite, KMPowerup.Level maxLevel, int order, string[] names, int[] prices, float[] durations,
        float minimalDepth = 0, float maximalDepth = 0) where T : KMPowerup
    {
        // The icon's object name is the id and its sprite name is the sprite argument, for example
        // id "HotWater" with sprite "hot_water".
        UISprite icon = Sprite(null, id, sprite, _powerupsAtlas);
        T powerup = icon.gameObject.AddComponent<T>();
        powerup._id = id;
        powerup._maxLevel = maxLevel;
        powerup._orderInShop = order;
        powerup._names = names;
        // Each description is built from that level's name and the sprite name with underscores
        // turned into spaces; for hot water, "Boiling water" becomes "Boiling water: hot water
        // power-up".
        powerup._descriptions = names.Select(n => n + ": " + sprite.Replace('_', ' ') + " power-up").ToArray();
        powerup._prices = prices;
        powerup._durations = durations;
        powerup._spriteNames = new string[0];
        // A power-up counts as collectible only when its maximal depth is above zero; hook and
        // reel keep the default 0, so only the six others are collectible and get gameplay
        // buttons.
        powerup._isCollectible = maximalDepth > 0;
        powerup._minimalDepth = minimalDepth;
        powerup._maximalDepth = maximalDepth;
        return Prefab(powerup);
    }

    static KMPowerup[] BuildPowerups()
    {
        // Hook and reel are upgrades with a first price of 0 and no durations or depth range;
        // names and prices have one entry per level, four for UPGRADE3 and three for UPGRADE2.
        KMHookPowerup hook = Powerup<KMHookPowerup>("Hook", "hook", KMPowerup.Level.UPGRADE3, 0,
            new[] { "Basic hook", "Strong hook", "Super hook", "Mega hook" }, new[] { 0, 100, 250, 500 }, new float[0]);
        // Each hook array also has four entries, one per level, read by the same index: at the
        // third level capacity is 5, descent speed 2.1 and side speed 4.
        hook._maxCapacities = new[] { 3, 4, 5, 6 };
        hook._descendSpeed = new[] { 1.5f, 1.8f, 2.1f, 2.4f };
        hook._descendSpeedMultuplier = new[] { 2f, 2f, 2.5f, 3f };
        hook._ascendSpeed = new[] { 2f, 2.2f, 2.4f, 2.6f };
        hook._ascendSpeedMultiplier = new[] { 1.5f, 1.5f, 2f, 2f };
        hook._sideSpeed = new[] { 3f, 3.5f, 4f, 4.5f };
        KMReelPowerup reel = Powerup<KMReelPowerup>("Reel", "reel", KMPowerup.Level.UPGRADE2, 1,
            new[] { "Short reel", "Long reel", "Endless reel" }, new[] { 0, 150, 400 }, new float[0]);
        // Three reel depth values, one for each of the reel's three levels.
        reel._maxDepths = new[] { 1f, 1.5f, 2f };
        // The magnet is held as a plain KMPowerup since none of its own fields are set here; its
        // trailing arguments make it collectible between depths 3 and 12.
        KMPowerup magnet = Powerup<KMMagnet>("Magnet", "magnet", KMPowerup.Level.UPGRADE2, 2,
            new[] { "Magnet", "Strong magnet", "Super magnet" }, new[] { 50, 100, 200 }, new[] { 8f, 10f, 12f }, 3, 12);
        // Hot water has four levels with durations 8 to 14 and is collectible between depths 10
        // and 25; its subtype is kept for the bubble fields below.
        KMHotWater hotWater = Powerup<KMHotWater>("HotWater", "hot_water", KMPowerup.Level.UPGRADE3, 3,
            new[] { "Hot water", "Hotter water", "Boiling water", "Steam" }, new[] { 60, 120, 240, 400 }, new[] { 8f, 10f, 12f, 14f }, 10, 25);
        GameObject bubble = Node("HotBubble");
        // The bubble prefab's texture tweens to (0, 35) over 4 seconds in a loop, and it is the
        // only tween here switched back on after Tween disabled it.
        TweenPosition rise = Tween<TweenPosition>(Add<UITexture>("Bubble", bubble).gameObject, 4);
        rise.to = new Vector3(0, 35);
        rise.style = UITweener.Style.Loop;
        rise.enabled = true;
        hotWater._hotBubblePF = Prefab(bubble.transform).gameObject;
        // Ten bubbles are set for the hot-water power-up to use.
        hotWater._bubblesToUse = 10;
        KMPowerup coldWater = Powerup<KMColdWater>("ColdWater", "cold_water", KMPowerup.Level.UPGRADE3, 4,
            new[] { "Cold water", "Colder water", "Ice water", "Frozen water" }, new[] { 60, 120, 240, 400 }, new[] { 8f, 10f, 12f, 14f }, 5, 20);
        KMShower shower = Powerup<KMShower>("Shower", "shower", KMPowerup.Level.UPGRADE2, 5,
            new[] { "Shower", "Rain shower", "Waterfall" }, new[] { 80, 160, 320 }, new[] { 5f, 6f, 7f }, 5, 15);
        // One water level per shower level: 2, 3 and 4.
        shower._waterLevels = new[] { 2f, 3f, 4f };
        KMMultiplierPowerup multiplier = Powerup<KMMultiplierPowerup>("Multiplier", "multiplier", KMPowerup.Level.UPGRADE2, 6,
            new[] { "Score x2", "Score x3", "Score x4" }, new[] { 100, 200, 400 }, new[] { 10f, 12f, 15f }, 5, 25);
        // One score multiplier per level, 2, 3 and 4, matching the three names.
        multiplier._multipliers = new[] { 2, 3, 4 };
        KMPowerup doubleOrNothing = Powerup<KMDoubleOrNothingPowerup>("DoubleOrNothing", "double_or_nothing", KMPowerup.Level.UPGRADE2, 7,
            new[] { "Double or nothing", "Double or more", "Double for long" }, new[] { 100, 200, 400 }, new[] { 10f, 12f, 15f }, 10, 30);
        // Array order follows _orderInShop 0 to 7; index 2 is the magnet that the unlock mission
        // in BuildManagers points to.
        return new KMPowerup[] { hook, reel, magnet, hotWater, coldWater, shower, multiplier, doubleOrNothing };
    }

    static KMAchievementManager _achievementManager;
    static KMAchievement _coinsAchievement;

    static void BuildManagers()
    {
        // The achievement manager is kept statically so the achievements panel can reach it; every
        // achievement is built as a child of its object.
        _achievementManager = Add<KMAchievementManager>("AchievementManager", null);
        GameObject achievements = _achievementManager.gameObject;
        KMCoinsCollection coins = Achievement<KMCoinsCollection>(achievements, "gold_coins", "Coin collector", "Collect 10 gold coins", 50);
        coins._coinType = KMCoin.Type.GOLD;
        coins._count = 10;
        // The gold-coins achievement is kept statically because the claim mission below points at
        // it.
        _coinsAchievement = coins;
        KMToysCollection toys = Achievement<KMToysCollection>(achievements, "light_toys", "Duck hunter", "Catch 10 light toys", 50);
        toys._toyType = KMToy.Type.LIGHT;
        toys._count = 10;
        KMSpecialToysCollection special = Achievement<KMSpecialToysCollection>(achievements, "special_toy", "Treasure hunter", "Catch a special toy", 100);
        special._count = 1;
        KMPowerupUnlocking unlocking = Achievement<KMPowerupUnlocking>(achievements, "strong_hook", "Stronger", "Upgrade the hook", 100);
        unlocking._powerupID = "Hook";
        unlocking._level = KMPowerup.Level.UPGRADE1;
        KMPowerupUsage usage = Achievement<KMPowerupUsage>(achievements, "magnet_user", "Magnetic", "Use the magnet 3 times", 50);
        usage._powerupID = "Magnet";
        usage._usagesCount = 3;
        KMUnlockUnlocked facebook = Achievement<KMUnlockUnlocked>(achievements, "facebook", "Social", "Log in to Facebook", 100);
        // This achievement is tied to the unlock named "fb".
        facebook._unlockName = "fb";
        // The manager's list holds all six achievements built above, in creation order.
        _achievementManager._achievements = new KMAchievement[] { coins, toys, special, unlocking, usage, facebook };

        KMMissionsManager missionsManager = Add<KMMissionsManager>("MissionsManager", null);
        GameObject missions = missionsManager.gameObject;
        // Missions are children of the missions manager's object; the gold mission points at coin
        // prefab 0, the gold coin from BuildWorld.
        KMCollectCoinsMission goldMission = Mission<KMCollectCoinsMission>(missions, "Collect 5 gold coins");
        goldMission._coin = _coinPFs[0];
        goldMission._count = 5;
        KMCollectToysMission toysMission = Mission<KMCollectToysMission>(missions, "Catch 5 toys");
        toysMission._count = 5;
        KMScorePointsMission scoreMission = Mission<KMScorePointsMission>(missions, "Score 300 points without power-ups");
        scoreMission._points = 300;
        KMUnlockPowerupMission unlockMission = Mission<KMUnlockPowerupMission>(missions, "Buy the magnet");
        // _powerupPFs[2] is the magnet in BuildPowerups' order, at BASIC level, matching "Buy the
        // magnet"; reordering that array would point this mission at another power-up.
        unlockMission._powerup = _powerupPFs[2];
        unlockMission._level = KMPowerup.Level.BASIC;
        KMCollectSpecificToyMission duckMission = Mission<KMCollectSpecificToyMission>(missions, "Catch 2 ducks");
        duckMission._toy = _toyPFs[0];
        duckMission._count = 2;
        KMClaimAchievementMission claimMission = Mission<KMClaimAchievementMission>(missions, "Claim the Coin collector achievement");
        // Uses the achievement stored a few lines above, so the achievements must be built before
        // the missions.
        claimMission._achievement = _coinsAchievement;
        KMClaimAchievementsMission claimThreeMission = Mission<KMClaimAchievementsMission>(missions, "Claim 3 achievements");
        claimThreeMission._count = 3;
        // Three sets of three missions each; the round mission and the share mission are built
        // inline, the first as the base KMMission with only a name.
        missionsManager._missionsSets = new[] {
            MissionsSet(missions, "Set1", Mission<KMMission>(missions, "Play a round"), goldMission, toysMission),
            MissionsSet(missions, "Set2", scoreMission, unlockMission, duckMission),
            MissionsSet(missions, "Set3", Mission<KMShareScoreMission>(missions, "Share a high score on Facebook"), claimMission, claimThreeMission) };

        GameObject serializers = Node("PlayerSerializers");
        // The local and remote serializers share one top-level object.
        serializers.AddComponent<KMLocalPlayerSerializer>();
        serializers.AddComponent<KMRemoteSerializer>();

        KMSoundFXPlayer sounds = Add<KMSoundFXPlayer>("SoundFX", null);
        // Every sound effect is a one-second source under the SoundFX object.
        sounds._buttonClickedSound = Sound(sounds.gameObject, "ButtonClicked");
        sounds._spendingSound = Sound(sounds.gameObject, "Spending");
        sounds._toyPickedSound = Sound(sounds.gameObject, "ToyPicked");
        sounds._coinPickedSound = Sound(sounds.gameObject, "CoinPicked");
        sounds._explosionSound = Sound(sounds.gameObject, "Explosion");
        sounds._showerSound = Sound(sounds.gameObject, "Shower");
        sounds._magnetSound = Sound(sounds.gameObject, "Magnet");
        sounds._hotWaterSound = Sound(sounds.gameObject, "HotWater");
        sounds._coldWaterSound = Sound(sounds.gameObject, "ColdWater");
        sounds._hookSpeedUpSound = Sound(sounds.gameObject, "HookSpeedUp");
        sounds._hookSpeedDownSound = Sound(sounds.gameObject, "HookSpeedDown");
        KMMusicPlayer music = Add<KMMusicPlayer>("Music", null);
        // Four music sources: main menu, diving, ascending and an underwater ambient.
        music._mainMenuMusic = Sound(music.gameObject, "MainMenuMusic");
        music._downMenuMusic = Sound(music.gameObject, "DivingMusic");
        music._upMenuMusic = Sound(music.gameObject, "AscendingMusic");
        music._underwaterAmbient = Sound(music.gameObject, "UnderwaterAmbient");

        Add<KMGameCenterManager>("GameCenterManager", null);
        KMIAPManager iapManager = Add<KMIAPManager>("IAPManager", null);
        // The two coin packs are consumable and grant 500 and 2500 coins; the score bonus is
        // non-consumable and grants no coins.
        iapManager._products = new[] {
            new KMIAPManager.ProductEntry { _id = "coins_small", _effect = "500 coins added.", _isConsumable = true, _coins = 500 },
            new KMIAPManager.ProductEntry { _id = "coins_big", _effect = "2500 coins added.", _isConsumable = true, _coins = 2500 },
            new KMIAPManager.ProductEntry { _id = "score_bonus", _effect = "Score multiplier +1 for good.", _isConsumable = false } };
        Add<KMSocialManager>("SocialManager", null);
        Add<KMUpsightManager>("UpsightManager", null);
    }

    static T Achievement<T>(GameObject parent, string id, string name, string description, int reward) where T : KMAchievement
    {
        // The id names both the object and the achievement, and the post-description appends ":
        // done!" to the description, for example "Collect 10 gold coins: done!".
        T achievement = Add<T>(id, parent);
        achievement._id = id;
        achievement._achievementName = name;
        achievement._preDescription = description;
        achievement._postDescription = description + ": done!";
        achievement._reward = reward;
        return achievement;
    }

    static T Mission<T>(GameObject parent, string name) where T : KMMission
    {
        // The mission's name is both its object name and its stored name.
        T mission = Add<T>(name, parent);
        mission._name = name;
        return mission;
    }

    static KMMissionsSet MissionsSet(GameObject parent, string name, params KMMission[] missions)
    {
        // The set keeps its missions in the order they were passed.
        KMMissionsSet set = Add<KMMissionsSet>(name, parent);
        set._missions = missions;
        return set;
    }

    static void BuildUI()
    {
        // All UI hangs under UI Root; the game controller is a child object, while the panel
        // controller is added to the root itself.
        GameObject root = Node("UI Root");
        GameController gameController = Add<GameController>("GameController", root);
        // The connection status widget and label start with alpha 0, so both are hidden.
        gameController._connectionStatusWidget = Sprite(root, "ConnectionStatus");
        gameController._connectionStatusWidget.alpha = 0;
        gameController._connectionStatusLabel = Label(root, "ConnectionStatusLabel");
        gameController._connectionStatusLabel.alpha = 0;
        UIPanel achievementPopup;
        // The achievement popup is an inactive panel with a fade tween; the controller keeps the
        // tweener, the panel and the name label, while the title label holds fixed text.
        gameController._achievementTweener = Popup(root, "AchievementPopup", out achievementPopup);
        gameController._achievementsPanelGO = achievementPopup;
        gameController._achievementLabel = Label(achievementPopup.gameObject, "AchievementName");
        Label(achievementPopup.gameObject, "AchievementTitle", "Achievement unlocked!");

        KMPanelController panelController = root.AddComponent<KMPanelController>();
        // The panel controller gets the UICamera on the main camera built in BuildWorld.
        panelController._uiCamera = _uiCamera;
        // The FPS tester is present but disabled.
        Add<KMTESTFPSTester>("FPSTester", root).enabled = false;

        KMStoryPanel story = Add<KMStoryPanel>("StoryPanel", root);
        // The story panel draws at depth 10; each of its two story lines has its own 1-second
        // fade-in.
        story.gameObject.AddComponent<UIPanel>().depth = 10;
        story._story1Tweener = Tween<TweenAlpha>(Label(story.gameObject, "Story1", "Bath time! The little one tosses the toys into the tub...").gameObject, 1);
        story._story2Tweener = Tween<TweenAlpha>(Label(story.gameObject, "Story2", "...and only the hook can fish them out again.").gameObject, 1);
        KMLoadingProgressPanel loading = Add<KMLoadingProgressPanel>("LoadingPanel", root);
        loading._panel = loading.gameObject.AddComponent<UIPanel>();
        loading._progressBar = Add<UIProgressBar>("LoadingBar", loading.gameObject);

        // Panels: the main menu is the root, the others go back to their parents.
        KMMainMenuPanel menu = Panel<KMMainMenuPanel>(root, "MainMenuPanel", null);
        // Get coins goes under the shop, options and its siblings under settings, social networks
        // under social; everything else hangs off the main menu.
        KMGameplayTweenedPanel gameplay = Panel<KMGameplayTweenedPanel>(root, "GameplayPanel", menu);
        KMGameOverPanel gameOver = Panel<KMGameOverPanel>(root, "GameOverPanel", menu);
        KMShopPanel shop = Panel<KMShopPanel>(root, "ShopPanel", menu);
        KMGetCoinsPanel getCoins = Panel<KMGetCoinsPanel>(root, "GetCoinsPanel", shop);
        KMLeaderboardPanel leaderboard = Panel<KMLeaderboardPanel>(root, "LeaderboardPanel", menu);
        KMAchievementsPanel achievements = Panel<KMAchievementsPanel>(root, "AchievementsPanel", menu);
        KMStatisticsPanel statistics = Panel<KMStatisticsPanel>(root, "StatisticsPanel", menu);
        KMToychestPanel toychest = Panel<KMToychestPanel>(root, "ToychestPanel", menu);
        KMSettingsPanel settings = Panel<KMSettingsPanel>(root, "SettingsPanel", menu);
        KMOptionsPanel options = Panel<KMOptionsPanel>(root, "OptionsPanel", settings);
        KMCreditsPanel credits = Panel<KMCreditsPanel>(root, "CreditsPanel", settings);
        KMPrivacyPolicyPanel privacy = Panel<KMPrivacyPolicyPanel>(root, "PrivacyPolicyPanel", settings);
        KMTermsOfUsePanel terms = Panel<KMTermsOfUsePanel>(root, "TermsOfUsePanel", settings);
        KMSocialPanel social = Panel<KMSocialPanel>(root, "SocialPanel", settings);
        KMSocialNetworksPanel socialNetworks = Panel<KMSocialNetworksPanel>(root, "SocialNetworksPanel", social);
        KMSetupPanel setup = Panel<KMSetupPanel>(root, "SetupPanel", settings);
        // The initial panel and the list must stay in step with the Panel calls above: seventeen
        // panels, each listed once.
        panelController._initialTweenedPanel = menu;
        panelController._tweenedPanels = new List<KMTweenedPanel> { menu, gameplay, gameOver, shop, getCoins, leaderboard, achievements,
            statistics, toychest, settings, options, credits, privacy, terms, social, socialNetworks, setup };

        // The shared top bar, its widgets in KMButtonsPanel.Widget order.
        KMButtonsPanel bar = Add<KMButtonsPanel>("ButtonsBar", root);
        UIPanel back = Add<UIPanel>("BackWidget", bar.gameObject);
        // Back sends BackToParentPanel to the bar itself; the other bar buttons reach other
        // objects: logout to the game controller, skip to the story panel, shop and get coins to
        // their panels' ShowPanel.
        Button(back.gameObject, "Back", bar, "BackToParentPanel");
        UIPanel coins = Add<UIPanel>("CoinsWidget", bar.gameObject);
        UILabel coinsLabel = Label(coins.gameObject, "Coins");
        // The coins counter writes to the label it sits on.
        coinsLabel.gameObject.AddComponent<KMCoinsCounter>()._label = coinsLabel;
        UIPanel logout = Add<UIPanel>("LogoutWidget", bar.gameObject);
        Button(logout.gameObject, "Logout", gameController, "DisconnectFromGameCenter");
        UIPanel skip = Add<UIPanel>("SkipWidget", bar.gameObject);
        Button(skip.gameObject, "Skip", story, "EnablePanelController");
        UIPanel shopWidget = Add<UIPanel>("ShopWidget", bar.gameObject);
        Button(shopWidget.gameObject, "Shop", shop, "ShowPanel");
        UIPanel getCoinsWidget = Add<UIPanel>("GetCoinsWidget", bar.gameObject);
        Button(getCoinsWidget.gameObject, "GetCoins", getCoins, "ShowPanel");
        bar._widgets = new[] { back, coins, logout, skip, shopWidget, getCoinsWidget };

        // Main menu.
        GameObject go = menu.gameObject;
        menu._blackPage = BlackPage(go);
        menu._gameplayPanel = gameplay;
        menu._idleAnimationPlayer = _idleAnimationPlayer;
        // The menu and the idle animation player both point to the gameplay panel, wired here
        // since that panel exists only from this method on.
        _idleAnimationPlayer._gameplayPanel = gameplay;
        Label(go, "Title", "KM Bathtub");
        gameController._playerNameLabel = Label(go, "PlayerName");
        // Each menu button sends one message: connect to the game controller, the rest ShowPanel
        // on the panel they open.
        Button(go, "Connect", gameController, "ConnectToGameCenter");
        Button(go, "Play", gameplay, "ShowPanel");
        Button(go, "Shop", shop, "ShowPanel");
        Button(go, "Leaderboard", leaderboard, "ShowPanel");
        Button(go, "Achievements", achievements, "ShowPanel");
        Button(go, "Statistics", statistics, "ShowPanel");
        Button(go, "ToyChest", toychest, "ShowPanel");
        Button(go, "Settings", settings, "ShowPanel");
        // Passing the menu's field as the out argument stores the rate-us panel straight into the
        // menu.
        menu._rateUsTweener = Popup(go, "RateUsWindow", out menu._rateUsPanel);
        Label(menu._rateUsPanel.gameObject, "RateUsText", "Enjoying the game? Rate it!");
        Button(menu._rateUsPanel.gameObject, "RateUs", menu, "RateUs");
        Button(menu._rateUsPanel.gameObject, "NotNow", menu, "HideRateUsWindow");

        // The section builders run after all panels exist, because each wires buttons to other
        // panels, such as game over to gameplay and get coins, or the shop to get coins.
        BuildGameplay(gameplay, menu, gameOver);
        BuildGameOver(gameOver, gameplay, getCoins);
        BuildShop(shop, getCoins);
        BuildGetCoins(getCoins);
        BuildLeaderboard(leaderboard, gameController);
        BuildAchievements(achievements);

        go = statistics.gameObject;
        // Statistics labels start blank.
        statistics._highScoreLabel = Label(go, "HighScore");
        statistics._coinsCollectedLabel = Label(go, "MostCoins");
        statistics._toysCollectedLabel = Label(go, "MostToys");
        statistics._overallGCCollected = Label(go, "GoldCoins");
        statistics._overallKCCollected = Label(go, "ZallevikCoins");
        statistics._overallSmallToysCollected = Label(go, "SmallToys");
        statistics._overallMediumToysCollected = Label(go, "MediumToys");
        statistics._overallHeavyToysCollected = Label(go, "HeavyToys");
        statistics._overallSpecialToysCollected = Label(go, "SpecialToys");

        go = toychest.gameObject;
        toychest._blackPage = BlackPage(go);
        // The dark texture draws at depth 5, and every picture-piece item below gets it.
        toychest._darkTexture = Add<UITexture>("Dark", go);
        toychest._darkTexture.depth = 5;
        // One KMImageChallengeItem per picture piece, from the same atlas list the special toy
        // uses for its hooked pieces, so both follow PictureAtlas.
        foreach (string piece in _pictureAtlas.spriteNames)
        {
            Sprite(go, piece, piece, _pictureAtlas).gameObject.AddComponent<KMImageChallengeItem>()._darkTexture = toychest._darkTexture;
        }
        toychest._jigsawSprite = Sprite(go, "Jigsaw");
        toychest._coinSprite = Sprite(go, "RewardCoin");
        toychest._rewardLabel = Label(go, "Reward");
        // The claim button's object also carries the sprite the toy chest keeps as its reward
        // sprite.
        toychest._rewardSprite = Button(go, "ClaimReward", toychest, "ClaimReward").AddComponent<UISprite>();
        toychest._hintLabel = Label(go, "Hint", "Catch the special toys to complete the picture.");
        toychest._completedLabel = Label(go, "Completed", "Picture completed!");

        go = settings.gameObject;
        settings._blackPage = BlackPage(go);
        // Settings opens its six child panels; the "Tester" button opens the setup panel.
        Button(go, "Options", options, "ShowPanel");
        Button(go, "Credits", credits, "ShowPanel");
        Button(go, "PrivacyPolicy", privacy, "ShowPanel");
        Button(go, "TermsOfUse", terms, "ShowPanel");
        Button(go, "Social", social, "ShowPanel");
        Button(go, "Tester", setup, "ShowPanel");

        go = options.gameObject;
        // Each audio setting has two buttons: the on button sends the Disable message and the off
        // button the Enable one.
        options._musicOnButton = Button(go, "MusicOn", options, "DisableMusic");
        options._musicOffButton = Button(go, "MusicOff", options, "EnableMusic");
        options._sfxOnButton = Button(go, "SfxOn", options, "DisableSFX");
        options._sfxOffButton = Button(go, "SfxOff", options, "EnableSFX");

        Label(credits.gameObject, "CreditsText", "Made by the KM Bathtub team. Write to us!");
        Button(credits.gameObject, "SendMail", credits, "SendMail");
        // Privacy and terms texts sit inside their panels' scroll views.
        privacy._scrollView = Add<UIScrollView>("ScrollView", privacy.gameObject);
        Label(privacy._scrollView.gameObject, "PrivacyText", "We keep your progress on this device and on our server, nothing else.");
        terms._scrollView = Add<UIScrollView>("ScrollView", terms.gameObject);
        Label(terms._scrollView.gameObject, "TermsText", "Play nicely.");
        social._blackPage = BlackPage(social.gameObject);
        Button(social.gameObject, "Facebook", socialNetworks, "ShowPanel");

        go = socialNetworks.gameObject;
        // Finds the social manager created in BuildManagers, which has to run before BuildUI for
        // this lookup to find one.
        KMSocialManager socialManager = Object.FindObjectOfType<KMSocialManager>();
        // Login goes straight to the social manager, while logout first opens a confirmation
        // window.
        socialNetworks._fbLoginSprite = Button(go, "FacebookLogin", socialManager, "LoginIntoFB").AddComponent<UISprite>();
        socialNetworks._fbLogoutSprite = Button(go, "FacebookLogout", socialNetworks, "ShowConfirmationWindow").AddComponent<UISprite>();
        socialNetworks._confirmationTweener = Popup(go, "LogoutConfirmation", out socialNetworks._confirmationPanel);
        GameObject confirmation = socialNetworks._confirmationPanel.gameObject;
        Label(confirmation, "LogoutQuestion", "Log out from Facebook?");
        // Wire adds a second message to the Yes button, so one click calls LogoutFromFB on the
        // social manager and HideConfirmationWindow on the social networks panel; No only hides
        // the window.
        Wire(Button(confirmation, "LogoutYes", socialManager, "LogoutFromFB"), socialNetworks, "HideConfirmationWindow");
        Button(confirmation, "LogoutNo", socialNetworks, "HideConfirmationWindow");
        Add<KMTESTFB>("FacebookTestWindow", go);

        go = setup.gameObject;
        // The parameter window is added disabled and fetched back so the five setup buttons can
        // target it.
        go.AddComponent<KMParamWindow>().enabled = false;
        KMParamWindow paramWindow = go.GetComponent<KMParamWindow>();
        Button(go, "Apply", paramWindow, "ApplyChanges");
        Button(go, "ResetPlayer", paramWindow, "ResetPlayer");
        Button(go, "ResetServerData", paramWindow, "ResetServerData");
        Button(go, "ShowFPS", paramWindow, "ShowFPS");
        Button(go, "SavePlayer", paramWindow, "SavePlayer");
    }

    static void BuildGameplay(KMGameplayTweenedPanel gameplay, KMMainMenuPanel menu, KMGameOverPanel gameOver)
    {
        GameObject go = gameplay.gameObject;
        // The gameplay panel gets objects built in BuildWorld: idle player, gameplay, camera
        // targets and the hook's gameplay target.
        gameplay._idleAnimationPlayer = _idleAnimationPlayer;
        gameplay._gameplay = _gameplay;
        // The toss animation plays 15 frames at 10 fps once, 1.5 seconds; the hookup animation
        // loops 10 frames, one second each loop.
        gameplay._tossingAnimation = Animation(go, "TossAnimation", 15, 10);
        gameplay._hookupAnimation = Animation(go, "HookupAnimation", 10, 10, true);
        gameplay._pointsLabel = Label(go, "Points", "0");
        // The points counter writes to the label it sits on, which starts at "0".
        gameplay._pointsLabel.gameObject.AddComponent<KMPointsCounter>()._label = gameplay._pointsLabel;
        gameplay._menuCameraTarget = _menuCameraTarget;
        gameplay._gameplayCameraTarget = _hook._gameplayCameraTarget;
        gameplay._gameOverPanel = gameOver;
        gameplay._mainMenuPanel = menu;
        gameplay._blackPage = BlackPage(go);
        GameObject pause = Button(go, "Pause", gameplay, "PauseGameplay");
        GameObject touchArea = Node("TouchArea", go);
        // Two messages on one touch area: press sends TouchStarted and release sends TouchFinished
        // to the speed multiplier controller.
        Wire(touchArea, _speedController, "TouchStarted", UIButtonMessage.Trigger.OnPress);
        Wire(touchArea, _speedController, "TouchFinished", UIButtonMessage.Trigger.OnRelease);
        // Only collectible power-ups get a button, six with the current data, each named after its
        // id plus "Button".
        foreach (KMPowerup powerup in _powerupPFs.Where(p => p._isCollectible))
        {
            KMPowerupButton button = Add<KMPowerupButton>(powerup._id + "Button", go);
            button._powerup = powerup;
            // The inner button sends ActivatePowerup to its KMPowerupButton, and its collider
            // starts switched off, so taps on it send nothing while it stays off.
            button._powerupSprite = Button(button.gameObject, powerup._id, button, "ActivatePowerup").AddComponent<UISprite>();
            button._powerupSprite.atlas = _powerupsAtlas;
            button._powerupSprite.collider.enabled = false;
            // The button's slide tween runs 0.3 seconds toward (-100, 0).
            button._tweenPosition = Tween<TweenPosition>(button.gameObject, 0.3f);
            button._tweenPosition.to = new Vector3(-100, 0);
            button._label = Label(button.gameObject, "Countdown");
        }
        // Only the pause button's collider is listed as one the pause switches off.
        gameplay._colliderDisabledByPause = new Collider[] { pause.GetComponent<BoxCollider>() };
        KMPowerupCounter counter = Add<KMPowerupCounter>("PowerupCounter", go);
        counter._label = Label(counter.gameObject, "PowerupTime");
        counter._sprite = Sprite(counter.gameObject, "PowerupIcon");

        gameplay._hintTweener = Popup(go, "HintWindow", out gameplay._hintPanel);
        // Popup built the hint panel inactive and it is switched back on here, so unlike the pause
        // and options popups it starts active.
        gameplay._hintPanel.gameObject.SetActive(true);
        GameObject hint = Button(gameplay._hintPanel.gameObject, "Hint", gameplay, "AcceptHint");
        // The hint's BoxCollider, added by Button, is kept by the gameplay panel.
        gameplay._hintCollider = hint.GetComponent<BoxCollider>();
        gameplay._hintLabel = Label(gameplay._hintPanel.gameObject, "HintText");
        gameplay._hintPowerupSprite = Sprite(gameplay._hintPanel.gameObject, "HintIcon");

        gameplay._pausedTweener = Popup(go, "PauseMenu", out UIPanel pauseMenu);
        gameplay._pausedGO = pauseMenu.gameObject;
        Label(pauseMenu.gameObject, "Paused", "Paused");
        Button(pauseMenu.gameObject, "Resume", gameplay, "ResumeGameplay");
        Button(pauseMenu.gameObject, "Options", gameplay, "StartShowingOptionsPopup");
        Button(pauseMenu.gameObject, "Quit", gameplay, "QuitGameplay");

        gameplay._optionsTweener = Popup(go, "OptionsPopup", out UIPanel optionsPopup);
        gameplay._optionsGO = optionsPopup.gameObject;
        GameObject optionsBack = Button(optionsPopup.gameObject, "OptionsBack", gameplay, "StartHidingOptionsPopup");
        // The options back button has its own 0.3 s fade-in.
        gameplay._optionsBackButtonTweener = Tween<TweenAlpha>(optionsBack, 0.3f);
        gameplay._musicOnButton = Button(optionsPopup.gameObject, "MusicOn", gameplay, "DisableMusic");
        gameplay._musicOffButton = Button(optionsPopup.gameObject, "MusicOff", gameplay, "EnableMusic");
        gameplay._sfxOnButton = Button(optionsPopup.gameObject, "SfxOn", gameplay, "DisableSFX");
        gameplay._sfxOffButton = Button(optionsPopup.gameObject, "SfxOff", gameplay, "EnableSFX");
        // This loop must run after the popups' children are built: SetLayer walks only the
        // children present at call time, so widgets added later would stay off layer 9.
        foreach (GameObject popup in new[] { gameplay._hintPanel.gameObject, pauseMenu.gameObject, optionsPopup.gameObject })
        {
            SetLayer(popup.transform, PopupLayer);
        }
    }

    static void SetLayer(Transform transform, int layer)
    {
        // Sets the layer on this object, then recurses into each child, depth first; an object
        // without children just gets its own layer.
        transform.gameObject.layer = layer;
        for (int i = 0; i < transform.childCount; i++)
        {
            SetLayer(transform.GetChild(i), layer);
        }
    }

    static void BuildGameOver(KMGameOverPanel gameOver, KMGameplayTweenedPanel gameplay, KMGetCoinsPanel getCoins)
    {
        GameObject go = gameOver.gameObject;
        gameOver._blackPage = BlackPage(go);
        gameOver._collectedPointsLabel = Label(go, "Points", "0");
        gameOver._collectedCoinsLabel = Label(go, "Coins", "0");
        // The multiplier label starts at "1", points and coins at "0".
        gameOver._multiplierLabel = Label(go, "Multiplier", "1");
        // The multiplier has one 0.25 s scale tween; the final score gets a 0.5 s scale tween that
        // ping-pongs toward 1.2 times its size.
        gameOver._multiplierTweeners = new UITweener[] { Tween<TweenScale>(gameOver._multiplierLabel.gameObject, 0.25f) };
        gameOver._finalScoreTweener = Tween<TweenScale>(gameOver._collectedPointsLabel.gameObject, 0.5f);
        gameOver._finalScoreTweener.style = UITweener.Style.PingPong;
        ((TweenScale)gameOver._finalScoreTweener).to = 1.2f * Vector3.one;
        gameOver._highScoreIndicatorLabel = Label(go, "NewHighScore", "New high score!");
        gameOver._scoreAscendSound = Sound(go, "ScoreAscend", 1.5f);
        gameOver._scoreLoopSound = Sound(go, "ScoreLoop");
        gameOver._coinsAscendSound = Sound(go, "CoinsAscend", 1.5f);
        gameOver._coinsLoopSound = Sound(go, "CoinsLoop");
        gameOver._coinsEndingSound = Sound(go, "CoinsEnding");
        gameOver._missionCompleteSound = Sound(go, "MissionComplete");

        // The missions grid holds one mission view used as prototype.
        gameOver._missionsGrid = Add<UIGrid>("Missions", go);
        KMMissionView view = Add<KMMissionView>("MissionPrototype", gameOver._missionsGrid.gameObject);
        view._indexLabels = new[] { Label(view.gameObject, "Index") };
        view._descriptionLabel = Label(view.gameObject, "Mission");
        view._priceLabel = Label(view.gameObject, "SkipPrice");
        view._skipSprite = Button(view.gameObject, "SkipMission", view, "SkipMission").AddComponent<UISprite>();
        // The skip collider is the BoxCollider Button added, fetched through the sprite's object.
        view._skipCollider = view._skipSprite.GetComponent<BoxCollider>();
        view._doneGO = Label(view.gameObject, "Done", "Done!").gameObject;
        gameOver._missionViewPrototype = view;

        // The offer group holds icon, name, price and a buy button sending BuyOfferedPowerup to
        // the panel.
        gameOver._advertGO = Node("Offer", go);
        gameOver._itemSprite = Sprite(gameOver._advertGO, "OfferIcon", null, _powerupsAtlas);
        gameOver._itemNameLabel = Label(gameOver._advertGO, "OfferName");
        gameOver._priceLabel = Label(gameOver._advertGO, "OfferPrice");
        gameOver._buyButton = Button(gameOver._advertGO, "BuyOffer", gameOver, "BuyOfferedPowerup").AddComponent<UISprite>();
        gameOver._noMoreAdvertGO = Label(go, "NoMoreOffers", "You own every upgrade!").gameObject;
        // Same buy-more popup shape as the shop's, but closed through HideGetMoreWindow.
        gameOver._buyMoreTweener = Popup(go, "BuyMoreWindow", out gameOver._buyMorePanel);
        Label(gameOver._buyMorePanel.gameObject, "BuyMoreText", "Not enough coins. Get more?");
        Button(gameOver._buyMorePanel.gameObject, "GetMoreCoins", getCoins, "ShowPanel");
        Button(gameOver._buyMorePanel.gameObject, "CloseBuyMore", gameOver, "HideGetMoreWindow");
        // Play again opens the gameplay panel.
        Button(go, "PlayAgain", gameplay, "ShowPanel");
    }

    static void BuildShop(KMShopPanel shop, KMGetCoinsPanel getCoins)
    {
        GameObject go = shop.gameObject;
        shop._blackPage = BlackPage(go);
        shop._scrollView = Add<UIScrollView>("ScrollView", go);
        shop._grid = Add<UIGrid>("Items", shop._scrollView.gameObject);
        shop._buyMoreTweener = Popup(go, "BuyMoreWindow", out shop._buyMorePanel);
        Label(shop._buyMorePanel.gameObject, "BuyMoreText", "Not enough coins. Get more?");
        Button(shop._buyMorePanel.gameObject, "GetMoreCoins", getCoins, "ShowPanel");
        Button(shop._buyMorePanel.gameObject, "CloseBuyMore", shop, "HideBuyMoreWindow");
        // KMShop is added to the shop panel's own object inline and used as the free-coins
        // button's target.
        Button(go, "FreeCoins", go.AddComponent<KMShop>(), "GetFreeCoins");

        KMPowerupShopItem item = Add<KMPowerupShopItem>("ItemPrototype", shop._grid.gameObject);
        GameObject itemGO = item.gameObject;
        item._nameLabels = new[] { Label(itemGO, "Name") };
        item._priceLabel = Label(itemGO, "Price");
        item._descriptionLabel = Label(itemGO, "Description");
        item._maxedLabel = Label(itemGO, "Maxed", "MAXED");
        item._levelGrid5Sprite = Sprite(itemGO, "LevelGrid5");
        // Three level grids hold 5, 3 and 2 level sprites named Level1 upward, each under its own
        // grid sprite.
        item._level5Sprites = Enumerable.Range(1, 5).Select(i => Sprite(item._levelGrid5Sprite.gameObject, "Level" + i)).ToArray();
        item._levelGrid3Sprite = Sprite(itemGO, "LevelGrid3");
        item._level3Sprites = Enumerable.Range(1, 3).Select(i => Sprite(item._levelGrid3Sprite.gameObject, "Level" + i)).ToArray();
        item._levelGrid2Sprite = Sprite(itemGO, "LevelGrid2");
        item._level2Sprites = Enumerable.Range(1, 2).Select(i => Sprite(item._levelGrid2Sprite.gameObject, "Level" + i)).ToArray();
        item._powerupSprite = Sprite(itemGO, "Icon", null, _powerupsAtlas);
        item._buySprite = Button(itemGO, "Buy", item, "BuyPowerup").AddComponent<UISprite>();
        item._buyLabel = Label(item._buySprite.gameObject, "Action");
        item._coinSprite = Sprite(itemGO, "CoinIcon");
        // The shop item shares the shop's buy-more popup instead of building its own.
        item._buyMorePanel = shop._buyMorePanel;
        item._buyMoreTweener = shop._buyMoreTweener;
        shop._powerupItemPrototype = item;

        KMShopTweenedPanel categories = Add<KMShopTweenedPanel>("Categories", go);
        categories._coinsLabel = Label(categories.gameObject, "ShopCoins");
        // Group 1 holds the three category tabs and group 2 the hook and reel tabs; the first of
        // each group starts on, and the panels matching those tabs are the only ones built active.
        categories._upgradesToggle = Toggle(categories, "UpgradesTab", 1, true, "CategoryChanged");
        categories._powerUpsToggle = Toggle(categories, "PowerUpsTab", 1, false, "CategoryChanged");
        categories._costumesToggle = Toggle(categories, "CostumesTab", 1, false, "CategoryChanged");
        categories._upgradesPanel = Add<UIPanel>("Upgrades", categories.gameObject);
        categories._powerUpsPanel = Add<UIPanel>("PowerUps", categories.gameObject, false);
        Label(categories._powerUpsPanel.gameObject, "PowerUpsText", "Power-ups you catch under water");
        categories._costumesPanel = Add<UIPanel>("Costumes", categories.gameObject, false);
        Label(categories._costumesPanel.gameObject, "CostumesText", "Costumes");
        categories._hookToggle = Toggle(categories, "HookTab", 2, true, "UpgradeChanged");
        categories._reelToggle = Toggle(categories, "ReelTab", 2, false, "UpgradeChanged");
        categories._hookPanel = Add<UIPanel>("HookUpgrades", categories._upgradesPanel.gameObject);
        Label(categories._hookPanel.gameObject, "HookText", "Stronger hooks carry more toys");
        categories._reelPanel = Add<UIPanel>("ReelUpgrades", categories._upgradesPanel.gameObject, false);
        Label(categories._reelPanel.gameObject, "ReelText", "Longer reels dive deeper");
    }

    static UIToggle Toggle(Component target, string name, int group, bool value, string method)
    {
        // Builds a button as a child of the target that messages the target on click, then adds a
        // UIToggle with the given group and starting value.
        UIToggle toggle = Button(target.gameObject, name, target, method).AddComponent<UIToggle>();
        toggle.group = group;
        toggle.value = value;
        return toggle;
    }

    static void BuildGetCoins(KMGetCoinsPanel getCoins)
    {
        GameObject go = getCoins.gameObject;
        getCoins._disconnectedPanel = Add<UIPanel>("Disconnected", go);
        // The info text keeps a {0} composite format placeholder, as the leaderboard's does.
        getCoins._infoLabel = Label(getCoins._disconnectedPanel.gameObject, "Info", "Connect to {0} to buy coins.");
        KMChooseCoinsPanel chooser = Add<KMChooseCoinsPanel>("CoinsChooser", go);
        // The chained assignment gives the chooser and the get-coins panel the same packs panel;
        // the product list, its scroll view and grid nest below it.
        chooser._packsPanel = getCoins._packsPanel = Add<UIPanel>("Packs", chooser.gameObject);
        chooser._freeCoinsPanel = Add<UIPanel>("FreeCoins", chooser.gameObject);
        Label(chooser._freeCoinsPanel.gameObject, "FreeCoinsText", "Free coins: come back tomorrow");
        getCoins._iapListPanel = Add<UIPanel>("ProductList", getCoins._packsPanel.gameObject);
        getCoins._iapsScrollView = Add<UIScrollView>("ScrollView", getCoins._iapListPanel.gameObject);
        getCoins._iapsGrid = Add<UIGrid>("Products", getCoins._iapsScrollView.gameObject);

        // The products panel reuses the scroll view and grid built just above.
        KMIAPProductsPanel products = Add<KMIAPProductsPanel>("ProductsPanel", go);
        getCoins._iapProductPanel = products;
        products._scrollView = getCoins._iapsScrollView;
        products._grid = getCoins._iapsGrid;
        products._problemWithShopLabel = Label(getCoins._iapListPanel.gameObject, "ShopProblem", "The store is not available.");
        // A purchase-confirmation popup whose OK button hides it again.
        products._confirmationTweener = Popup(go, "PurchaseConfirmation", out products._confirmationPanel);
        products._confirmationLabel = Label(products._confirmationPanel.gameObject, "ConfirmationText");
        Button(products._confirmationPanel.gameObject, "ConfirmationOK", products, "HideConfirmationWindow");

        // The product prototype is the only list prototype built inactive; the mission, shop item,
        // record and achievement prototypes stay active.
        KMIAPProductView view = Add<KMIAPProductView>("ProductPrototype", getCoins._iapsGrid.gameObject, false);
        view._nameLabels = new[] { Label(view.gameObject, "ProductName") };
        view._descriptionLabel = Label(view.gameObject, "ProductDescription");
        view._priceGO = Label(view.gameObject, "ProductPrice").gameObject;
        view._buyGO = Button(view.gameObject, "BuyProduct", view, "BuyProduct");
        view._ownedGO = Label(view.gameObject, "Owned", "Owned").gameObject;
        products._iapProductPrototype = view;
    }

    static void BuildLeaderboard(KMLeaderboardPanel leaderboard, GameController gameController)
    {
        GameObject go = leaderboard.gameObject;
        leaderboard._leaderboardPanel = Add<UIPanel>("Leaderboard", go);
        leaderboard._highScore = Label(leaderboard._leaderboardPanel.gameObject, "TopScore");
        leaderboard._scoresPanel = Add<UIPanel>("Scores", go);
        leaderboard._scrollView = Add<UIScrollView>("ScrollView", leaderboard._scoresPanel.gameObject);
        leaderboard._recordsGrid = Add<UIGrid>("Records", leaderboard._scrollView.gameObject);
        // The record prototype sits in the records grid inside the scores panel's scroll view.
        KMLeaderboardRecordView record = Add<KMLeaderboardRecordView>("RecordPrototype", leaderboard._recordsGrid.gameObject);
        record._positionLabels = new[] { Label(record.gameObject, "Position") };
        record._nameLabel = Label(record.gameObject, "Name");
        record._scoreLabel = Label(record.gameObject, "Score");
        leaderboard._recordViewPrototype = record;
        // Scroll buttons message the leaderboard panel itself.
        Button(leaderboard._scoresPanel.gameObject, "ScrollUp", leaderboard, "ScrollUp");
        Button(leaderboard._scoresPanel.gameObject, "ScrollDown", leaderboard, "ScrollDown");
        leaderboard._loginPanel = Add<UIPanel>("Login", go);
        leaderboard._infoLabel = Label(leaderboard._loginPanel.gameObject, "Info", "Connect to {0} to see the best players.");
        // This Connect button calls the same game-controller method as the main menu's Connect
        // button.
        Button(leaderboard._loginPanel.gameObject, "Connect", gameController, "ConnectToGameCenter");
    }

    static void BuildAchievements(KMAchievementsPanel achievements)
    {
        GameObject go = achievements.gameObject;
        // The achievements panel gets the manager built in BuildManagers.
        achievements._achievementManager = _achievementManager;
        achievements._scrollView = Add<UIScrollView>("ScrollView", go);
        achievements._grid = Add<UIGrid>("List", achievements._scrollView.gameObject);
        // The achievement view prototype has a collect button plus completed and not-completed
        // sprites.
        KMAchievementView view = Add<KMAchievementView>("AchievementPrototype", achievements._grid.gameObject);
        view._nameLabels = new[] { Label(view.gameObject, "Name") };
        view._descriptionLabel = Label(view.gameObject, "Description");
        view._priceLabel = Label(view.gameObject, "Reward");
        view._collectRewardSprite = Button(view.gameObject, "Collect", view, "CollectReward").AddComponent<UISprite>();
        view._activeSprite = Sprite(view.gameObject, "Completed");
        view._inactiveSprite = Sprite(view.gameObject, "NotCompleted");
        achievements._achievementViewPrototype = view;
        // Scroll buttons message the achievements panel itself.
        Button(go, "ScrollUp", achievements, "ScrollUp");
        Button(go, "ScrollDown", achievements, "ScrollDown");
    }
}
