/*
 * Plays the game's journeys from the title with touch input and taps. The local StartAt seeds
 * Random before each launch. Drive holds the finger frame by frame, reviving through the ad
 * whenever the Continue panel shows, and stops on LevelClear, on the caller's condition or when
 * its time runs out. Play starts a level again with seeds 1 to 10 until the condition holds. The
 * tests then check player state, shown panels, enabled texts, saved score records and encrypted
 * prefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dralavel;
using HyperCasual.StageSystem;
using HyperCasual.Storages;
using UnityEngine;
using Xunit;
using EncryptedPrefs = HyperCasual.IOUtility.PlayerPrefs;

/// <summary>The play jobs, each played from the title with the finger and taps. Each start seeds the traffic, so a run
/// plays the same each time; a drive that crashes revives by the ad and goes on, as a player would.</summary>
public class PlayTests : GameTest
{
    /// <summary>
    /// Hides GameTest.StartAt so that every start in this class seeds the traffic first.
    /// </summary>
    static void StartAt(int level, int seed = 1)
    {
        UnityEngine.Random.InitState(seed);
        GameTest.StartAt(level);
    }

    /// <summary>Holds the finger down until done or the goal; after a crash, revives and holds again.</summary>
    static void Drive(Func<bool> done, float seconds = 40f)
    {
        Input.TouchDown();
        // The limit is taken as 60 frames a second, so 40 seconds is 2400 frames. The condition is
        // checked after each frame and before a crash is handled, so Crashed as a condition stops
        // before any revive.
        for (int i = 0; i < seconds * 60 && !Shown(PanelType.LevelClear); i++)
        {
            Engine.Frames(1);
            if (done()) break;
            if (!Shown(PanelType.Continue)) continue;
            // Lets go, revives through the ad, then presses again so the car drives on.
            Input.TouchUp();
            Tap("ReviveButton");
            Input.TouchDown();
        }
        // One frame after release lets the release be seen before the caller checks anything.
        Input.TouchUp();
        Engine.Frames(1);
    }

    /// <summary>Plays the level from the title until done, playing it again (other traffic) when it is cleared first.</summary>
    static void Play(int level, Func<bool> done)
    {
        // The condition is checked before each attempt. If a seed clears the level without meeting
        // it, the level is played again with the next seed, up to seed 10.
        for (int seed = 1; seed <= 10 && !done(); seed++)
        {
            StartAt(level, seed);
            Tap("StartArea");
            Drive(done);
        }
    }

    static void WaitForCrash()
    {
        // Waits up to 15 seconds, one second at a time, for the Continue panel.
        for (int i = 0; i < 15 && !Crashed(); i++) Engine.Seconds(1f);
    }

    static bool Crashed() => Shown(PanelType.Continue);
    static string FailureType => PanelSwitcher.Instance.GetPanel<ContinuePanel>(PanelType.Continue).FailureType;
    /// <summary>
    /// Only enabled Text components count, so a disabled label cannot satisfy a Contains check.
    /// </summary>
    static IEnumerable<string> Texts() => UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(t => t.enabled).Select(t => t.text);
    static bool TrainCrashed() => UnityEngine.Object.FindObjectsOfType<Train>().Any(t => t.IsCrash);

    [Fact]
    public void J2_TapOnTheTitleStartsTheLevelAndCountsThePlay()
    {
        StartAt(2);
        // The play count before the start is 0 when stage 2 has no record yet.
        int plays = StageScoreManager.Default.HasScoreSet(2) ? StageScoreManager.Default.GetScoreSet(2).playCount : 0;
        Tap("StartArea");
        Assert.False(Shown(PanelType.Title));
        Assert.Equal(ActorState.State.Operational, Player.MyState);
        Assert.Equal(2, StageScoreManager.Default.LastPlayStageID);
        Assert.Equal(plays + 1, StageScoreManager.Default.GetScoreSet(2).playCount);
        // The next start reads the record back from its saved file.
        var restarted = new StageScoreManager(StageScoreManager.DefaultKey, (pre, next) => pre < next, new KeyValueStoreRepository(ObjectStorage.Default));
        Assert.Equal(plays + 1, restarted.GetScoreSet(2).playCount);
    }

    [Fact]
    public void J3_HoldingDrivesAndScoresReleasingBrakesAndTheStageMovesAlong()
    {
        StartAt(1);
        Tap("StartArea");
        Hold(1.2f);
        Engine.Seconds(0.5f);
        var stopped = Player.MyWorldPos;
        Engine.Seconds(0.5f);
        Assert.True(stopped.z > 6f);
        // Two positions taken half a second apart must match to one decimal place, showing the car
        // stopped after release, beyond z 6.
        Assert.Equal(stopped.z, Player.MyWorldPos.z, 1);
        Assert.True(ScoreManager.Instance.CurrentScore > 0);
        Assert.Contains(ScoreManager.Instance.CurrentScore.ToString(), Texts());

        Drive(() => Player.MyWorldPos.z > 50f);
        var floors = UnityEngine.Object.FindObjectsOfType<BaseFloor>().Select(f => f.MyWorldPos.z).ToList();
        // Once past z 50, no floor may be left below z 10, and some floor must lie more than 20
        // units ahead.
        Assert.DoesNotContain(floors, z => z < 10f);
        Assert.Contains(floors, z => z > Player.MyWorldPos.z + 20f);
        Assert.True(GameObject.Find("Gauge").transform.localScale.x > 0.5f);
    }

    /// <summary>Only a hit in PowerUp, after the hold gauge fills, scores ten times the shown level.</summary>
    [Fact]
    public void J4_HoldingPowersUpAndAHitThenBlowsTheObstacleAwayForTenTimesTheLevel()
    {
        // Level 3 is shown as 4 (J8 shows "Level 2" after clearing level 1), so ten times the
        // shown level is "+40".
        Play(3, () => Texts().Contains("+40"));
        Assert.Contains("+40", Texts());
        Assert.Equal(ActorState.State.Operational, Player.MyState);
        Assert.Equal(PlayerState.Mode.Normal, Player.MyMode);
        // An obstacle above y 3 is taken as the one blown away by the hit.
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<Obstacle>(), o => o.transform.position.y > 3f);
    }

    static void Press(int frames)
    {
        Input.TouchDown();
        Engine.Frames(frames);
        Input.TouchUp();
    }

    /// <summary>On level 5 the car stops on the cliff before the river: creeping off the edge drops it into the water,
    /// a short dash falls short against the far bank's wall (the crash effect tells it from the water).</summary>
    public static TheoryData<int, string, string> Crashes => new TheoryData<int, string, string>
    {
        { 1, "traffic", "Crashed" }, { 2, "train", "Crashed" }, { 5, "water", "Submerged" }, { 5, "wall", "Submerged" }, { 2, "frame-out", "FrameOut" },
    };

    [Theory, MemberData(nameof(Crashes))]
    public void J5_ACrashShowsTheContinuePanelAndSavesTheFailedPlay(int level, string cause, string failure)
    {
        // A train crash needs traffic that brings a train, so Play tries seeds until a crash
        // involves one.
        if (cause == "train") Play(level, () => Crashed() && TrainCrashed());
        else
        {
            StartAt(level);
            Tap("StartArea");
        }
        if (cause == "traffic") Drive(Crashed);
        if (cause == "water" || cause == "wall")
        {
            // Drives to the cliff past z 19. Then "wall" is one 22-frame press, and "water" is
            // 10-frame presses 30 frames apart, up to 40 of them, until a crash.
            Drive(() => Player.MyWorldPos.z > 19f);
            Engine.Seconds(1f);
            if (cause == "wall") Press(22);
            for (int i = 0; i < 40 && !Crashed() && cause == "water"; i++)
            {
                Press(10);
                Engine.Frames(30);
            }
        }
        // Waits up to 900 frames for the player to leave Operational, then reads whether the crash
        // effect plays before the panel appears.
        for (int i = 0; i < 900 && Player.MyState == ActorState.State.Operational; i++) Engine.Frames(1);
        bool crashEffect = Player.GetComponentInChildren<CrashEffect>().MyEffect.isPlaying;
        for (int i = 0; i < 120 && !Crashed(); i++) Engine.Frames(1);
        Assert.True(Crashed());
        Assert.Equal(failure, FailureType);
        Assert.Equal(cause == "train", TrainCrashed());
        // The crash effect is expected for traffic, train and wall, and not for water or
        // frame-out.
        Assert.Equal(cause != "water" && cause != "frame-out", crashEffect);
        // A cleared isStartStageCalled flag is how the failed play shows in the saved record.
        Assert.False(StageScoreManager.Default.GetScoreSet(level).isStartStageCalled);
    }

    [Fact]
    public void J6_TheRewardedAdRevivesTheCarWithABarrierAndPlayGoesOn()
    {
        StartAt(1);
        Tap("StartArea");
        Drive(Crashed);
        var crashed = Player.MyWorldPos;
        Tap("ReviveButton");
        Assert.False(Shown(PanelType.Continue));
        Assert.Equal(ActorState.State.Operational, Player.MyState);
        // The revived car must stand within 3 units of where it crashed.
        Assert.True((Player.MyWorldPos - crashed).magnitude < 3f);
        Assert.True(UnityEngine.Object.FindObjectOfType<BarrierEffect>().GetComponent<Collider>().enabled);
        Hold(0.8f);
        Assert.Equal(ActorState.State.Operational, Player.MyState);
        Assert.True(Player.MyWorldPos.z > crashed.z);
    }

    [Theory, InlineData("CancelButton"), InlineData("TitleTransfer")]
    public void J7_GivingUpSavesTheCoinsAndRetriesFromTheTitle(string button)
    {
        StartAt(1);
        Tap("StartArea");
        // Drives until some coins are earned, then waits for a crash.
        Drive(() => MoneyManager.Instance.TotalEarnMoney > 0);
        WaitForCrash();
        long coins = MoneyManager.Instance.CurrentAmount;
        // The extra wait lets TitleTransfer appear; the countdown offers it only after its first
        // second.
        Engine.Seconds(1.5f);
        Tap(button);
        Engine.Seconds(1f);
        Assert.True(Shown(PanelType.Title));
        Assert.Equal(ActorState.State.Ignore, Player.MyState);
        Assert.Equal(1, LevelManager.Instance.CurrentLevel);
        Assert.Equal(0, ScoreManager.Instance.CurrentScore);
        Assert.Equal(coins, MoneyManager.Instance.CurrentAmount);
        Assert.Contains(coins.ToString(), Texts());
    }

    [Fact]
    public void J8_TheGoalClearsTheLevelAndNextLoadsTheNextOne()
    {
        StartAt(1);
        Tap("StartArea");
        // A condition of false ends the drive only on LevelClear or at the time limit.
        Drive(() => false);
        Assert.True(Shown(PanelType.LevelClear));
        Assert.Contains("Level 2\nPassed!", Texts());
        Engine.Seconds(2.5f);
        // Next tapped twice: the fade it starts takes the second tap.
        Assert.True(UnityEngine.EventSystems.EventSystem.Tap("NextButton"));
        Engine.Seconds(0.15f);
        UnityEngine.EventSystems.EventSystem.Tap("NextButton");
        Engine.Seconds(1.35f);
        // Clearing level 1 saves 2, and the title shows "3", the shown level being one above the
        // saved one.
        Assert.Equal(2, EncryptedPrefs.LoadEncryptedInt("CurrentLevel", 0));
        Assert.True(Shown(PanelType.Title));
        Assert.Equal(2, LevelManager.Instance.CurrentLevel);
        Assert.Equal("3", GameObject.Find("CurrentLevelText").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void J9_CoinsShowAtOnceAFullArcIsPraisedAndTheCoinsAreSavedOnNext()
    {
        long before = MoneyManager.Instance.CurrentAmount;
        Play(1, () => UnityEngine.Object.FindObjectOfType<PraiseEffect>() != null);
        Assert.Contains("PERFECT!", UnityEngine.Object.FindObjectOfType<PraiseEffect>().GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text));
        // By the time the praise shows, at least 28 coins must have been earned, and the current
        // amount must be on screen.
        Assert.True(MoneyManager.Instance.TotalEarnMoney >= 28);
        Assert.Contains(MoneyManager.Instance.CurrentAmount.ToString(), Texts());
        Drive(() => false);
        long earned = MoneyManager.Instance.TotalEarnMoney;
        Engine.Seconds(2.5f);
        Tap("NextButton");
        Engine.Seconds(1f);
        // Next must save the coins held before plus this run's earnings.
        Assert.Equal(before + earned, MoneyManager.Instance.CurrentAmount);
    }

    [Fact]
    public void J10_AnObstaclePassingCloseGivesTheNearMissBonus()
    {
        Play(1, () => Texts().Any(t => t.StartsWith("near miss")));
        Assert.Contains("near miss\n+2", Texts());
    }

    [Fact]
    public void J11_TheDashBoardLaunchesTheCarOverTheRoad()
    {
        // Being Operational above y 3 is read as the dash board's launch; half a second later the
        // car must be more than 7 units further along.
        Play(2, () => Player.MyState == ActorState.State.Operational && Player.MyWorldPos.y > 3f);
        var launched = Player.MyWorldPos;
        Engine.Seconds(0.5f);
        Assert.True(launched.y > 3f);
        Assert.True(Player.MyWorldPos.z - launched.z > 7f);
        Drive(() => false);
        Assert.True(Shown(PanelType.LevelClear));
    }

    /// <summary>Levels 1 to 5 of the stage table hold every floor type between them: each is driven to its goal, and the
    /// only crashes on the way are into traffic.</summary>
    [Fact]
    public void J12_EveryFloorTypeIsBuiltAndDrivenThrough()
    {
        // Starts at level 1 once; each later level comes from Next, and each drive gets 60
        // seconds.
        StartAt(1);
        var passed = new HashSet<SpawnerType>();
        var failures = new HashSet<string>();
        for (int level = 1; level <= 5; level++)
        {
            Tap("StartArea");
            Drive(() =>
            {
                // Records the current floor's spawner type and any failure type each frame, and
                // returns false so only LevelClear or the time limit ends the drive.
                passed.Add(Player.CurrentFloor.MySpawnerType);
                if (Crashed()) failures.Add(FailureType);
                return false;
            }, 60f);
            Assert.True(Shown(PanelType.LevelClear), "level " + level + " not cleared");
            Engine.Seconds(2.5f);
            Tap("NextButton");
            Engine.Seconds(1f);
        }
        var types = new[] { SpawnerType.Road, SpawnerType.BuildingSpace, SpawnerType.TrainRoad, SpawnerType.Cliff, SpawnerType.River,
            SpawnerType.BilliardsRoad, SpawnerType.BilliardsTrainRoad, SpawnerType.ThreeLineRoad, SpawnerType.HorizontalRoad,
            SpawnerType.Roundabout, SpawnerType.Bridge, SpawnerType.Highway, SpawnerType.UpRoundabout, SpawnerType.MovableBridge,
            SpawnerType.DashCarRoad, SpawnerType.ThroughRoundAbout, SpawnerType.AsteriskRoad };
        Assert.Empty(types.Except(passed));
        // Only "Crashed" failures, that is traffic, may occur on the way.
        Assert.Empty(failures.Except(new[] { "Crashed" }));
    }

    [Fact]
    public void J13_TheTutorialStopsTimeWhileHeldAndGoesOnOnRelease()
    {
        // No StartAt here: the constructor launches with nothing saved, which is level 0, the
        // tutorial.
        Tap("StartArea");
        Input.TouchDown();
        Engine.Seconds(3f);
        var held = Player.MyWorldPos;
        Engine.Seconds(1f);
        // After three seconds of holding, the tutorial stop has frozen time, and the car does not
        // move during the next second.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(held, Player.MyWorldPos);
        Assert.Equal(SpawnerType.Tutorial_start, UnityEngine.Object.FindObjectOfType<TutorialStop>().MySpawnerType);
        Input.TouchUp();
        Engine.Seconds(0.5f);
        Assert.Equal(1f, Time.timeScale);
        Drive(() => false);
        Assert.True(Shown(PanelType.LevelClear));
        Assert.Contains("Level 1\nPassed!", Texts());
    }

    [Fact]
    public void J14_TheScoreShowsWhilePlayingAndTheBestIsSavedOnRetryAndShownOnTheTitle()
    {
        StartAt(1);
        Tap("StartArea");
        Drive(() => ScoreManager.Instance.CurrentScore >= 20);
        WaitForCrash();
        // The score is read after the crash, once it can no longer grow, so it becomes the best
        // shown on the title.
        int score = ScoreManager.Instance.CurrentScore;
        Assert.Contains(score.ToString(), Texts());
        Tap("CancelButton");
        Engine.Seconds(1f);
        Assert.Contains("Best : " + score, Texts());
        Tap("StartArea");
        Hold(0.5f);
        WaitForCrash();
        // A shorter second run must leave the best unchanged on the title.
        Assert.True(ScoreManager.Instance.CurrentScore < score);
        Tap("CancelButton");
        Engine.Seconds(1f);
        Assert.Contains("Best : " + score, Texts());
    }
}
