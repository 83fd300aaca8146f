/*
 * Tests of the game's framework rules, each driving a singleton, a store or the engine loop and
 * asserting one behaviour. They cover login-day counting, coin spending, encrypted preferences, a
 * lower-is-better stage's best score, stored values and per-type storage files, the strip mesh
 * maker's texture coordinates and rebuild, and looping background music. Time-based checks advance
 * the engine with Engine.Frames or Engine.Seconds before asserting.
 */
using System;
using System.Linq;
using UnityEngine;
using HyperCasual;
using HyperCasual.StageSystem;
using HyperCasual.Storages;
using HyperCasual.User;
using Xunit;
using EncryptedPrefs = HyperCasual.IOUtility.PlayerPrefs;

public class FrameworkRuleTests : GameTest
{
    [Fact]
    public void LoginDaysCountOncePerDayAndContinuousDaysRestartAfterAGap()
    {
        var user = SettingsObject<UserDataManager>.Instance;
        // The base day is a year after today, and every later login is an offset from it in hours
        // or days.
        var day = DateTime.Now.Date.AddYears(1);
        user.Login(day);
        int total = user.GetTotalLoginDays();
        // A second login five hours later falls on the same calendar day, so the total must not
        // rise.
        user.Login(day.AddHours(5));
        Assert.Equal(total, user.GetTotalLoginDays());
        int continuous = user.GetContinuousLoginDays();
        user.Login(day.AddDays(1));
        Assert.Equal((total + 1, continuous + 1), (user.GetTotalLoginDays(), user.GetContinuousLoginDays()));
        // Going from day one to day three skips day two. The total still rises by one, but the
        // continuous count restarts at 1.
        user.Login(day.AddDays(3));
        Assert.Equal((total + 2, 1), (user.GetTotalLoginDays(), user.GetContinuousLoginDays()));
    }

    [Fact]
    public void CoinsAreRefusedWhenShortAndNothingIsSpent()
    {
        var money = Dralavel.MoneyManager.Instance;
        // Earning 50 first means the refused spend asks for more than a nonzero balance.
        money.Earn(50);
        long held = money.CurrentAmount;
        Assert.False(money.SpendMoney((int)held + 1));
        Assert.Equal(held, money.CurrentAmount);
        Assert.True(money.SpendMoney((int)held));
        Assert.Equal(0, money.CurrentAmount);
    }

    [Fact]
    public void EncryptedValuesReadBackAndAreNotStoredAsPlainText()
    {
        EncryptedPrefs.SaveEncryptedInt("TestKey", 4321);
        Assert.Equal(4321, EncryptedPrefs.LoadEncryptedInt("TestKey", 0));
        // The raw PlayerPrefs string under the same key must not hold the digits as plain text.
        Assert.DoesNotContain("4321", UnityEngine.PlayerPrefs.GetString("TestKey"));
        EncryptedPrefs.DeleteEncryptedKey("TestKey");
        Assert.Equal(7, EncryptedPrefs.LoadEncryptedInt("TestKey", 7));
        // After deletion, an object load of the key gives null, just as the int load gives the
        // default.
        Assert.Null(EncryptedPrefs.LoadEncryptedObject<UserDataManager.VirtualCoin>("TestKey"));
    }

    [Fact]
    public void ALowerIsBetterStageTakesItsFirstClearAsBestAfterTheStartRecordedIt()
    {
        var stages = StageScoreManagers.CreateLowerIsBetter("LowerIsBetter");
        // Cooperation with the user data and analytics managers is turned off, so only the stage
        // score store takes part.
        stages.CoorperateWithUserDataManager = stages.CoorperateWithAnalyticsManager = false;
        stages.StartStage(1);
        stages.Success(1, 80, 0);
        // For a lower-is-better stage, 90 is worse than 80, so the best score must stay 80.
        stages.Success(1, 90, 0);
        Assert.Equal(80, stages.GetBestScore(1));
    }

    /// <summary>
    /// The two record types have the same field. Saving both checks that one type's save does not
    /// overwrite the other's.
    /// </summary>
    [Serializable] class FirstRecord : StorageableObject { public int value; }
    [Serializable] class SecondRecord : StorageableObject { public int value; }

    [Fact]
    public void StoredTextCanBecomeNullAndEachKindOfStoredObjectKeepsItsOwnFile()
    {
        var store = AutoOverwriteValueStore.Default;
        store.Set("Text", "a");
        // Setting null returns true, and the stored text then reads back as null rather than as
        // the old "a".
        Assert.True(store.Set<string>("Text", null));
        Assert.Null(store.Get<string>("Text"));

        new FirstRecord { value = 1 }.Save();
        new SecondRecord { value = 2 }.Save();
        var first = new FirstRecord();
        first.Load();
        Assert.Equal(1, first.value);
    }

    [Fact]
    public void AStripsTextureRunsWithItsLengthAndARebuildReleasesTheOldMeshAndKeepsTheCollider()
    {
        var maker = ObjectPutter.Instance.PutObject(SpawnerType.MeshMaker).GetComponent<Dralavel.MeshMaker>();
        // There are three strip rows at z 0, 6 and 18. The expected v coordinates equal z divided
        // by 12, with two vertices per row: 0, then 0.5 for z 6, then 1.5 for z 18.
        var infos = new[] { 0f, 6f, 18f }.Select(z => new MeshInfo(new Vector3(0, 0, z), new Vector3(1, 0, z), new Vector3(-1, 0, z))).ToList();
        maker.MakeMesh(infos, false);
        var first = maker.GetComponent<MeshFilter>().sharedMesh;
        Assert.Equal(new[] { 0f, 0f, 0.5f, 0.5f, 1.5f, 1.5f }, first.uv.Select(uv => uv.y));
        maker.MakeMesh(infos);
        // One frame passes before the check. The first mesh is expected to be gone by then, and
        // Unity's == reports a destroyed object as null.
        Engine.Frames(1);
        Assert.True(first == null);
        Assert.True(maker.GetComponent<MeshCollider>().enabled);
    }

    [Fact]
    public void BackgroundMusicKeepsLoopingPastTheEndOfItsClip()
    {
        var clip = new AudioClip { name = "Music", length = 1f };
        Dralavel.SoundManager.Instance.Play(Dralavel.SoundType.BGM, clip);
        // Two seconds is twice the one-second clip's length, so the source is still playing only
        // if it loops.
        Engine.Seconds(2f);
        Assert.True(Dralavel.SoundManager.Instance.GetComponentsInChildren<AudioSource>().Single(a => a.clip == clip).isPlaying);
    }
}
