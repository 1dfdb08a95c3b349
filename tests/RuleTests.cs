/*
 * Exercises the game's rules by driving its real singletons on a freshly built scene. Each fact
 * gets a new game from the base class, so static state, saved prefs and the server start empty.
 * Most facts call StartGame first, and the gameplay ones also call DiveUnderWater, before moving
 * items onto the hook with Catch and stepping the engine. Results are read back through the game's
 * own objects, PlayerPrefs and the rendered screen text.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, each through the game's own classes on the loaded scene.</summary>
public class RuleTests : SceneTest
{
    /// <summary>
    /// Merging player data: counts and levels take the larger side and collections are joined, so
    /// nothing from either save is lost.
    /// </summary>
    [Fact]
    public void PlayerDataUnionTakesTheLargerCountsAndLevelsAndUnitesTheSets()
    {
        KMPlayer.Data mine = new KMPlayer.Data(true);
        // Only mine sets a coin count, so the union keeping 50 shows that an unset count on the
        // other side does not win.
        mine._coinsCount = 50;
        mine._highScore = 10;
        // Hook is UPGRADE2 here and UPGRADE1 in theirs; the union must keep the larger, UPGRADE2.
        mine._powerupUpgrades["Hook"] = KMPowerup.Level.UPGRADE2;
        mine._powerupUsages["Magnet"] = 1;
        mine._unlocks.Add("fb");
        KMPlayer.Data theirs = new KMPlayer.Data(true);
        theirs._highScore = 300;
        theirs._powerupUpgrades["Hook"] = KMPowerup.Level.UPGRADE1;
        // Magnet has an upgrade level only in theirs, so the union must gain that key rather than
        // keep only mine's keys.
        theirs._powerupUpgrades["Magnet"] = KMPowerup.Level.BASIC;
        theirs._powerupUsages["Magnet"] = 4;
        theirs._completedAchievements.Add("facebook");
        KMPlayer.Data union = mine.CreateUnion(theirs);
        Assert.Equal(50, union._coinsCount);
        Assert.Equal(300, union._highScore);
        Assert.Equal(KMPowerup.Level.UPGRADE2, union._powerupUpgrades["Hook"]);
        Assert.Equal(KMPowerup.Level.BASIC, union._powerupUpgrades["Magnet"]);
        Assert.Equal(4, union._powerupUsages["Magnet"]);
        Assert.Contains("fb", union._unlocks);
        Assert.Contains("facebook", union._completedAchievements);
    }

    /// <summary>
    /// Mission data merges field by field only when both sides are on the same set; otherwise the
    /// higher set index wins outright.
    /// </summary>
    [Fact]
    public void MissionsDataUnionKeepsTheHigherSetWholeAndMergesTheSameSet()
    {
        KMMissionsManager.Data first = new KMMissionsManager.Data(true);
        first._missionStatuses[0] = true;
        first._missionProgresses[1] = 3;
        KMMissionsManager.Data same = new KMMissionsManager.Data(true);
        same._missionStatuses[2] = true;
        same._missionProgresses[1] = 1;
        KMMissionsManager.Data merged = first.CreateUnion(same);
        // Within one set, statuses are joined per slot: mine's slot 0 and same's slot 2 give true,
        // false, true.
        Assert.Equal(new[] { true, false, true }, merged._missionStatuses);
        // Progress keeps the larger value per slot, 3 over 1.
        Assert.Equal(3, merged._missionProgresses[1]);
        KMMissionsManager.Data next = new KMMissionsManager.Data(true);
        next._setIndex = 1;
        // next is on set 1, so its data replaces first's, and first's done slot 0 is not carried
        // over.
        KMMissionsManager.Data higher = first.CreateUnion(next);
        Assert.Equal(1, higher._setIndex);
        Assert.Equal(new[] { false, false, false }, higher._missionStatuses);
        // Assigning data to the manager is expected to flow into the live mission objects, which
        // the next two asserts read back.
        KMMissionsManager.instance.data = merged;
        Assert.Equal(3, KMMissionsManager.instance.currentMissions[1].GetMissionValue(0));
        Assert.True(KMMissionsManager.instance.currentMissions[2].isDone);
    }

    [Fact]
    public void CatchingMissionsCountTheirOwnCatchesAndAMineDropsTheCaughtToys()
    {
        StartGame();
        DiveUnderWater();
        KMGameSession session = KMPlayer.instance.gameSession;
        // The query is copied with ToList so the loop runs over a fixed snapshot even if catching
        // alters the stage's coin list.
        foreach (KMCoin coin in KMStage.instance.coins.Where(c => c._type == KMCoin.Type.GOLD).Take(5).ToList())
        {
            Catch(coin);
        }
        Catch(KMStage.instance.coins.First(c => c._type == KMCoin.Type.RED));
        KMCollectCoinsMission goldMission = Object.FindObjectOfType<KMCollectCoinsMission>();
        goldMission.CheckObjectives();
        Assert.True(goldMission.isDone);
        Assert.Equal(5, goldMission.GetMissionValue(0));
        // Five gold and one red make 6 catches in the session, while the gold mission counted only
        // its own 5.
        Assert.Equal(6, session.collectedGoldCoins + session.collectedRedCoins);

        int points = session.collectedPoints;
        // Two ducks go to the duck-specific mission, and one boat is added so the any-toy mission
        // reaches 3 while the duck count stays 2.
        KMToy[] ducks = KMStage.instance.toys.Where(t => t.toyID == "duck").Take(2).ToArray();
        foreach (KMToy toy in ducks)
        {
            Catch(toy);
        }
        Catch(KMStage.instance.toys.First(t => t.toyID == "boat"));
        Assert.Equal(2, Object.FindObjectOfType<KMCollectSpecificToyMission>().GetMissionValue(0));
        Assert.Equal(3, Object.FindObjectOfType<KMCollectToysMission>().GetMissionValue(0));
        // The three toys together add 40 points, scaled by the session's toy multiplier.
        Assert.Equal(points + 40 * session.toyPointsMultiplier, session.collectedPoints);
        Assert.Equal(KMHook.MoveDirection.WaitingOnTheBottom, KMImportantObjects.instance.hook.moveDirection);

        // Catching a mine is expected to undo the toy points and empty the hook's toy holder; the
        // extra frame lets that drop take effect before the checks.
        Catch(Object.FindObjectsOfType<KMMine>().First());
        Engine.Frame();
        Assert.Equal(points, session.collectedPoints);
        Assert.Empty(KMImportantObjects.instance.hook._toysPosition.GetComponentsInChildren<KMCollectedToy>());
    }

    /// <summary>
    /// Missions that depend on play, upgrades, sharing and achievements each complete only when
    /// their own condition is met.
    /// </summary>
    [Fact]
    public void TheOtherMissionKindsFollowTheirOwnRules()
    {
        StartGame();
        KMMission playRound = KMMissionsManager.instance.currentMissions[0];
        playRound.CheckObjectives();
        Assert.True(playRound.isDone);

        KMUnlockPowerupMission unlock = Object.FindObjectOfType<KMUnlockPowerupMission>();
        unlock.CheckObjectives();
        Assert.False(unlock.isDone);
        // Adding 50 coins first gives the upgrade something to pay with; before it, the unlock
        // mission stays open.
        KMPlayer.instance.AddCoins(50);
        KMPlayer.instance.UpgradePowerUp("Magnet");
        unlock.CheckObjectives();
        Assert.True(unlock.isDone);

        KMShareScoreMission share = Object.FindObjectOfType<KMShareScoreMission>();
        // Sharing while logged out must not count; only the share after LoginIntoFB completes the
        // mission.
        KMSocialManager.instance.ShareScore(100);
        share.CheckObjectives();
        Assert.False(share.isDone);
        KMSocialManager.instance.LoginIntoFB();
        KMSocialManager.instance.ShareScore(100);
        share.CheckObjectives();
        Assert.True(share.isDone);

        KMClaimAchievementMission claim = Object.FindObjectOfType<KMClaimAchievementMission>();
        KMClaimAchievementsMission claimThree = Object.FindObjectOfType<KMClaimAchievementsMission>();
        // Two completed achievements leave both claim missions open; the third completes both,
        // even the one whose name is singular.
        KMPlayer.instance.CompleteAchievement("facebook");
        KMPlayer.instance.CompleteAchievement("light_toys");
        claim.CheckObjectives();
        claimThree.CheckObjectives();
        Assert.False(claim.isDone);
        Assert.False(claimThree.isDone);
        KMPlayer.instance.CompleteAchievement("gold_coins");
        claim.CheckObjectives();
        claimThree.CheckObjectives();
        Assert.True(claim.isDone);
        Assert.True(claimThree.isDone);
        // The expected coin total is written as its parts and evaluates to 200.
        Assert.Equal(50 - 50 + 100 + 50 + 50, KMPlayer.instance.coinsCount);
    }

    /// <summary>
    /// The score mission only counts a round in which no powerup was used.
    /// </summary>
    [Fact]
    public void TheScoreMissionCountsOnlyARoundWithoutPowerups()
    {
        StartGame();
        DiveUnderWater();
        KMScorePointsMission score = Object.FindObjectOfType<KMScorePointsMission>();
        // The target is lowered to 10 so that a single caught coin can be enough.
        score._points = 10;
        score.OnGameplayStarted();
        Catch(KMStage.instance.coins.First());
        KMPowerupManager.instance.ActivatePowerup("Shower", KMPowerup.Level.BASIC);
        score.CheckObjectives();
        Assert.False(score.isDone);
        // Calling OnGameplayStarted again starts a new tracked round without the Shower, and the
        // same check now passes.
        score.OnGameplayStarted();
        score.CheckObjectives();
        Assert.True(score.isDone);
    }

    /// <summary>
    /// The round's results are added to the player's totals once when the game-over panel appears,
    /// not again.
    /// </summary>
    [Fact]
    public void TheRoundsResultsAddToTheTotalsWithoutCountingTheRoundTwice()
    {
        StartGame();
        DiveUnderWater();
        foreach (KMCoin coin in KMStage.instance.coins.Where(c => c._type == KMCoin.Type.GOLD).Take(6).ToList())
        {
            Catch(coin);
        }
        Catch(KMStage.instance.toys.First(t => t.toyID == "duck"));
        KMGameSession session = KMPlayer.instance.gameSession;
        int goldCoins = session.collectedGoldCoins;
        // Six gold coins are moved onto the hook, but the range allows up to three more to be
        // caught along the way.
        Assert.InRange(goldCoins, 6, 9);
        PlayUntil(() => panel is KMGameOverPanel, 120);
        // The extra second lets the game-over handling finish before the totals are read.
        Do("wait 1");
        KMPlayer player = KMPlayer.instance;
        Assert.Equal(goldCoins, player.overallGCCollected);
        Assert.Equal(session.collectedLightToys, player.overallSmallToysCollected);
        // The player starts with no coins, so after one round the balance and the saved Coins pref
        // both equal the round's gold value.
        Assert.Equal(session.collectedGoldValue, player.coinsCount);
        Assert.Equal(session.totalScore, player.highScore);
        Assert.False(Object.FindObjectOfType<KMCoinsCollection>().isMet);
        Assert.Equal(session.collectedGoldValue, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void EachPowerupKindHasItsEffect()
    {
        StartGame();
        DiveUnderWater();
        KMGameSession session = KMPlayer.instance.gameSession;
        KMPowerupManager manager = KMPowerupManager.instance;
        // A fresh session starts with a descend speed of 1.5 and a maximum hook depth of 15.
        Assert.Equal(1.5f, session.descendSpeed);
        Assert.Equal(15, session.maxHookDepth);
        int multiplier = session.totalScoreMultiplier;
        manager.ActivatePowerup("Multiplier", KMPowerup.Level.UPGRADE1);
        Assert.Equal(multiplier + 2, session.totalScoreMultiplier);
        manager.ActivatePowerup("DoubleOrNothing", KMPowerup.Level.BASIC);
        // A second DoubleOrNothing leaves the toy multiplier at 2 rather than 4, and the Shower
        // then sets it back to 1.
        manager.ActivatePowerup("DoubleOrNothing", KMPowerup.Level.BASIC);
        Assert.Equal(2, session.toyPointsMultiplier);
        manager.ActivatePowerup("Shower", KMPowerup.Level.BASIC);
        Assert.Equal(1, session.toyPointsMultiplier);
        Engine.Run(1);
        // One second after the Shower, the surface is at 0.8 to three decimals.
        Assert.Equal(0.8f, KMWater.instance.WaterSurface(), 3);
        manager.ActivatePowerup("ColdWater", KMPowerup.Level.UPGRADE2);
        Assert.Equal(0, KMWater.instance.waterRisingSpeed);
        Assert.All(KMStage.instance.toys, t => Assert.False(t.hasOwnMove));
        // ColdWater stops the water and the toys' own movement with no bubbles; HotWater brings
        // the movement back with 10 bubbles; Magnet clears them and shows its sprite fully visible
        // after 0.6 s.
        Assert.Equal(0, Object.FindObjectsOfType<UITexture>().Count(t => t.name == "Bubble"));
        manager.ActivatePowerup("HotWater", KMPowerup.Level.BASIC);
        Assert.All(KMStage.instance.toys, t => Assert.True(t.hasOwnMove));
        Assert.Equal(10, Object.FindObjectsOfType<UITexture>().Count(t => t.name == "Bubble"));
        manager.ActivatePowerup("Magnet", KMPowerup.Level.BASIC);
        Engine.Run(0.6f);
        Assert.Equal(1, KMImportantObjects.instance.hook._magnetAnimation.GetComponent<UISprite>().alpha);
        Assert.Equal(0, Object.FindObjectsOfType<UITexture>().Count(t => t.name == "Bubble"));
    }

    [Fact]
    public void TheStageFillsTheWaterFromBalancingAndClearsTheLastRound()
    {
        StartGame();
        KMStage stage = KMStage.instance;
        stage.DropSomeToys();
        stage.RestartStage();
        Engine.Frame();
        // The expected toy count is three kinds of _toysInAKind each plus the thrown-down ones;
        // with 4 per kind and 2 thrown, that is 14.
        int toys = 3 * Balancing.stage._toysInAKind + Balancing.stage._toysThrownDown;
        Assert.Equal(toys, stage.toys.Count);
        // The thrown-down toys come first in the list and start above the surface at y = 0.
        Assert.All(stage.toys.Take(Balancing.stage._toysThrownDown), t => Assert.True(t.transform.position.y > 0));
        // Depth is the negated y, so each coin lies between its own minimal and maximal depth.
        Assert.All(stage.coins, c => Assert.InRange(-c.transform.position.y, c._minimalDepth, c._maximalDepth));
        Assert.Equal(3, Object.FindObjectsOfType<KMMine>().Length);
        Assert.Empty(Object.FindObjectsOfType<KMFloatingPowerup>());
        KMPlayer.instance.AddCoins(50);
        // Once Magnet is upgraded, a restarted stage holds exactly one floating powerup, and it is
        // Magnet.
        KMPlayer.instance.UpgradePowerUp("Magnet");
        stage.DropSomeToys();
        stage.RestartStage();
        Engine.Frame();
        Assert.Equal(toys, stage.toys.Count);
        Assert.Equal(3, Object.FindObjectsOfType<KMMine>().Length);
        Assert.Equal("Magnet", Object.FindObjectsOfType<KMFloatingPowerup>().Single().powerupPF._id);
    }

    [Fact]
    public void TheWaterDrainsToTheBottomAndRisesUnderTheShower()
    {
        StartGame();
        KMWater water = KMWater.instance;
        water.isDraining = true;
        Engine.Run(1);
        // After one second of draining, the surface sits one second's drain speed below zero.
        Assert.Equal(-Balancing.stage.waterDrainSpeed(), water.WaterSurface(), 3);
        Engine.Run(60);
        // Sixty more seconds take the surface to minus the full water height, where it stops.
        Assert.Equal(-Balancing.stage.totalHeightOfWater(), water.WaterSurface());
        water.ResetWater();
        water.waterRisingSpeed = 2;
        // With the time scale at 0 a second passes with no rise; at scale 1 and speed 2 the
        // surface reaches 2.
        Time.timeScale = 0;
        Engine.Run(1);
        Assert.Equal(0, water.WaterSurface());
        Time.timeScale = 1;
        Engine.Run(1);
        Assert.Equal(2, water.WaterSurface(), 3);
    }

    /// <summary>
    /// The blocker counts its disablers: input stays off after two increases and one decrease, and
    /// comes back only when the count returns to zero.
    /// </summary>
    [Fact]
    public void TheInputBlockerKeepsInputOffUntilTheLastDisablerGoes()
    {
        StartGame();
        KMUserInputBlocker.instance.IncreaseDisablers();
        KMUserInputBlocker.instance.IncreaseDisablers();
        KMUserInputBlocker.instance.DecreaseDisablers();
        Assert.False(KMPanelController.instance.isInputEnabled());
        KMUserInputBlocker.instance.DecreaseDisablers();
        Assert.True(KMPanelController.instance.isInputEnabled());
    }

    [Fact]
    public void LeaderboardScoresAreReadEveryFewSecondsOnlyWhileEnabled()
    {
        StartGame();
        int reads = 0;
        KMGameCenterManager.instance.event_KMGameCenterManager_ScoresRead += scores => reads++;
        KMGameCenterManager.instance.EnableLeaderBoardReading(true);
        // Enabling reads once at once; the next 10.1 seconds bring two more, and after disabling
        // no further reads arrive.
        Assert.Equal(1, reads);
        Engine.Run(10.1f);
        Assert.Equal(3, reads);
        KMGameCenterManager.instance.EnableLeaderBoardReading(false);
        Engine.Run(10);
        Assert.Equal(3, reads);
    }

    [Fact]
    public void APaidCoinPackAddsItsCoinsAndConfirmsThePurchase()
    {
        StartGame();
        AndroidInAppPurchaseManager.instance.SetPaysForTest(true);
        // Buying the second product with payment set to succeed adds 2500 coins and saves them in
        // the Coins pref.
        Do("tap Shop", "wait 1", "tap GetCoins", "wait 1", "tap BuyProduct#2");
        Assert.Equal(2500, KMPlayer.instance.coinsCount);
        Assert.Equal(2500, PlayerPrefs.GetInt("Coins"));
        Shows("ConfirmationText=Successful purchase! 2500 coins added.", Do("wait 1", "screen"));
        Assert.True(KMPanelController.instance.isInputEnabled());
        // The third product is expected to set the purchase multiplier bonus to 1 and to show as
        // owned.
        Do("tap BuyProduct#3", "tap ConfirmationOK", "wait 1");
        Assert.Equal(1, KMPlayer.instance.iapMultiplierBonus);
        Shows("Owned=Owned", Do("screen"));
    }

    [Fact]
    public void InTheEditorTheFakeGameCenterConnectsAndReadsScores()
    {
        Restart(editor: true);
        StartGame();
        Shows("PlayerName=editor_player", Do("wait 3", "screen"));
        KMAbstractGameCenter.Score[] read = null;
        KMGameCenterManager.instance.event_KMGameCenterManager_ScoresRead += scores => read = scores;
        KMGameCenterManager.instance.EnableLeaderBoardReading(true);
        Engine.Run(2.1f);
        Assert.Equal(100, read.Length);
        Assert.All(read, score => Assert.InRange(score._score, 1000, 9999));
    }

    [Fact]
    public void LibraryCallsReachTheServerAndDecodeItsJson()
    {
        Hashtable login = null;
        ConnectionManager.Login(answer => login = answer);
        Hashtable top = null;
        Server.Request("http://server.example/top", answer => top = answer);
        bool failed = false;
        // A request that fails must still call back, passing null.
        Server.Request("http://server.example/none", new Params(), answer => failed = answer == null);
        bool fired = false;
        // With a delay of 0 the timer fires within the run, and its object named timer is gone
        // afterwards.
        Timer.Create().Initialize("timer", 0, () => fired = true);
        KMPlayer.instance.StartCoroutine(KMLeaderboardReader.ReadScores());
        Engine.Run(0.2f);
        Assert.Equal("ok", login["result"]);
        Assert.IsType<ArrayList>(top["scores"]);
        Assert.True(failed);
        Assert.True(fired);
        Assert.Null(GameObject.Find("timer"));
        Shows("log: {\"scores\":[]}", Do("screen"));
        Hashtable table = new Hashtable { { "name", "duck" }, { "points", 10.0 }, { "list", new ArrayList { true, "a" } } };
        // A table written to JSON and read back keeps its string, its number as a double and its
        // two-item list.
        Hashtable back = table.toJson().hashtableFromJson();
        Assert.Equal("duck", back["name"]);
        Assert.Equal(10.0, back["points"]);
        Assert.Equal(2, ((ArrayList)back["list"]).Count);
        Assert.Equal(2, "[1, \"x\"]".arrayListFromJson().Count);
        // Text holding an array, or text that is not JSON, gives null rather than a table.
        Assert.Null("[1]".hashtableFromJson());
        Assert.Null("not json".hashtableFromJson());
    }
}
