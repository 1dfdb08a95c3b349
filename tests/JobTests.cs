/*
 * Plays the game end to end through the player's commands: each fact brings the scene to the main
 * menu with StartGame, sometimes after Restart, feeds taps, waits, key presses and gui edits
 * through Do, and checks the text Do returns with Shows and DoesNotShow. Alongside the screen
 * text, the tests assert on game state read from singletons such as KMPlayer.instance,
 * KMPowerupManager.instance and KMApplicationSettings.instance, and on PlayerPrefs. Several tests
 * sync with hints through Time.timeScale, which is 0 while a hint holds the game and back at 1
 * once it is tapped away. Restart reloads the game, so state meant to survive it must first reach
 * PlayerPrefs or the server.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job of ../shared/GUIDE.md, played through the player's commands on the game's scene.</summary>
public class JobTests : SceneTest
{
    [Fact]
    public void StartUpPlaysTheIntroPreparesThePanelsAndLoadsTheRemoteProfile()
    {
        // With showIntro set, the first story line and the Skip button must be up 2.5 s in, and
        // after skipping, the loading bar must appear within 1.3 s.
        Restart(showIntro: true);
        string intro = Do("wait 2.5", "screen");
        Shows("Story1=Bath time!", intro);
        Shows("buttons: Skip", intro);
        Shows("facebook: install published true", intro);
        Shows("widgets: LoadingBar", Do("tap Skip", "wait 1.3", "screen"));
        StartGame();
        string menu = Do("screen");
        Shows("== screen: MainMenuPanel", menu);
        Shows("PlayerName=player@local.test", menu);
        Shows("www: POST /login ok", menu);
        // Reaching the main menu clears showIntro; the tester's ResetPlayer, checked in its own
        // test, sets it back to true.
        Assert.False(KMApplicationSettings.instance.showIntro);
    }

    [Fact]
    public void ARoundEndsOnTheGameOverPanelWithThePointsItsCatchesGive()
    {
        // A character with fewer action clips than idle ones idles on the menu, then tosses the hook.
        KMIdleAnimationPlayer character = Object.FindObjectOfType<KMIdleAnimationPlayer>();
        character._actionHeadAnimations = character._actionHeadAnimations.Take(1).ToArray();
        character._actionBodyAnimations = character._actionBodyAnimations.Take(1).ToArray();
        StartGame();
        // Thirty seconds on the menu give the character time to play its idle and action clips
        // before the round.
        Do("wait 30");
        string round = PlayRound();
        KMGameSession session = KMPlayer.instance.gameSession;
        // At least one toy of any weight must be caught, so the points checked on the game-over
        // panel come from catches and not from an empty round.
        Assert.True(session.collectedLightToys + session.collectedMediumToys + session.collectedHeavyToys > 0);
        Shows("GameOverPanel: Points=" + session.totalScore + " | Coins=" + session.collectedGoldValue, round);
        DoesNotShow("error:", round);
        Assert.Equal(session.totalScore, KMPlayer.instance.highScore);
    }

    [Fact]
    public void HintsShowOneAtATimeAndNeverAgainOnceAccepted()
    {
        StartGame();
        Do("tap Play");
        // A hint stops time (scale 0); RunUntil waits for that, with 10 as its limit.
        RunUntil(() => Time.timeScale == 0, 10);
        string first = Do("wait 0.5", "screen");
        Shows("Tilt to avoid toys", first);
        // Only one hint at a time: the coin hint must not show beside the tilt hint.
        DoesNotShow("Collect coins", first);
        Do("tap Hint");
        // Tapping the hint lets time run again (scale 1), and the next hint stops it once more, so
        // the second hint is checked only after both changes.
        RunUntil(() => Time.timeScale == 1, 5);
        RunUntil(() => Time.timeScale == 0, 5);
        Shows("Collect coins to buy upgrades!", Do("wait 0.5", "screen"));
        PlayRound("Hint");
        // The accepted first hint is stored by its id "start"; the next round's descent must then
        // pass 3 s with no hint text on screen.
        Assert.Contains("start", KMPlayer.instance.acceptedHints);
        Do("tap PlayAgain");
        RunUntil(() => KMImportantObjects.instance.hook.moveDirection == KMHook.MoveDirection.Descend, 10);
        DoesNotShow("HintText=", Do("wait 3", "screen"));
    }

    [Fact]
    public void PauseShowsTheMenuAndItsOptionsThenResumesOrQuits()
    {
        StartGame();
        DiveUnderWater();
        string paused = Do("tap Pause", "wait 1", "screen");
        Shows("(paused)", paused);
        Shows("buttons: Resume, Options, Quit", paused);
        Shows("buttons: OptionsBack, MusicOn, SfxOn", Do("tap Options", "wait 1", "screen"));
        Shows("MusicOff", Do("tap MusicOn", "screen"));
        Shows("buttons: Resume, Options, Quit", Do("tap OptionsBack", "wait 1", "screen"));
        // The hook's height before resuming; one second after Resume it must be lower, which shows
        // the dive went on.
        float y = KMImportantObjects.instance.hook.transform.position.y;
        DoesNotShow("(paused)", Do("tap Resume", "wait 1", "screen"));
        Assert.True(KMImportantObjects.instance.hook.transform.position.y < y);
        // Escape reopens the pause menu and its Quit leads back to the main menu; the music
        // switched off in Options must stay off.
        Shows("== screen: MainMenuPanel", Do("key Escape", "wait 1", "tap Quit", "wait 2", "screen"));
        Assert.False(KMApplicationSettings.instance.isMusicEnabled);
        Do("tap Play");
        // After quitting a round, Play must still reach the gameplay panel.
        RunUntil(() => panel is KMGameplayTweenedPanel, 10);
    }

    [Fact]
    public void ACaughtPowerupCountsDownExpiresAndItsButtonUsesItUnderWater()
    {
        StartGame();
        // The free coins pay for one buy of shop item 2, the magnet in the shop test, before the
        // dive.
        Do("tap Shop", "wait 1", "tap FreeCoins", "tap 2/Buy", "tap Back", "wait 1");
        DiveUnderWater();
        KMHook hook = KMImportantObjects.instance.hook;
        // Moving the floating magnet onto the hook and running a single frame is enough for the
        // hook to catch it and make it the active powerup.
        Object.FindObjectsOfType<KMFloatingPowerup>().First(f => f.powerupPF._id == "Magnet").transform.position = hook.transform.position;
        Engine.Frame();
        Assert.Equal("Magnet", KMPowerupManager.instance.activePowerup._id);
        // The catch brings up a magnet hint that stops time; tapping it away starts the countdown
        // shown on both the timer and the magnet button.
        RunUntil(() => Time.timeScale == 0, 2);
        Shows("let the toys come to you", Do("wait 0.5", "screen"));
        string counting = Do("tap Hint", "wait 2", "screen");
        Shows("PowerupTime=00:0", counting);
        Shows("MagnetButton: Countdown=00:0", counting);
        Do("tap Magnet");
        Assert.Equal(2, KMPlayer.instance.gameSession.powerupUsages["Magnet"]);
        // PlayUntil plays on, with 12 as its limit, until the magnet expires; the timer must then
        // be gone from the screen.
        PlayUntil(() => KMPowerupManager.instance.activePowerup == null, 12);
        DoesNotShow("PowerupTime", Do("screen"));
    }

    [Fact]
    public void GameOverCountsUpSavesAndOffersAPowerupOrMoreCoins()
    {
        StartGame();
        // With Facebook logged in, the round's end posts a caption that carries the new high
        // score.
        KMSocialManager.instance.LoginIntoFB();
        string round = PlayRound();
        Shows("NewHighScore=New high score!", round);
        Shows("Multiplier=" + KMPlayer.instance.gameSession.totalScoreMultiplier, round);
        Assert.Contains(FB.posts, p => p.linkCaption == "I scored " + KMPlayer.instance.highScore + " points!");
        // The high score is also saved to PlayerPrefs under "HighScore".
        Assert.Equal(KMPlayer.instance.highScore, PlayerPrefs.GetInt("HighScore"));
        // With no coins the offer can't be bought; after 1000 coins are added, the price shown is
        // taken off the count.
        Shows("BuyMoreText=Not enough coins", Do("tap BuyOffer", "wait 1", "screen"));
        Do("tap CloseBuyMore", "wait 1");
        KMPlayer.instance.AddCoins(1000);
        int coins = KMPlayer.instance.coinsCount;
        string offer = Do("screen");
        // Reads the number after "OfferPrice=" up to the line break: a line "OfferPrice= 250"
        // gives 250.
        int price = int.Parse(offer.Split("OfferPrice=")[1].Split('\n')[0].Trim());
        Do("tap BuyOffer");
        Assert.Equal(coins - price, KMPlayer.instance.coinsCount);
    }

    [Fact]
    public void MissionsSkipForTenCoinsAndTheNextSetFollowsWhenAllAreDone()
    {
        StartGame();
        PlayRound();
        KMMission[] missions = KMMissionsManager.instance.currentMissions;
        // At least one mission must still be open after one round, so skipping has a cost to
        // check.
        int open = missions.Count(m => !m.isDone);
        Assert.True(open > 0);
        KMPlayer.instance.AddCoins(100);
        int coins = KMPlayer.instance.coinsCount;
        // Only the first three missions are visited, the size of a set here; each skip costs 10
        // coins, so two open missions take 20.
        for (int i = 0; i < 3; i++)
        {
            if (!missions[i].isDone)
            {
                Do("tap " + i + " mission/SkipMission");
                Assert.True(missions[i].isDone);
            }
        }
        Assert.Equal(coins - 10 * open, KMPlayer.instance.coinsCount);
        Do("tap PlayAgain", "wait 1");
        // With every mission done, Play Again moves on to set index 1, which is saved to
        // PlayerPrefs as well.
        Assert.Equal(1, KMMissionsManager.instance.currentMissionsSetIndex);
        Assert.Equal(1, PlayerPrefs.GetInt("MissionsSetIndex"));
        Shows("Mission=Score 300 points without power-ups", PlayRound("Hint"));
    }

    [Fact]
    public void AMetAchievementPopsUpAndItsRewardIsCollected()
    {
        StartGame();
        KMSocialManager.instance.LoginIntoFB();
        KMPlayer.instance.AddCoins(100);
        // Buying item 0, the hook upgrade, with exactly 100 coins meets strong_hook and leaves the
        // count at 0, so the upgrade costs 100.
        Do("tap Shop", "wait 1", "tap 0/Buy");
        Shows("AchievementName=Stronger", Do("wait 5", "screen"));
        string list = Do("key Escape", "wait 1", "tap Achievements", "wait 1", "screen");
        Shows("1 strong_hook: Name=Stronger", list);
        Assert.Equal(0, KMPlayer.instance.coinsCount);
        Do("tap 1 strong_hook/Collect");
        // Collecting the reward pays 100, bringing the coins from 0 back to 100.
        Assert.Equal(100, KMPlayer.instance.coinsCount);
        Assert.Contains("strong_hook", KMPlayer.instance.completedAchievements);
        // The achievement is listed at index 1 before collecting and at 0 after, so collecting
        // changes its place in the list.
        Shows("0 strong_hook: Name=Stronger | Description=Upgrade the hook: done!", Do("screen"));
        Assert.Contains(FB.posts, p => p.linkName == "Stronger");
    }

    [Fact]
    public void TheShopBuysUpgradesAndMaxesPowerupsWithCoins()
    {
        StartGame();
        Shows("BuyMoreText=Not enough coins", Do("tap Shop", "wait 1", "tap 2/Buy", "wait 1", "screen"));
        Do("tap CloseBuyMore", "wait 1", "tap FreeCoins");
        // FreeCoins takes the count from 0 to 100000.
        Assert.Equal(100000, KMPlayer.instance.coinsCount);
        Do("tap 2/Buy", "tap 2/Buy");
        // Two buys of item 2 cost 50 and then 100, leaving 99850 and the magnet at UPGRADE1; a
        // third buy maxes it and hides its Buy button.
        Assert.Equal(100000 - 50 - 100, KMPlayer.instance.coinsCount);
        Assert.Equal(KMPowerup.Level.UPGRADE1, KMPlayer.instance.PowerupLevel("Magnet"));
        string maxed = Do("tap 2/Buy", "screen");
        Shows("2: Name=Super magnet | Description=Super magnet: magnet power-up | Maxed=MAXED", maxed);
        Shows("no visible button 2/Buy", Do("tap 2/Buy"));
        // ResetPlayer in the tester takes the coins away, so after two Escapes back to the menu
        // the same buy fails again.
        Do("tap Back", "wait 1", "tap Settings", "wait 1", "tap Tester", "wait 1.5", "tap ResetPlayer", "key Escape", "wait 1", "key Escape", "wait 1");
        Shows("BuyMoreText=Not enough coins", Do("tap Shop", "wait 1", "tap 2/Buy", "wait 1", "screen"));
        Do("tap CloseBuyMore", "wait 1");
        string tabs = Do("tap PowerUpsTab", "screen");
        Shows("UpgradesTab off, PowerUpsTab on", tabs);
        Shows("PowerUpsText=", tabs);
        DoesNotShow("HookText=", tabs);
    }

    [Fact]
    public void GetCoinsListsTheStoreWhileConnectedAndAnUnpaidPurchaseChangesNothing()
    {
        StartGame();
        string store = Do("tap Shop", "wait 1", "tap GetCoins", "wait 1", "screen");
        Shows("ProductName=coins_small", store);
        Shows("buttons: Back, Logout, BuyProduct", store);
        string bought = Do("tap BuyProduct#1", "wait 1", "screen");
        Shows("dialog: Purchase canceled", bought);
        DoesNotShow("Successful purchase", bought);
        // A canceled purchase leaves the coins at 0.
        Assert.Equal(0, KMPlayer.instance.coinsCount);
        // Logging out replaces the product list with the connect message.
        string disconnected = Do("tap Logout", "wait 1", "screen");
        Shows("Info=Connect to Google Play to buy coins.", disconnected);
        DoesNotShow("ProductName", disconnected);
    }

    [Fact]
    public void TheLeaderboardShowsThePublishedHighScoreWhileConnected()
    {
        StartGame();
        PlayRound();
        string board = Do("tap Back", "wait 1", "tap Leaderboard", "wait 1", "screen");
        // Record 000 must hold the high score just published, at position 1.
        Shows("record 000: Position=1 | Name=Local Player | Score=" + KMPlayer.instance.highScore, board);
        string loggedOut = Do("tap Logout", "wait 1", "screen");
        Shows("Login: Info=Connect to Google Play to see the best players.", loggedOut);
        DoesNotShow("record 000", loggedOut);
        // Connecting again brings the player's name back on the board.
        Shows("Name=Local Player", Do("tap Connect", "wait 1", "screen"));
    }

    [Fact]
    public void StatisticsShowTheRoundsCollected()
    {
        StartGame();
        PlayRound();
        KMPlayer player = KMPlayer.instance;
        Shows("StatisticsPanel: HighScore=" + player.highScore + " | MostCoins=" + player.mostCoinsCollected + " | MostToys=" + player.mostToysCollected
            + " | GoldCoins=" + player.overallGCCollected + " | ZallevikCoins=" + player.overallKCCollected + " | SmallToys=" + player.overallSmallToysCollected,
            Do("tap Back", "wait 1", "tap Statistics", "wait 1", "screen"));
        // The round must have caught a toy, so the toy figures on the panel are not all zero.
        Assert.True(player.mostToysCollected > 0);
    }

    [Fact]
    public void OptionsAreKeptAndTheMusicFollowsThem()
    {
        StartGame();
        Do("tap Settings", "wait 1", "tap Options", "wait 1", "tap MusicOn", "tap SfxOn");
        // Restart reloads the game, so the music and sound switched off in Options must survive it
        // through saved state.
        Restart();
        StartGame();
        Assert.False(KMApplicationSettings.instance.isMusicEnabled);
        Assert.False(KMApplicationSettings.instance.isSFXEnabled);
        string menu = Do("screen");
        Shows("sound: MainMenuMusic (muted)", menu);
        Shows("sound: UnderwaterAmbient (muted)", menu);
        // Both options now show their Off buttons.
        Shows("buttons: Back, MusicOff, SfxOff", Do("tap Settings", "wait 1", "tap Options", "wait 1", "screen"));
    }

    [Fact]
    public void TheToyChestClaimsCollectedToysAndPaysThePictureOnce()
    {
        // Three collected picture pieces are saved to PlayerPrefs before Restart, so the game
        // loads them as claimed toys.
        PlayerPrefs.SetInt("ImageChallengeCollectedToys", 3);
        PlayerPrefs.SetString("ImageChallengeCollectedToyID0", "piece_sun");
        PlayerPrefs.SetString("ImageChallengeCollectedToyID1", "piece_boat");
        PlayerPrefs.SetString("ImageChallengeCollectedToyID2", "piece_fish");
        PlayerPrefs.Save();
        Restart();
        StartGame();
        string chest = Do("tap ToyChest", "wait 1.5", "screen");
        Assert.Equal(3, KMPlayer.instance.imageChallenge.claimedSpecialToys.Count);
        Shows("buttons: Back, ClaimReward", chest);
        DoesNotShow("Hint=", chest);
        Shows("Completed=Picture completed!", Do("tap ClaimReward", "screen"));
        // Claiming the completed picture pays 500 coins once; its button is then gone, so a second
        // claim can't pay again.
        Assert.Equal(500, KMPlayer.instance.coinsCount);
        Shows("no visible button ClaimReward", Do("tap ClaimReward"));
    }

    [Fact]
    public void FacebookLogsInAndOutWithAConfirmationAndTheTestWindow()
    {
        StartGame();
        string panel = Do("tap Settings", "wait 1", "tap Social", "wait 1", "tap Facebook", "wait 1", "screen");
        Shows("buttons: Back, FacebookLogin", panel);
        Shows("label: not connected to FB", panel);
        Shows("buttons: Back, FacebookLogout", Do("tap FacebookLogin", "wait 1.5", "screen"));
        // Logging in unlocks "fb".
        Assert.True(KMPlayer.instance.IsUnlocked("fb"));
        Shows("LogoutQuestion=Log out from Facebook?", Do("tap FacebookLogout", "wait 1", "screen"));
        string loggedOut = Do("tap LogoutYes", "wait 1.5", "screen");
        Shows("buttons: Back, FacebookLogin", loggedOut);
        Shows("facebook: logged out", loggedOut);
        Shows("label: connected to FB", Do("gui connect to fb", "wait 1.5", "screen"));
    }

    [Fact]
    public void TheRateUsWindowShowsAfterFiveGamesWhileConnected()
    {
        StartGame();
        PlayRound();
        // The first round plus four with PlayAgain make five games, after which the rate-us window
        // shows on the main menu.
        for (int round = 1; round < 5; round++)
        {
            PlayRound("PlayAgain");
        }
        string menu = Do("tap Back", "wait 1.5", "screen");
        Shows("RateUsText=Enjoying the game? Rate it!", menu);
        Shows("url: https://play.google.com/store/apps/details?id=com.example.kmbathtub", Do("tap RateUs", "wait 1", "screen"));
        // Tapping RateUs opens the store page and unlocks "game_rated".
        Assert.True(KMPlayer.instance.IsUnlocked("game_rated"));
    }

    [Fact]
    public void ProgressIsSavedLocallyAndRemotelyAndMergedAsAUnion()
    {
        StartGame();
        KMPlayer.instance.AddCoins(100);
        PlayRound();
        int highScore = KMPlayer.instance.highScore;
        // Deleting the local prefs file leaves the high score only on the server, while the unlock
        // made before StartGame exists only locally; both must be present after the start, so the
        // two sets of progress are merged.
        File.Delete(_prefsPath);
        Restart();
        KMPlayer.instance.Unlock("local_only");
        StartGame();
        Assert.Equal(highScore, KMPlayer.instance.highScore);
        Assert.True(KMPlayer.instance.IsUnlocked("local_only"));
        Shows("ShopCoins=" + KMPlayer.instance.coinsCount, Do("tap Shop", "wait 1", "screen"));
        Shows("== screen: MainMenuPanel", Do("key Escape", "wait 1", "screen"));
        // Escape on the main menu quits the game.
        Shows("the game quit", Do("key Escape"));
        Restart();
        Assert.Equal(highScore, PlayerPrefs.GetInt("HighScore"));
        // After the next Restart the prefs hold the high score and one unlock.
        Assert.Equal(1, PlayerPrefs.GetInt("UnlocksCount"));
    }

    [Fact]
    public void TheTesterPanelEditsTheStageAndTheHookAndResetsThePlayer()
    {
        StartGame();
        KMPlayer.instance.AddCoins(500);
        // The tester's gui fields set the stage width to 12, the basic hook's toy capacity to 7
        // and the height of one water zone to 20; Apply puts them into effect.
        Do("tap Settings", "wait 1", "tap Tester", "wait 1.5", "gui stage width=12", "gui Hook:Basic hook/Toys capacity:=7", "gui height of single water zone=20", "tap Apply");
        Assert.Equal(12, Balancing.stage._widthOfStage);
        Assert.Equal(7, ((KMHookPowerup)KMPowerupManager.instance.powerupPF("Hook"))._maxCapacities[0]);
        // The stage bottom moves to minus the total water height: a total of 60 would put it at y
        // = -60.
        Assert.Equal(-Balancing.stage.totalHeightOfWater(), KMStage.instance._bottomTransform.position.y);
        Shows("label: FPS: ", Do("tap ShowFPS", "wait 1", "screen"));
        Shows("www: POST /updateuserdata ok", Do("tap SavePlayer", "screen"));
        Do("tap ResetPlayer");
        Assert.Equal(0, KMPlayer.instance.coinsCount);
        Assert.True(KMApplicationSettings.instance.showIntro);
        // Resetting the server data publishes a high score of 0.
        Shows("game services: score high_scores 0", Do("tap ResetServerData", "screen"));
    }

    [Fact]
    public void SettingsPagesOpenAndCloseAndCreditsOpenTheMailLink()
    {
        StartGame();
        Do("tap Settings", "wait 1");
        // Each settings page must open by its button and return to the settings panel on Back.
        foreach (string page in new[] { "Credits", "PrivacyPolicy", "TermsOfUse", "Social", "Options" })
        {
            Shows("== screen: " + page + "Panel", Do("tap " + page, "wait 1", "screen"));
            Shows("== screen: SettingsPanel", Do("tap Back", "wait 1", "screen"));
        }
        Shows("url: mailto:appinfo@studio.example", Do("tap Credits", "wait 1", "tap SendMail", "screen"));
    }

    [Fact]
    public void MusicAndAmbienceFollowTheHook()
    {
        StartGame();
        Do("screen");
        DiveUnderWater();
        Shows("sound: DivingMusic", Do("wait 2", "screen"));
        Assert.True(Object.FindObjectOfType<KMMusicPlayer>()._underwaterAmbient.volume > 0);
        // Waits, with 30 as the limit, until the hook ascends or a hint stops time, then plays the
        // round on to its end.
        RunUntil(() => KMImportantObjects.instance.hook.moveDirection == KMHook.MoveDirection.Ascend || Time.timeScale == 0, 30);
        string up = PlayRound("Hint");
        Shows("sound: AscendingMusic", up);
        Shows("sound: MainMenuMusic", up);
    }
}
