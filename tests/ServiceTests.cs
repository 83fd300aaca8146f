/*
 * Drives the game through its UI with taps and holds, then checks the results in saved prefs,
 * scene objects and printed console output. Printed and LoadNotifications are shared with
 * ServiceRuleTests. Printed lets assertions search for the tags the game prints for vibration,
 * opened URLs, store results and analytics events. LoadNotifications runs the notification loader
 * on an inline scheduler, so its work is finished before the method returns. Tests that change the
 * store's acceptance, purchases, language, achievements, environment variables or the config file
 * restore them in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dralavel;
using HyperCasual;
using HyperCasual.Notification;
using HyperCasual.Store.Purchase;
using HyperCasual.Store.Rate;
using HyperCasual.User;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using EncryptedPrefs = HyperCasual.IOUtility.PlayerPrefs;

/// <summary>The settings and service jobs (J22-J31), from a saved level 1 (the no-ads button and the garage shown).</summary>
public class ServiceTests : GameTest
{
    public ServiceTests() : base(1) { }

    /// <summary>What the game prints while the action runs.</summary>
    internal static string Printed(Action action)
    {
        // The previous writer is kept and put back in finally, so an action that throws still
        // leaves the console restored.
        var console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try { action(); }
        finally { Console.SetOut(console); }
        return printed.ToString();
    }

    /// <summary>Loads the notifications as the start does; the remote config fetch's continuation runs here
    /// and not in the thread pool, so it has ended on return.</summary>
    internal static void LoadNotifications() =>
        Task.Factory.StartNew(SettingsObject<ReengagementNotificationManager>.Instance.LoadReengagementNotifications,
            CancellationToken.None, TaskCreationOptions.None, new InlineScheduler()).Wait();

    /// <summary>
    /// QueueTask runs each task at once on the calling thread, so nothing is ever queued and
    /// GetScheduledTasks can return an empty list.
    /// </summary>
    class InlineScheduler : TaskScheduler
    {
        protected override void QueueTask(Task task) => TryExecuteTask(task);
        protected override bool TryExecuteTaskInline(Task task, bool queued) => TryExecuteTask(task);
        protected override System.Collections.Generic.IEnumerable<Task> GetScheduledTasks() => Enumerable.Empty<Task>();
    }

    /// <summary>
    /// A missing object or Text component throws here instead of failing an assertion.
    /// </summary>
    static string Text(string name) => GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void J22_SoundAndVibrationChoiceIsSavedAndObeyedAfterRestart(bool turnOff)
    {
        Tap("SettingButton");
        if (turnOff)
        {
            Tap("SEButton");
            Tap("VibrationButton");
        }
        // Both prefs default to true on load, so the untouched case passes even if nothing was
        // saved.
        Assert.Equal((!turnOff, !turnOff), (EncryptedPrefs.LoadEncryptedBool("SE", true), EncryptedPrefs.LoadEncryptedBool("Vibration", true)));

        // One fixed drive: the car powers up (vibrating) and brakes or crashes (a sound either way).
        UnityEngine.Random.InitState(1);
        // Relaunching makes the game read the saved choices back, as it would after a restart.
        Launch();
        Tap("StartArea");
        var printed = Printed(() => Hold(2.5f));
        Assert.Equal(!turnOff, printed.Contains("[Vibrate]"));
        // Any AudioSource holding a clip counts as sound played during the drive.
        Assert.Equal(!turnOff, UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(a => a.clip != null));
    }

    [Theory]
    [InlineData("ChineseButton", "JapaneseButton", SystemLanguage.Japanese, "ガレージ", "1. ホールドで進む", "Best : 0")]
    public void J23_ChosenLanguageIsSavedAndTheTextsChange(string from, string button, SystemLanguage language, string garage, string operation, string best)
    {
        // The finally block returns the language to English so later tests see English texts.
        try
        {
            Tap("SettingButton");
            Tap(from);
            Tap(button);
            // The language is saved as its SystemLanguage enum value.
            Assert.Equal((int)language, PlayerPrefs.GetInt("LangSettingByUser"));
            Assert.Equal((garage, operation, best), (Text("GarageButtonLabel"), Text("TapAndHoldText"), Text("BestScore(Clone)")));
        }
        finally
        {
            LanguageTranslater.SetLangByUser(SystemLanguage.English);
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void J24_NoAdsIsSavedAndItsButtonHiddenOnlyWhenTheStoreIsPaid(bool paid)
    {
        // The button is found before the tap because GameObject.Find skips inactive objects, and a
        // hidden button could not be found afterwards.
        var noAds = GameObject.Find("NoAdsButton");
        try
        {
            StandInStore.AcceptNextPurchase = paid;
            Assert.Contains(paid ? "trafficrun-noads paid" : "trafficrun-noads failed: unpaid", Printed(() => Tap("NoAdsButton")));
            Assert.Equal(paid, PlayerPrefs.HasKey("PurchaseDataKey"));
            // Unpaid leaves the button active and clickable; paid must either hide it or disable
            // it.
            Assert.Equal(!paid, noAds.activeInHierarchy && noAds.GetComponent<UnityEngine.UI.Button>().interactable);
        }
        finally
        {
            StandInStore.AcceptNextPurchase = false;
            SettingsObject<PurchaseManager>.Instance.ResetData();
        }
    }

    [Theory]
    [InlineData("IPhonePlayer", true)]
    [InlineData("LinuxPlayer", false)]
    public void J25_RestoreAsksTheStoreOnApplePlatformsOnly(string platform, bool offered)
    {
        // The platform is set before Launch and cleared in finally so other tests launch on the
        // default.
        System.Environment.SetEnvironmentVariable("UNITY_PLATFORM", platform);
        try
        {
            Launch();
            Assert.Equal(offered, GameObject.Find("RestoreButton") != null);
            if (!offered) return;
            // Restore asks the store, which reports a failure here, and the purchase buttons work
            // again afterwards.
            Assert.Contains("[Store] Restore failed", Printed(() => Tap("RestoreButton")));
            // The store's answer unlocks the purchase buttons again; nothing was restored.
            Assert.Contains("trafficrun-noads failed: unpaid", Printed(() => Tap("NoAdsButton")));
            Assert.False(PlayerPrefs.HasKey("PurchaseDataKey"));
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
        }
    }

    /// <summary>
    /// The fields mirror the saved rate record; the -1 defaults show when a field was not loaded.
    /// </summary>
    [Serializable]
    class SavedRate { public int RateScore = -1, CountToShow = -1; }

    [Theory]
    [InlineData("RateStar5", 5, "[OpenURL] market://details?id=com.example.cargame")]
    [InlineData("RateStar2", 2, "[OpenURL] mailto:")]
    [InlineData("RateBackground", 0, null)]
    public void J26_RateDialogAtLevel18RatesToTheStoreOrMailerOrIsPostponed(string tap, int score, string opened)
    {
        // Reset rate data plus a saved level 18 are what make the dialog appear after clearing the
        // level.
        SettingsObject<RateManager>.Instance.ResetData();
        EncryptedPrefs.SaveEncryptedInt("CurrentLevel", 18);
        Launch();
        Tap("StartArea");
        Game.LevelClear();
        // The dialog appears two seconds after the clear.
        Engine.Seconds(2f);
        Assert.NotNull(GameObject.Find("RateDialog(Clone)"));

        var printed = Printed(() => Tap(tap));
        Assert.Null(GameObject.Find("RateDialog(Clone)"));
        Assert.Equal(opened != null, printed.Contains("[OpenURL]"));
        if (opened != null) Assert.Contains(opened, printed);
        // Only a star tap posts a score event; the background tap posts none.
        Assert.Equal(score > 0, printed.Contains("AnalyticsEvent:post_rate_score, =" + score));
        var saved = EncryptedPrefs.LoadEncryptedObject<SavedRate>("RateData");
        // Each case counts one showing and saves the tapped score, or 0 when postponed.
        Assert.Equal((score, 1), (saved.RateScore, saved.CountToShow));
    }

    [Fact]
    public void J27_NotificationsAreScheduledOnSuspendAndCancelledOnResume()
    {
        // Scheduled is the live collection, so the same reference is checked after pausing and
        // after resuming.
        var scheduled = UTNotifications.Manager.Instance.Scheduled;
        Engine.Pause(true);
        Assert.NotEmpty(scheduled);
        Assert.Equal(scheduled.Count, EncryptedPrefs.LoadEncryptedInt("reengagement", 0));
        Engine.Pause(false);
        Assert.Empty(scheduled);
        Assert.False(PlayerPrefs.HasKey("reengagement"));
    }

    [Fact]
    public void J28_RemoteConfigFetchedFromTheFileIsReadInPlaceOfTheDefault()
    {
        var file = Path.GetTempFileName();
        System.Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", file);
        try
        {
            // The reengagement value is itself a JSON string holding the notification list, hence
            // the double escaping.
            File.WriteAllText(file, "{\"reengagement\":\"{\\\"notifications\\\":[{\\\"title\\\":\\\"Traffic Run\\\",\\\"body\\\":\\\"Roads are busy again!\\\",\\\"delay\\\":\\\"2h\\\"}]}\"}");
            LoadNotifications();
            Engine.Pause(true);
            // Single fails unless exactly one notification is scheduled; its text ends with title,
            // colon and body.
            Assert.EndsWith("Traffic Run: Roads are busy again!", Assert.Single(UTNotifications.Manager.Instance.Scheduled).Value);
            Engine.Pause(false);
        }
        finally
        {
            File.WriteAllText(file, "{}");
            LoadNotifications();
            System.Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", null);
            File.Delete(file);
        }
    }

    /// <summary>Item purchases, rate scores and achievements print in J26 and J30.</summary>
    [Fact]
    public void J29_AnalyticsPrintsStageStartClearEndAndScore()
    {
        // The start, clear and half a second after it all run inside one capture, so every stage
        // event is printed to the same string.
        var printed = Printed(() =>
        {
            Tap("StartArea");
            Game.LevelClear();
            Engine.Seconds(0.5f);
        });
        Assert.Contains("AnalyticsEvent:stage_start, =Normal:000001", printed);
        Assert.Contains("AnalyticsEvent:stage_first_end, =Normal:000001, failure_count=0", printed);
        Assert.Contains("AnalyticsEvent:stage_end, =Normal:000001, =True", printed);
        // The score event carries the score as read after the clear.
        Assert.Contains("AnalyticsEvent:, =Normal:000001, =" + ScoreManager.Instance.CurrentScore + ", continue_count=0", printed);
    }

    [Fact]
    public void J30_AchievementThatAClearedLevelsScoreFeedsIsSavedAndOpensItsSkinAtTheNextStart()
    {
        var achievements = SettingsObject<AchievementManager>.Instance;
        achievements.ResetData();
        try
        {
            // Before any level is played, checking achievements unlocks nothing.
            Assert.DoesNotContain("BestScore_ge_1000", Printed(achievements.CheckAllAchievements));
            StartAt(18);
            Tap("StartArea");
            // The score is raised before the clear so the cleared level's score reaches 1000.
            ScoreManager.Instance.Increase(1000);
            Game.LevelClear();
            Assert.Contains("AnalyticsEvent:, =BestScore_ge_1000", Printed(achievements.CheckAllAchievements));
            Assert.Contains("BestScore_ge_1000", EncryptedPrefs.LoadEncryptedObject<SavedAchievements>("AchievementDataKey").UnlockedAchievementKeys);

            // Single requires exactly one skin tied to a best-score achievement in the shop table.
            var skin = Resources.Load<Dralavel.Skin.ShopTable>("Tables/ShopTable").skinList
                .Single(s => s.MyAchievement != null && s.MyAchievement.Type == Achievement.AchievementType.BestScore);
            // The same key names the item in the analytics event and in the saved bool.
            var key = (int)Dralavel.Skin.ShopType.Skin + "_" + skin.UniqueKey;
            // The skin unlocks only on the next Launch, not at the moment of the clear.
            Assert.Contains("AnalyticsEvent:purchased_item, shop_type=skin, item_name=" + key, Printed(Launch));
            Assert.True(EncryptedPrefs.LoadEncryptedBool(key, false));
        }
        finally
        {
            achievements.ResetData();
        }
    }

    [Serializable]
    class SavedAchievements { public System.Collections.Generic.List<string> UnlockedAchievementKeys = new System.Collections.Generic.List<string>(); }

    /// <summary>
    /// Level 10 is the last without the promotion; 11 is the first with it.
    /// </summary>
    [Theory]
    [InlineData(10, false)]
    [InlineData(11, true)]
    public void J31_TitleAfterLevel10PlaysAndShowsTheNextPromotedGame(int level, bool shown)
    {
        EncryptedPrefs.SaveEncryptedInt("CurrentLevel", level);
        var printed = Printed(Launch);
        Assert.Equal(shown ? 1f : 0f, GameObject.Find("CrossPromotion").GetComponent<CanvasGroup>().alpha);
        Assert.Equal(shown, printed.Contains("[Video] Playing"));
        if (!shown) return;
        var game = Text("CrossPromotionTitle");
        Assert.Contains(game, new[] { "Block Jump", "Paper Plane" });
        // The store URL comes from the shown title, e.g. "Paper Plane" becomes "paperplane".
        Assert.Contains("[OpenURL] market://details?id=com.example." + game.Replace(" ", "").ToLower(), Printed(() => Tap("CrossPromotionButton")));
    }
}
