using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Prime31;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the example does and reads what the game logs.
public class ControllerTests : IDisposable
{
    /// <summary>
    /// Board ids in the order Program assigns androidHighScore, androidTotalKills and
    /// androidTotalScore, so index 0 is high score, 1 is kills and 2 is total score.
    /// </summary>
    static readonly string[] Boards = { "leaderboard-high-score", "leaderboard-total-kills", "leaderboard-total-score" };
    /// <summary>
    /// Kept so Dispose can put the real console back after capturing output.
    /// </summary>
    readonly TextWriter console = Console.Out;
    /// <summary>
    /// Debug.Log writes to Console, and the constructor redirects Console here, so everything the
    /// game logs can be searched.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public ControllerTests()
    {
        Console.SetOut(log);
        // DeleteAll empties the in-memory entries. The PlayerPrefs file is read only once, when
        // the entries are first used, and is rewritten only by Save, so saved values from earlier
        // runs are not seen again.
        PlayerPrefs.DeleteAll();
        NotificationServices.CancelAllLocalNotifications();
    }

    public void Dispose()
    {
        // Removes every object, including the services' kept ones, so nothing carries over to the
        // next test.
        GameLoop.Quit();
        Console.SetOut(console);
    }

    static Controller StartGame(RuntimePlatform platform, Action<Controller> inspector = null)
    {
        // Quit destroys the services' kept objects. Their static instance then tests false through
        // the engine's bool operator, so the next SharedController or Shared call builds a fresh
        // service with default fields.
        GameLoop.Quit();
        Application.platform = platform;
        return Program.LoadMainMenuScene(inspector);
    }

    /// <summary>
    /// Counts literal occurrences in everything logged during this test. Escape keeps characters
    /// such as '.' from acting as regex syntax.
    /// </summary>
    int Count(string text) { return Regex.Matches(log.ToString(), Regex.Escape(text)).Count; }

    /// <summary>
    /// Names of all of GPGManager's public events, so the wiring checks cover any event added
    /// there.
    /// </summary>
    static IEnumerable<string> PlayGamesEvents() { return typeof(GPGManager).GetEvents().Select(e => e.Name); }

    // The handlers subscribed to an event: a type's static event, or an object's.
    static Delegate Handlers(object target, string eventName)
    {
        var type = target as Type;
        // C# keeps a field-like event in a private field of the same name, so reading it gives the
        // combined handlers, or null when none are subscribed. A Type target means a static event,
        // which is read with a null instance.
        var field = (type ?? target.GetType()).GetField(eventName, BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic);
        return (Delegate)field.GetValue(type == null ? target : null);
    }

    // Real seconds: the energy clock counts whole seconds since the last stamp.
    static void WaitUntilTimeDiff(Controller controller, int seconds)
    {
        while (controller.GetTimeDiff() < seconds) Thread.Sleep(10);
    }

    [Fact]
    public void Start_KeepsOnePersistentControllerAndWiresPlayGamesWhileEnabled()
    {
        var controller = StartGame(RuntimePlatform.Android);
        // A single frame runs Start on every active behaviour, after which the controller must be
        // the shared one and every event must have a handler.
        GameLoop.Frame(0.1f);
        Assert.Same(controller, Controller.SharedController());
        Assert.All(PlayGamesEvents(), e => Assert.NotNull(Handlers(typeof(GPGManager), e)));

        // Loading the scene again builds a second Controller. The first survives the load only if
        // it was kept across loads, and the newcomer is expected to be gone after the next frame.
        var copy = Program.LoadMainMenuScene();
        GameLoop.Frame(0.1f);
        // This uses the engine's == operator, which is true for a destroyed object, so it checks
        // destruction rather than a null reference.
        Assert.True(copy == null);
        Assert.True(controller != null);
        Assert.Same(controller, Controller.SharedController());

        // The object is removed at the end of the frame. Since the engine sends OnDisable but
        // never OnDestroy, clearing the handlers must happen on disable.
        UnityEngine.Object.Destroy(controller.gameObject);
        GameLoop.Frame(0.1f);
        Assert.All(PlayGamesEvents(), e => Assert.Null(Handlers(typeof(GPGManager), e)));
    }

    [Fact]
    public void Start_OnIPhoneSignsInToGameCenterAfterAFifthOfASecondAndSetsUpTheRefillAfterASecond()
    {
        StartGame(RuntimePlatform.IPhonePlayer);
        // Run(0.1f) is 3 frames of 1/30 s, before the sign-in that is due at a fifth of a second;
        // Run(0.2f) brings the total to 9 frames (0.3 s), past it.
        GameLoop.Run(0.1f);
        Assert.False(KTGameCenter.SharedCenter().authenticated);
        GameLoop.Run(0.2f);
        Assert.True(KTGameCenter.SharedCenter().authenticated);
        // No product is set up at 0.3 s. After Run(0.8f), 1.1 s in all, only the free refill id
        // is, and on iPhone no Play Games handler is attached.
        Assert.Empty(KTInApp.SharedController().products);
        GameLoop.Run(0.8f);
        Assert.Equal(new[] { "energy-refill-free" }, KTInApp.SharedController().products.Keys);
        Assert.All(PlayGamesEvents(), e => Assert.Null(Handlers(typeof(GPGManager), e)));
    }

    [Theory]
    [InlineData(false, false, 480, "android-energy-refill-free")]
    [InlineData(true, false, 360, "android-energy-refill-pro")]
    [InlineData(false, true, 360, "android-energy-refill-pro")]
    public void Edition_PicksRefillTimeAndProductId_AmazonAsPro(bool pro, bool amazon, int refillTime, string productId)
    {
        // Amazon counts as pro: either flag gives 360 s and the pro product, and neither gives 480
        // s and the free product.
        var controller = StartGame(RuntimePlatform.Android, c => { c.isProVersion = pro; c.isAmazon = amazon; });
        Assert.Equal(refillTime, controller.refillTime);
        Assert.Equal(productId, Controller.energyRefillId);
    }

    [Fact]
    public void SignIn_OnAndroidRunsTheLeaderboardChainOnce_HighScoreThenKillsThenTotalScore()
    {
        StartGame(RuntimePlatform.Android);
        // Seeding all three boards makes each LoadScores answer carry one score, logged in
        // GPGScore.ToString's "board: player ..." form.
        foreach (var board in Boards) GPGManager.Shared().scores[board] = 100;
        GameLoop.Run(0.1f);
        // Nothing is logged within 0.1 s; within 3 s more there must be exactly one sign-in answer
        // followed by three score loads.
        Assert.Equal(0, Count("authenticationSucceededEvent"));
        GameLoop.Run(3);
        Assert.Equal(1, Count("authenticationSucceededEvent: local-player"));
        Assert.Equal(3, Count("loadScoresSucceededEvent"));
        // The positions must increase, so high score loads first, kills second and total score
        // last. Requiring 0 < positions[0] also rules out a missing line, which would give -1.
        var positions = Boards.Select(b => log.ToString().IndexOf(b + ": player")).ToArray();
        Assert.True(0 < positions[0] && positions[0] < positions[1] && positions[1] < positions[2]);
    }

    [Fact]
    public void SignIn_NoChainWithoutAHighScoreBoard_AndNoPlayGamesOnAmazon()
    {
        // With an empty high-score id, sign-in still succeeds once but no board is loaded.
        StartGame(RuntimePlatform.Android, c => c.androidHighScore = "");
        GameLoop.Run(1);
        Assert.Equal(1, Count("authenticationSucceededEvent"));
        Assert.Equal(0, Count("loadScoresSucceededEvent"));

        // Count covers the whole log, so the 1 after this second game is still the first game's
        // sign-in. The Amazon edition adds none, and its kills and scores reach no Play Games
        // achievement.
        var controller = StartGame(RuntimePlatform.Android, c => c.isAmazon = true);
        GameLoop.Run(1);
        controller.SetTotalKills(5);
        controller.SetTotalScore(150000);
        GameLoop.Run(1);
        Assert.Equal(1, Count("authenticationSucceededEvent"));
        Assert.Empty(GPGManager.Shared().achievementSteps);
        Assert.Empty(GPGManager.Shared().unlockedAchievements);
    }

    [Fact]
    public void SignIn_IsRetriedOnceAndOnlyAfterAnUnknownError()
    {
        StartGame(RuntimePlatform.Android);
        GPGManager.Shared().authenticationError = "Network error";
        // A network error gives one failure. "Unknown error" then brings the log's total to 3: the
        // first game's 1 plus 2 here, which are the attempt and one retry.
        GameLoop.Run(1);
        Assert.Equal(1, Count("authenticationFailedEvent"));

        StartGame(RuntimePlatform.Android);
        GPGManager.Shared().authenticationError = "Unknown error";
        GameLoop.Run(1);
        Assert.Equal(3, Count("authenticationFailedEvent"));
    }

    [Fact]
    public void Leaderboards_RanksReachGameCenterAndTheOpenScreen_AndThisRunIsAddedToTheTotals()
    {
        StartGame(RuntimePlatform.Android);
        var service = GPGManager.Shared();
        // High score 1200 and kills 40 are seeded and the total-score board is left empty. The
        // expected ranks 1, 1 and 0 show that a board with no value leaves its rank at 0.
        service.scores[Boards[0]] = 1200;
        service.scores[Boards[1]] = 40;
        GameLoop.Run(1);
        var center = KTGameCenter.SharedCenter();
        Assert.Equal(new[] { 1, 1, 0 }, new[] { center.highScoreRank, center.killingsRank, center.totalScoreRank });
        // The open menu's ranks must be refreshed too, and with no finished run pending, kills
        // stay at 40.
        Assert.Equal(1, GameObject.Find("MainMenu").GetComponent<MainMenuScript>().killingsRank);
        Assert.Equal(40, service.scores[Boards[1]]);

        // A finished run of 10 kills and 500 points is marked, and the chain is restarted on the
        // current board. The expected 50 is 40 held plus 10, and 500 is 0 held plus 500, after
        // which shouldAdd is cleared.
        Controller.shouldAdd = true;
        Controller.killingsScore = 10;
        Controller.totalScore = 500;
        PlayGameServices.loadScoresForLeaderboard(Controller.currentLeaderboardId, GPGLeaderboardTimeScope.AllTime, false, false);
        GameLoop.Run(1);
        Assert.Equal(50, service.scores[Boards[1]]);
        Assert.Equal(500, service.scores[Boards[2]]);
        Assert.False(Controller.shouldAdd);

        // Loading ProfileScene destroys the menu, so a profile screen receives the ranks.
        // Total-score rank is now 1 because that board has a value, and kills stay at 50 because
        // shouldAdd is off.
        Application.LoadLevel("ProfileScene");
        var profile = new GameObject("Profile").AddComponent<ProfileScript>();
        PlayGameServices.loadScoresForLeaderboard(Controller.currentLeaderboardId, GPGLeaderboardTimeScope.AllTime, false, false);
        GameLoop.Run(1);
        Assert.Equal(1, profile.totalScoreRank);
        Assert.Equal(50, service.scores[Boards[1]]);
    }

    [Fact]
    public void PlayGamesEvents_AreEachLoggedWithWhatTheServiceReports()
    {
        StartGame(RuntimePlatform.Android);
        GameLoop.Run(1);
        var otherScore = new GPGScore { playerId = "other-player", leaderboardId = "some-board", rank = 2, value = 5 };
        // Builds an argument for each parameter type: "detail" for strings, 7 for ints, true for
        // bools, another player's score for the list, and a one-entry "rank" dictionary for the
        // only remaining type, the report dictionary.
        Func<Type, object> sample = t => t == typeof(string) ? "detail" : t == typeof(int) ? 7 : t == typeof(bool) ? true
            : t == typeof(List<GPGScore>) ? new List<GPGScore> { otherScore } : (object)new Dictionary<string, object> { { "rank", 3 } };
        foreach (var e in typeof(GPGManager).GetEvents()) {
            // Only the text logged by this single invocation is searched for the event's name.
            int start = log.ToString().Length;
            var args = e.EventHandlerType.GetMethod("Invoke").GetParameters().Select(p => sample(p.ParameterType)).ToArray();
            Handlers(typeof(GPGManager), e.Name).DynamicInvoke(args);
            Assert.Contains(e.Name, log.ToString().Substring(start));
        }
        // The dictionary and the score list must be logged item by item, in the "key: value" form
        // of Utils.logObject and the form of GPGScore.ToString.
        Assert.Contains("rank: 3", log.ToString());
        Assert.Contains("some-board: player other-player, rank 2, value 5", log.ToString());
    }

    [Fact]
    public void Scores_KeepTheBestAndTheLevelFollowsTheTotal()
    {
        var controller = StartGame(RuntimePlatform.Android);
        // A new game is level 1, and a total of 2500 must give level 3.
        Assert.Equal(1, controller.GetLevel());
        // Both setters report whether the value was taken: 300 does not beat a high score of 500,
        // and an equal score of 700 is refused.
        Assert.True(controller.SetHighScore(500));
        Assert.False(controller.SetHighScore(300));
        Assert.Equal(500, controller.GetHighScore());
        Assert.True(controller.SetScore(700));
        Assert.False(controller.SetScore(700));
        Assert.Equal(700, controller.GetScore());
        controller.SetTotalScore(2500);
        Assert.Equal(3, controller.GetLevel());
    }

    [Fact]
    public void Totals_AddUpAndAwardKillAchievementsOnGameCenterAndPlayGames()
    {
        var controller = StartGame(RuntimePlatform.Android);
        var center = KTGameCenter.SharedCenter();
        // Totals accumulate. The first 60 awards nothing; 60 more make 120, passing 100, and
        // smash100 is awarded once; 400 more make 520, and smash500 is added.
        controller.SetTotalKills(60);
        Assert.Empty(center.achievements);
        controller.SetTotalKills(60);
        Assert.Equal(120, controller.GetTotalKills());
        Assert.Single(center.achievements.Keys, k => k.EndsWith("smash100"));
        controller.SetTotalKills(400);
        Assert.Contains(center.achievements.Keys, k => k.EndsWith("smash500"));
        // Kills feed two incremental Play Games achievements, one entry each.
        Assert.Equal(2, GPGManager.Shared().achievementSteps.Count);
        controller.SetTotalScore(300);
        controller.SetTotalScore(200);
        Assert.Equal(500, controller.GetTotalScore());
        // From a new game, passing 4 must read back 5, and passing 0 must read back 1.
        controller.SetTotalRainmaker(4);
        Assert.Equal(5, controller.GetTotalRainmaker());
        controller.SetTotalSnowman(0);
        Assert.Equal(1, controller.GetTotalSnowman());
    }

    [Fact]
    public void Energy_StartsAtEight_SpendsOne_IsRefusedAtZeroAndCappedAtEight()
    {
        var controller = StartGame(RuntimePlatform.Android);
        Assert.Equal(8, controller.GetEnergyCount());
        Assert.True(controller.DecreaseEnergy());
        Assert.Equal(7, controller.GetEnergyCount());
        controller.SetCustomEnergy(0);
        Assert.False(controller.DecreaseEnergy());
        Assert.Equal(0, controller.GetEnergyCount());
        // A value above the cap reads back as 8.
        controller.SetCustomEnergy(20);
        Assert.Equal(8, controller.GetEnergyCount());
    }

    [Fact]
    public void Energy_RefillsOnePointPerRefillTimeAndNeverAboveEight()
    {
        var controller = StartGame(RuntimePlatform.Android);
        // Refilling every second keeps the real wait short. After 2 whole seconds, 5 + 2 = 7;
        // after at least 2 more, the count reads 8, the cap, not 9.
        controller.refillTime = 1;
        controller.SetCustomEnergy(5);
        WaitUntilTimeDiff(controller, 2);
        Assert.Equal(7, controller.GetEnergyCount());
        WaitUntilTimeDiff(controller, 2);
        Assert.Equal(8, controller.GetEnergyCount());
    }

    [Fact]
    public void Purchase_OfTheRefillFillsEnergyOnlyWhenPaid_AndRefreshesTheOpenScene()
    {
        var controller = StartGame(RuntimePlatform.IPhonePlayer);
        // Waiting 1.1 s lets the iPhone game set up the free refill product, as the start test
        // shows.
        GameLoop.Run(1.1f);
        var menu = GameObject.Find("MainMenu").GetComponent<MainMenuScript>();
        controller.SetCustomEnergy(3);
        // With paymentAccepted off, the purchase fails. The log carries the "not paid: " message,
        // and energy stays at 3.
        controller.PurchaseEnergy();
        Assert.Contains("purchase failed with error not paid: energy-refill-free", log.ToString());
        Assert.Equal(3, controller.GetEnergyCount());

        var inApp = KTInApp.SharedController();
        // A paid purchase fills energy to 8, and the open menu's copy is expected to follow.
        inApp.paymentAccepted = true;
        controller.PurchaseEnergy();
        Assert.Equal(8, menu.energy);

        // Gameplay scene 1 replaces the menu. A GameController added there becomes the shared one
        // in Awake and is expected to receive the refilled value instead.
        controller.StartGamePlay(1);
        var game = new GameObject("GameController").AddComponent<GameController>();
        controller.SetCustomEnergy(1);
        controller.PurchaseEnergy();
        Assert.Equal(8, game.energy);

        // The restore events are raised by hand because KTInApp here has no call that raises them,
        // and each handler must log its argument.
        Handlers(inApp, "KTRestorePurchaseFailed").DynamicInvoke("cancelled");
        Handlers(inApp, "KTRestorePurchaseSuccessful").DynamicInvoke("energy-refill-free");
        Assert.Contains("restore failed with error cancelled", log.ToString());
        Assert.Contains("restore success of energy-refill-free", log.ToString());
    }

    [Fact]
    public void Levels_UnlockOneAtATime()
    {
        var controller = StartGame(RuntimePlatform.Android);
        // Levels 2 to 5 each start locked and open after UnlockLevel.
        for (int level = 2; level <= 5; level++) {
            Assert.False(controller.IsLevelUnlocked(level));
            controller.UnlockLevel(level);
            Assert.True(controller.IsLevelUnlocked(level));
        }
    }

    [Fact]
    public void Missions_UnlockForTheCurrentEnvironment_AndStarsAreNeverLowered()
    {
        var controller = StartGame(RuntimePlatform.Android);
        // In environment 2, mission 1 counts as open, and mission 3 does not until
        // UnlockMission(3). The unlock belongs to that environment, so mission 3 of environment 3
        // stays locked.
        controller.envNumber = 2;
        controller.missionNumber = 3;
        Assert.True(controller.IsMissionUnlocked(1));
        Assert.False(controller.IsMissionUnlocked(3));
        controller.UnlockMission(3);
        Assert.True(controller.IsMissionUnlocked(3));
        controller.envNumber = 3;
        Assert.False(controller.IsMissionUnlocked(3));

        // SetStars applies to the current mission, number 3: setting 2 then 1 keeps 2, and 3
        // raises it; mission 4 has no stars.
        controller.SetStars(2);
        controller.SetStars(1);
        Assert.Equal(2, controller.GetStars(3));
        controller.SetStars(3);
        Assert.Equal(3, controller.GetStars(3));
        Assert.Equal(0, controller.GetStars(4));
    }

    [Fact]
    public void Missions_CountIsTheNumberThePlayerIsTold()
    {
        var controller = StartGame(RuntimePlatform.Android);
        for (controller.envNumber = 1; controller.envNumber <= 6; controller.envNumber++)
            for (controller.missionNumber = 1; controller.missionNumber <= 12; controller.missionNumber++) {
                // The first number on the text's second line must equal GetMissionCount, checked
                // for 6 environments × 12 missions, 72 cases.
                var goal = controller.GetMissionInfo().Split('\n')[1];
                Assert.Equal(Regex.Match(goal, @"\d+").Value, controller.GetMissionCount().ToString());
            }
    }

    [Theory]
    [InlineData(false, 1, 180)]
    [InlineData(false, 2, 60)]
    [InlineData(true, 1, 240)]
    public void Missions_TimeByEditionAndEnvironment(bool pro, int environment, int seconds)
    {
        // Free edition gives 180 s in environment 1 and 60 s in environment 2; pro gives 240 s in
        // environment 1.
        var controller = StartGame(RuntimePlatform.Android, c => c.isProVersion = pro);
        controller.envNumber = environment;
        Assert.Equal(seconds, controller.GetMissionTime());
    }

    [Fact]
    public void Window_IsCreatedFromItsPrefabUnderTheCenterAnchor()
    {
        var controller = StartGame(RuntimePlatform.Android);
        // The window must be named Window plus the given number and be active (Find skips inactive
        // objects). It must carry the requested type, hang under the CenterAnchor that Program
        // creates, and be scaled to 1.3.
        controller.CreateWindow(Window.WindowType.kVideoAd, 2);
        var window = GameObject.Find("Window2").GetComponent<Window>();
        Assert.Equal(Window.WindowType.kVideoAd, window.type);
        Assert.Same(GameObject.FindWithTag("CenterAnchor").transform, window.transform.parent);
        Assert.Equal(1.3f, window.transform.localScale.x);
    }

    [Fact]
    public void Ads_EveryFifthCallShowsTheVideoWindow_TheOthersAnInterstitial_FreeEditionOnly()
    {
        var controller = StartGame(RuntimePlatform.Android);
        // After the first call there is no window at 0.4 s (12 frames), but there is one by 0.6 s
        // (18 frames). That window is destroyed so a later Find sees only a new one.
        controller.CheckForChartboostVideo();
        GameLoop.Run(0.4f);
        Assert.True(GameObject.Find("Window2") == null);
        GameLoop.Run(0.2f);
        UnityEngine.Object.Destroy(GameObject.Find("Window2"));
        // Calls 1 and 6 open the video window, and calls 2 to 5 each show one interstitial, 4 in
        // all.
        for (int call = 2; call <= 6; call++) {
            controller.CheckForChartboostVideo();
            GameLoop.Run(0.6f);
        }
        Assert.Equal(4, AdManager.SharedController().interstitialsShown);
        Assert.Equal(Window.WindowType.kVideoAd, GameObject.Find("Window2").GetComponent<Window>().type);

        // A pro game shows neither. Its AdManager is a fresh one, because StartGame quit the last
        // game, so the count starts at 0.
        controller = StartGame(RuntimePlatform.Android, c => c.isProVersion = true);
        controller.CheckForChartboostVideo();
        GameLoop.Run(0.6f);
        Assert.True(GameObject.Find("Window2") == null);
        Assert.Equal(0, AdManager.SharedController().interstitialsShown);
    }

    [Fact]
    public void Videos_AreMarkedWatchedOneByOne()
    {
        var controller = StartGame(RuntimePlatform.Android);
        controller.SetVideoWatched(3);
        Assert.True(controller.isVideoWatched(3));
        Assert.False(controller.isVideoWatched(4));
    }

    [Fact]
    public void Rider_IsKept()
    {
        var controller = StartGame(RuntimePlatform.Android);
        Assert.False(controller.GetRiderValue());
        controller.SetRiderValue(true);
        Assert.True(controller.GetRiderValue());
        controller.SetRiderValue(false);
        Assert.False(controller.GetRiderValue());
    }

    [Fact]
    public void UnlimitedTimeAndDynamite_AreNotPurchasedInANewGame()
    {
        var controller = StartGame(RuntimePlatform.Android);
        Assert.False(controller.IsUnlimitedTimePurchased());
        Assert.False(controller.IsUnlimitedDynamitePurchased());
    }

    [Fact]
    public void StartGamePlay_LoadsTheLevelsSceneAndTheControllerSurvives()
    {
        var controller = StartGame(RuntimePlatform.Android);
        // The scene name is "GamePlayScene" plus the number. The menu, not kept, is gone right
        // after the load, while the controller survives and stays shared.
        controller.StartGamePlay(3);
        Assert.Equal("GamePlayScene3", Application.loadedLevelName);
        Assert.True(GameObject.Find("MainMenu") == null);
        Assert.True(controller != null);
        Assert.Same(controller, Controller.SharedController());
    }

    [Fact]
    public void Energy_UpdateEnergyAddsEachWholeRefillOnce()
    {
        var controller = StartGame(RuntimePlatform.Android);
        // 2 + 2 one-second refills = 4, not 6: reading the count after UpdateEnergy must not add
        // the same refills again.
        controller.refillTime = 1;
        controller.SetCustomEnergy(2);
        WaitUntilTimeDiff(controller, 2);
        controller.UpdateEnergy();
        Assert.Equal(4, controller.GetEnergyCount());
    }

    [Fact]
    public void Energy_SpendingFromFullSchedulesTheEnergyIsFullNotification()
    {
        var controller = StartGame(RuntimePlatform.Android);
        // Spending from full must schedule exactly one notification for the free edition's 480 s
        // refill time. The range allows up to 2 s between scheduling and this check.
        controller.DecreaseEnergy();
        var notification = Assert.Single(NotificationServices.scheduledLocalNotifications);
        Assert.InRange((notification.fireDate - DateTime.Now).TotalSeconds, 478, 480);
        Assert.Contains("Your energy is full", notification.alertBody);
    }

    [Fact]
    public void Totals_KillAchievementsGetThisCallsKillsAsSteps()
    {
        var controller = StartGame(RuntimePlatform.Android);
        // Each of the two kill achievements gets each call's kills as steps, 10 then 5, so both
        // hold 15.
        controller.SetTotalKills(10);
        controller.SetTotalKills(5);
        Assert.Equal(new[] { 15, 15 }, GPGManager.Shared().achievementSteps.Values);
    }

    [Fact]
    public void Totals_ScoreAchievementIsAwardedOnceWhenTheTotalPassesItsThreshold()
    {
        var controller = StartGame(RuntimePlatform.Android);
        var center = KTGameCenter.SharedCenter();
        var service = GPGManager.Shared();
        // 99800 is just under 100000; adding 1000 crosses that threshold, and score100000 is
        // awarded once on both services.
        controller.SetTotalScore(99800);
        Assert.Empty(center.achievements);
        controller.SetTotalScore(1000);
        Assert.Single(center.achievements.Keys, k => k.EndsWith("score100000"));
        Assert.Single(service.unlockedAchievements);
        // After clearing, another 1000 (total 101800) awards nothing again; 400000 more (total
        // 501800) is expected to award two more.
        center.achievements.Clear();
        service.unlockedAchievements.Clear();
        controller.SetTotalScore(1000);
        Assert.Empty(center.achievements);
        Assert.Empty(service.unlockedAchievements);
        controller.SetTotalScore(400000);
        Assert.Equal(2, center.achievements.Count);
        Assert.Equal(2, service.unlockedAchievements.Count);
    }

    [Fact]
    public void IOSVersion_IsTheMajorVersionOfTheSystem()
    {
        var controller = StartGame(RuntimePlatform.IPhonePlayer);
        // The value must follow what operatingSystem says at the time of reading: the major part
        // 10 of "10.3", 9 of "9.3", and 0 when no number is found.
        SystemInfo.operatingSystem = "iPhone OS 10.3";
        Assert.Equal(10f, controller.iOSVersion);
        SystemInfo.operatingSystem = "iPhone OS 9.3";
        Assert.Equal(9f, controller.iOSVersion);
        SystemInfo.operatingSystem = "Unknown";
        Assert.Equal(0f, controller.iOSVersion);
    }
}
