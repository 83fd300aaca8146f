/*
 * Checks service rules directly on the singleton managers reached through SettingsObject. Each
 * test changes one setting, product field or input, drives the manager, and restores the change in
 * a finally block so later tests start from the same state. Reflection reaches a product
 * definition's type, the notification manager's default JSON and the SDK's initialization
 * callback. Notification and remote-config cases supply their input as JSON, either as the
 * manager's default or in a temp file named by an environment variable. The results are then read
 * back through the scheduled notifications or the typed getters.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using HyperCasual;
using HyperCasual.Consent;
using HyperCasual.Notification;
using HyperCasual.RemoteConfig;
using HyperCasual.Store.Purchase;
using HyperCasual.Store.Rate;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The rules the service jobs rest on: rate dialog intervals, saved purchases, notification schedules, remote config.</summary>
public class ServiceRuleTests : GameTest
{
    public ServiceRuleTests() : base(1) { }

    /// <summary>
    /// A postponed dialog with a 0-hour interval shows again at once, a 12-hour interval keeps it
    /// hidden, and a rating hides it regardless of the interval.
    /// </summary>
    [Theory]
    [InlineData(false, 0, true)]
    [InlineData(false, 12, false)]
    [InlineData(true, 0, false)]
    public void RateDialogReturnsAfterThePostponeIntervalAndNeverAfterRating(bool rated, double postponeHours, bool shownAgain)
    {
        var rate = SettingsObject<RateManager>.Instance;
        // Clearing saved rate data first is what lets the first ShowRateDialog call return true.
        rate.ResetData();
        rate.Set("intervalOnPostponed", UnityTimeSpan.CreateFromTotalHours(postponeHours));
        try
        {
            // The first showing must succeed, so the second result depends only on the rating or
            // postponement in between.
            Assert.True(rate.ShowRateDialog());
            if (rated) rate.Rate(5);
            else rate.Postpone();
            Assert.Equal(shownAgain, rate.ShowRateDialog());
        }
        finally
        {
            // Both the interval and the saved rate data are put back, so other rate tests are not
            // affected by this case.
            rate.Set("intervalOnPostponed", UnityTimeSpan.CreateFromTotalHours(12));
            rate.ResetData();
        }
    }

    [Theory]
    [InlineData(ProductType.NonConsumable, true)]
    [InlineData(ProductType.Subscription, true)]
    [InlineData(ProductType.Consumable, false)]
    public void PaidProductIsSavedUnlessConsumable(ProductType type, bool saved)
    {
        var manager = SettingsObject<PurchaseManager>.Instance;
        var definition = manager.GetProductInstance("trafficrun-noads").definition;
        // The type is changed on the object the manager returns, so the original is kept and
        // written back in finally; otherwise later purchase tests would see the altered type.
        var type0 = definition.type;
        typeof(ProductDefinition).GetProperty("type").SetValue(definition, type);
        try
        {
            StandInStore.AcceptNextPurchase = true;
            // The tap reports paid for all three types, so any difference in saving comes only
            // from the product type.
            Assert.Contains("paid", ServiceTests.Printed(() => Tap("NoAdsButton")));
            Assert.Equal(saved, manager.HasProduct("trafficrun-noads"));
            Assert.Equal(saved, UnityEngine.PlayerPrefs.HasKey("PurchaseDataKey"));
        }
        finally
        {
            typeof(ProductDefinition).GetProperty("type").SetValue(definition, type0);
            StandInStore.AcceptNextPurchase = false;
            manager.ResetData();
        }
    }

    /// <summary>at: hours from now, or the time of day within the next day; every: hours between repeats.</summary>
    [Theory]
    [InlineData("\"delay\":\"1d\"", 1, "24", 0)]
    [InlineData("\"delay\":\"2h\",\"repeat\":\"1dx3\"", 3, "2", 24)]
    [InlineData("\"time\":\"20:00\",\"repeat\":\"7dx2\"", 2, "20:00", 168)]
    [InlineData("\"delay\":\"\"", 0, "", 0)]
    [InlineData("\"delay\":\"-1d\"", 0, "", 0)]
    [InlineData("\"delay\":\"1d\",\"repeat\":\"1dx0\"", 0, "", 0)]
    [InlineData("\"delay\":\"1d\",\"time\":\"25:99\"", 0, "", 0)]
    public void NotificationsAreScheduledFromTheirJson(string schedule, int count, string at, double every)
    {
        // Traced expectations: "1d" gives one notification 24 h ahead; "2h" with "1dx3" gives
        // three, the first 2 h ahead and then 24 h apart; "20:00" with "7dx2" gives two, 168 h
        // apart. An empty or negative delay, a zero repeat count, or an impossible time gives
        // none.
        var manager = SettingsObject<ReengagementNotificationManager>.Instance;
        // The private default is read first so finally can restore it.
        var json = (string)typeof(ReengagementNotificationManager).GetField("defaultReengagementRemoteConfigJson",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(manager);
        manager.Set("defaultReengagementRemoteConfigJson", "{\"notifications\":[{\"body\":\"Come back\"," + schedule + "}]}");
        try
        {
            ServiceTests.LoadNotifications();
            // Now is taken after scheduling, and the ±2 s window below absorbs the gap between the
            // two.
            var now = DateTime.Now;
            // Notifications are scheduled only while paused and cancelled again on resume, so they
            // are read between the two calls.
            Engine.Pause(true);
            // The first 19 characters of each scheduled value hold its fire time; sorting puts the
            // earliest at index 0.
            var times = UTNotifications.Manager.Instance.Scheduled.Values.Select(v => DateTime.Parse(v.Substring(0, 19))).OrderBy(t => t).ToList();
            Engine.Pause(false);

            Assert.Equal(count, times.Count);
            if (count == 0) return;
            // A colon marks a time-of-day case, whose earliest time must fall at that time, after
            // now and within a day; otherwise at is an hour count, so "2" expects now + 2 h ± 2 s.
            if (at.Contains(':'))
                Assert.True(times[0].TimeOfDay == TimeSpan.Parse(at) && times[0] > now && times[0] <= now.AddDays(1));
            else
                Assert.InRange(times[0], now.AddHours(double.Parse(at)).AddSeconds(-2), now.AddHours(double.Parse(at)).AddSeconds(2));
            // Skip(1).Zip pairs each time with the one before it, e.g. 2 h, 26 h, 50 h give two 24
            // h gaps; a single notification leaves no pairs to check.
            Assert.All(times.Skip(1).Zip(times), p => Assert.Equal(TimeSpan.FromHours(every), p.First - p.Second));
        }
        finally
        {
            // Reloading after the restore reschedules from the default JSON for later tests.
            manager.Set("defaultReengagementRemoteConfigJson", json);
            ServiceTests.LoadNotifications();
        }
    }

    /// <summary>
    /// Each getter falls back to the caller's default per missing key: "{\"speed\":15}" yields 15
    /// with the other three defaults, and "{}" yields 7, false, 1.5 and "slow".
    /// </summary>
    [Theory]
    [InlineData("{\"speed\":15,\"night\":true,\"ratio\":0.25,\"name\":\"fast\"}", 15, true, 0.25f, "fast")]
    [InlineData("{\"speed\":15}", 15, false, 1.5f, "slow")]
    [InlineData("{}", 7, false, 1.5f, "slow")]
    public async Task RemoteConfigGettersReturnFetchedValuesElseTheCallersDefaults(string fetched, int speed, bool night, float ratio, string name)
    {
        var file = Path.GetTempFileName();
        System.Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", file);
        try
        {
            var config = SettingsObject<RemoteConfigManager>.Instance;
            File.WriteAllText(file, fetched);
            // The fetch must be awaited, or the getters could still see the previous values.
            await config.FetchAsyncAndActivateFetched();
            Assert.Equal((speed, night, ratio, name),
                (config.GetInt("speed", 7), config.GetBool("night", false), config.GetFloat("ratio", 1.5f), config.GetString("name", "slow")));
        }
        finally
        {
            // An empty object is fetched again before the variable is cleared and the file
            // deleted, so later tests read no leftover keys.
            File.WriteAllText(file, "{}");
            await SettingsObject<RemoteConfigManager>.Instance.FetchAsyncAndActivateFetched();
            System.Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", null);
            File.Delete(file);
        }
    }

    /// <summary>The game decides no consent; the AppLovin checker is decided once the SDK says its rules do not apply.</summary>
    [Fact]
    public void ConsentIsUndecidedInTheManagerAndDecidedWhereTheSdkSaysRulesDoNotApply()
    {
        Assert.False(SettingsObject<ConsentManager>.Instance.IsDecided);
        // The value stays null until the callback runs, and Assert.True fails on null as well as
        // on false.
        bool? finished = null;
        ApplovinConsentChecker.Instance.Init(ok => finished = ok);
        // Init is called first; this then raises the SDK's private initialization with a
        // DoesNotApply consent state, and the callback must have reported true by the next line.
        typeof(MaxSdkCallbacks).GetMethod("SdkInitialized", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
            .Invoke(null, new object[] { new MaxSdkBase.SdkConfiguration { ConsentDialogState = MaxSdkBase.ConsentDialogState.DoesNotApply } });
        Assert.True(finished);
        Assert.True(ApplovinConsentChecker.Instance.IsDecided());
    }
}
