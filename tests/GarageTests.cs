/*
 * Provides the base for garage tests, plus the garage and level-clear coin journeys. The base
 * seeds UnityEngine.Random with the saved level before the game launches, then spends the coins
 * held in memory so each test starts at zero. It offers helpers to tap the n-th of several objects
 * with one name, earn coins by rewarded videos, run the random unlock, clear a level, and read
 * unlocked cars, the show-room model and saved colours. The tests build on these: earn, unlock or
 * select, then check both the screen and the encrypted prefs.
 */
using System.Linq;
using Dralavel;
using HyperCasual.User;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Prefs = HyperCasual.IOUtility.PlayerPrefs;

/// <summary>A player at a saved level with no coins (coins live on in memory across tests, so they are spent first);
/// the random traffic is seeded so that driving a level ends the same way each time.</summary>
public abstract class GarageTest : GameTest
{
    /// <summary>
    /// Seeded runs as the base-constructor argument, so the seed is set before GameTest's
    /// constructor launches the game.
    /// </summary>
    protected GarageTest(int savedLevel) : base(Seeded(savedLevel))
    {
        MoneyManager.Instance.SpendMoney((int)MoneyManager.Instance.CurrentAmount);
    }

    static int Seeded(int savedLevel)
    {
        // The seed equals the level, for example 3 for a player saved at level 3, so the same
        // traffic comes back on each run.
        Random.InitState(savedLevel);
        return savedLevel;
    }

    protected static long Coins => MoneyManager.Instance.CurrentAmount;

    /// <summary>Taps the n-th of the objects that share a name (spawned items).</summary>
    protected static void Tap(string name, int n)
    {
        // The index chooses among active objects that share a name, such as the spawned
        // CarItem(Clone) entries.
        Assert.True(EventSystem.Tap(name, n), "no active object to tap named " + name + " " + n);
        Engine.Seconds(0.5f);
    }

    /// <summary>Opens the garage and watches a rewarded video per 100 coins wanted.</summary>
    protected static void OpenGarageWithCoins(int hundreds)
    {
        Tap("GarageButton");
        // Each MovieButton tap adds 100 coins, as J17 asserts, so a value of 3 gives 300.
        for (int i = 0; i < hundreds; i++) Tap("MovieButton");
    }

    /// <summary>Random unlock and the roulette run to their end.</summary>
    protected static void UnlockRandom()
    {
        // The tap's result is not asserted, so an unlock with too few coins passes through. The
        // three seconds let the roulette finish before any check.
        EventSystem.Tap("UnlockRandomButton");
        Engine.Seconds(3f);
    }

    /// <summary>Plays the level from the title, holding on, and after a crash gives up and plays it again, until it is cleared.</summary>
    protected static void ClearLevel()
    {
        // Makes at most five tries. Each try dismisses a pending Continue panel, starts from the
        // title, holds 40 seconds and waits 3 more. The loop ends once LevelClear shows, and the
        // assert fails the test if five tries were not enough.
        for (int i = 0; i < 5 && !Shown(PanelType.LevelClear); i++)
        {
            if (Shown(PanelType.Continue)) Tap("CancelButton");
            Tap("StartArea");
            Hold(40f);
            Engine.Seconds(3f);
        }
        Assert.True(Shown(PanelType.LevelClear));
    }

    protected static string[] UnlockedCars() =>
        Object.FindObjectsOfType<CarItem>().Where(i => i.IsUnlocked).Select(i => i.MySkinInfo.name).OrderBy(n => n).ToArray();

    /// <summary>
    /// Single throws unless the show room holds exactly one CarSkin.
    /// </summary>
    protected static string ShowRoomModel() => Object.FindObjectOfType<ShowRoom>().GetComponentsInChildren<CarSkin>().Single().name;

    /// <summary>
    /// The ?. yields null when no "Skin_" record is saved for that id.
    /// </summary>
    protected static bool[] SavedColors(int skinId) => Prefs.LoadEncryptedObject<SkinDataManager.SkinSaveData>("Skin_" + skinId)?.unlockList.ToArray();
}

public class GarageTests : GarageTest
{
    public GarageTests() : base(3) { }

    [Fact]
    public void J15_TitleGarageButtonOpensGarageWithSkinPagesAndCoins()
    {
        Tap("GarageButton");
        Assert.True(Shown(PanelType.Shop));
        Assert.False(Shown(PanelType.Title));
        // The garage opens with 14 car items across its pages, and the coin text reads "0".
        Assert.Equal(14, Object.FindObjectsOfType<CarItem>().Length);
        Assert.Contains(Object.FindObjectOfType<GaragePanel>().GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.name == "CoinText" && t.text == "0");
    }

    [Fact]
    public void J16_RandomUnlockSpendsThePriceAndUnlocksALockedSkin_NothingWhenShort()
    {
        Tap("GarageButton");
        var before = UnlockedCars();
        UnlockRandom();
        // With no coins the unlock spends nothing and the unlocked set stays as it was.
        Assert.Equal(0, Coins);
        Assert.Equal(before, UnlockedCars());

        Tap("MovieButton");
        UnlockRandom();
        Assert.Equal(0, Coins);
        // After one video, the unlock spends the 100 coins and exactly one new car appears. Its
        // prefs key is its group number, an underscore and its name, and the price rises to "200".
        var unlocked = UnlockedCars().Except(before).Single();
        var item = Object.FindObjectsOfType<CarItem>().Single(i => i.MySkinInfo.name == unlocked);
        Assert.True(Prefs.LoadEncryptedBool((int)item.MyGroupType + "_" + unlocked, false));
        Assert.Equal(unlocked + "0(Clone)", ShowRoomModel());
        Assert.Equal("200", GameObject.Find("UnlockRandomButton").transform.Find("Price").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void J17_GarageMovieGivesAndSaves100Coins()
    {
        OpenGarageWithCoins(1);
        Assert.Equal(100, Coins);
        Assert.Equal(100, HyperCasual.User.UserDataManager.Instance.GetVirtualCoin("VirtualCoin").Current);
    }

    [Fact]
    public void J18_GarageNewColorButtonUnlocksTheSelectedSkinsNextColour()
    {
        OpenGarageWithCoins(1);
        UnlockRandom();
        // After one unlock, the only unlocked item with an id other than 0 is the won skin, and it
        // starts with only its first colour.
        var item = Object.FindObjectsOfType<CarItem>().Single(i => i.IsUnlocked && i.MySkinInfo.id != 0);
        Assert.Equal(new[] { true, false, false }, item.MySkinSaveData.unlockList);
        Tap("NewColorButton");
        Engine.Seconds(2f);
        Assert.Equal(new[] { true, true, false }, SavedColors(item.MySkinInfo.id));
    }

    [Fact]
    public void J19_SelectedSkinAndColourAreEquippedAndSaved_CrashesStillWork()
    {
        Tap("GarageButton");
        Tap("CarItem(Clone)", 1);
        Tap("ColorChangeButton(Clone)", 2);
        Tap("DecideButton");
        var saved = Prefs.LoadEncryptedObject<SkinData>("Skin");
        // Item 1 with colour button 2 (index 1) must save Skin group, skin 0, colour 1, and give
        // the player a blue theme colour.
        Assert.Equal((GroupType.Skin, 0, 1), (saved.groupType, saved.skinId, saved.colorId));
        Assert.Equal(Color.blue, Player.MyCarSkin.ThemaColor.colorKeys[0].color);

        Tap("BackButton");
        Tap("StartArea");
        Hold(40f);
        // After a 40-second hold, the equipped model's CapsuleCollider must be disabled.
        Assert.False(Player.GetComponent<PlayerModel>().MyModelTrans.GetComponent<CapsuleCollider>().enabled);
    }

    [Fact]
    public void J18_LevelClearNewColourOpensTheGarageWithTheEquippedSkinsNextColour()
    {
        OpenGarageWithCoins(1);
        UnlockRandom();
        Tap("DecideButton");
        // The equipped skin's id is read back from the saved SkinData; its colours are checked
        // after the clear.
        var id = Prefs.LoadEncryptedObject<SkinData>("Skin").skinId;
        Tap("BackButton");
        ClearLevel();

        Tap("UnlockNewColorButton");
        Engine.Seconds(2f);
        Assert.True(Shown(PanelType.Shop));
        // Clearing level 3 saves CurrentLevel as 4 before the garage opens from the clear screen.
        Assert.Equal(4, Prefs.LoadEncryptedInt("CurrentLevel", 0));
        Assert.Equal(new[] { true, true, false }, SavedColors(id));
    }

    [Fact]
    public void J20_LevelClearTransSkinOpensTheGarageAtTheNextLevel()
    {
        OpenGarageWithCoins(1);
        Tap("BackButton");
        ClearLevel();

        Tap("TransSkinButton");
        Engine.Seconds(1f);
        Assert.True(Shown(PanelType.Shop));
        Assert.Equal(4, Prefs.LoadEncryptedInt("CurrentLevel", 0));
        // The next level must be both saved and loaded: prefs and LevelManager both read 4.
        Assert.Equal(4, LevelManager.Instance.CurrentLevel);
    }

    [Fact]
    public void J21_CoinShopSellsALockedSkinForItsPrice()
    {
        // Three videos give 300 coins, the price of the second skin-shop item, so the purchase
        // leaves 0.
        OpenGarageWithCoins(3);
        var shop = Object.FindObjectOfType<SkinShop>();
        var unlocked = shop.GetUnlockedAmount();
        Tap("SkinItem(Clone)", 2);
        Assert.Equal("300", GameObject.Find("PurchaseDialog").transform.Find("CoinType/Price").GetComponent<UnityEngine.UI.Text>().text);
        Tap("PurchaseButton");
        Assert.Equal(0, Coins);
        Assert.True(Prefs.LoadEncryptedBool("0_Cab", false));
        Assert.Equal(1, shop.CurrentSelectItem.Order);
        // The collected text has the form "n/5", so 2 unlocked before the purchase must read "3/5"
        // after it.
        Assert.Equal(unlocked + 1 + "/5", shop.collectedAmountText.GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void J21_TheGarageAnnouncesASkinItsAchievementJustUnlockedAndUsesItFromTheNotice()
    {
        // The achievement manager is a settings singleton that lives across tests, so it is reset
        // first and again in finally.
        var achievements = HyperCasual.SettingsObject<AchievementManager>.Instance;
        achievements.ResetData();
        try
        {
            // Raises the total games to at least 10. Math.Max keeps the increment from going
            // negative when 10 or more were already played. The achievements are then checked and
            // the game relaunched.
            UserDataManager.Instance.IncrementGamePlayCount(System.Math.Max(0, 10 - UserDataManager.Instance.GetTotalGames()));
            achievements.CheckAllAchievements();
            Launch();
            Tap("GarageButton");
            Assert.True(Shown(PanelType.NewSkinNotify));
            var description = GameObject.Find("NewSkinDescription").GetComponent<UnityEngine.UI.Text>().text;
            Tap("UseButton");
            Assert.False(Shown(PanelType.NewSkinNotify));
            // Use must select the shop item of the announced skin, whose achievement description
            // matches the notice text.
            Assert.Equal(description, Object.FindObjectOfType<SkinShop>().CurrentSelectItem.MyAchievement.GetDescription());
        }
        finally
        {
            achievements.ResetData();
        }
    }
}

public class LevelClearCoinTests : GarageTest
{
    public LevelClearCoinTests() : base(5) { }

    [Fact]
    public void J17_LevelClearMoreCoinRaisesTheEarnedCoins()
    {
        ClearLevel();
        var coin = HyperCasual.User.UserDataManager.Instance.GetVirtualCoin("VirtualCoin");
        // The saved coins and this run's earnings are read before MoreCoinButton, so the raise and
        // the saved total can both be checked.
        long saved = coin.Current, earned = MoneyManager.Instance.TotalEarnMoney;
        Tap("MoreCoinButton");
        var raised = MoneyManager.Instance.TotalEarnMoney;
        Assert.True(raised > earned);
        Tap("NextButton");
        // Next must add the raised earnings to the coins saved before.
        Assert.Equal(saved + raised, coin.Current);
    }
}
