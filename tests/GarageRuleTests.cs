/*
 * Checks garage rules for a player saved at level 3: the random-unlock price for a saved unlock
 * count and page, the roulette choosing only a locked skin of the page it draws from, where a new
 * colour is saved, how a page drag snaps, the title demo's finger, and an item prepared again with
 * another skin. Each test writes encrypted prefs, then calls Launch so the game reads them, then
 * drives taps, drags and frames before it asserts.
 */
using System.Linq;
using Dralavel;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Prefs = HyperCasual.IOUtility.PlayerPrefs;

public class GarageRuleTests : GarageTest
{
    public GarageRuleTests() : base(3) { }

    /// <summary>
    /// GameObject.Find only sees active objects, so this works only while the garage is open.
    /// </summary>
    static string PriceText() => GameObject.Find("UnlockRandomButton").transform.Find("Price").GetComponent<UnityEngine.UI.Text>().text;

    [Theory]
    [InlineData(1, 0, "100")]
    [InlineData(3, 0, "300")]
    [InlineData(6, 0, "600")]
    [InlineData(9, 0, "600")]
    [InlineData(1, 4, "1800")]
    [InlineData(9, 4, "1800")]
    public void RandomUnlockCosts100PerUnlockUpTo600_TheSpecialPage1800(int savedCount, int page, string price)
    {
        // The count is written before Launch so the new start reads it. By the data rows, a count
        // of 3 shows "300" and a count of 9 still shows "600".
        Prefs.SaveEncryptedInt("CountOfRandomUnlock", savedCount);
        Launch();
        Tap("GarageButton");
        // A page is taken as 1080 units wide, so a drag of -1080 × page moves left onto that page.
        // Page 4, the special page, shows 1800 for either count.
        if (page > 0) EventSystem.Drag("SpecialCarItem0", new Vector2(-1080f * page, 0f));
        Engine.Seconds(1f);
        Assert.Equal(price, PriceText());
    }

    [Theory]
    [InlineData("0_Taxi", "Police")]
    [InlineData("0_Police", "Taxi")]
    [InlineData("0_Taxi,0_Police", null)]
    public void RouletteUnlocksOnlyALockedSkinOfThePage_NothingSpentWhenNoneIsLeft(string unlockedKeys, string expected)
    {
        // Each key is a group number, an underscore and a skin name; a comma-separated list
        // unlocks several skins.
        foreach (var key in unlockedKeys.Split(',')) Prefs.SaveEncryptedBool(key, true);
        Launch();
        // One video gives 100 coins. The check below expects 0 coins left when a skin was won, and
        // all 100 kept when the page had no locked skin.
        OpenGarageWithCoins(1);
        UnlockRandom();
        // Whether a skin was won or none was left, every Skin-group item must end up unlocked.
        var page = Object.FindObjectsOfType<CarItem>().Where(i => i.MyGroupType == GroupType.Skin);
        Assert.All(page, i => Assert.True(i.IsUnlocked));
        Assert.Equal(expected == null ? 100 : 0, Coins);
        // The show room spawns the won skin as its name, colour index 0 and "(Clone)", for example
        // "Police0(Clone)".
        if (expected != null) Assert.Equal(expected + "0(Clone)", ShowRoomModel());
    }

    [Theory]
    [InlineData("0_Taxi", 1, "CarItem(Clone)", 2)]
    [InlineData("1_Truck", 10, "CarItem(Clone)", 4)]
    [InlineData("3_Rocket", 40, "SpecialCarItem0", 1)]
    public void NewColourIsSavedUnderTheSelectedSkinsId(string unlockKey, int skinId, string item, int n)
    {
        Prefs.SaveEncryptedBool(unlockKey, true);
        Launch();
        Tap("GarageButton");
        // The item is found by name and index: the second CarItem(Clone) for the taxi, the fourth
        // for the truck, or SpecialCarItem0 for skin 40.
        Tap(item, n);
        Tap("NewColorButton");
        Engine.Seconds(2f);
        // The selected skin's record goes from its first colour to its first two, and skin 0's
        // record must read all three as unlocked.
        Assert.Equal(new[] { true, true, false }, SavedColors(skinId));
        Assert.Equal(new[] { true, true, true }, SavedColors(0));
    }

    /// <summary>A drag past the last page snaps back onto it, not a page beyond the content.</summary>
    [Fact]
    public void ADragPastTheLastPageSnapsOntoIt()
    {
        Tap("GarageButton");
        // The drag covers 4.6 pages, beyond the last index (4). After a second it must settle on
        // index 4 with a normalised x of 1, to 2 decimals.
        EventSystem.Drag("SpecialCarItem0", new Vector2(-1080f * 4.6f, 0f));
        Engine.Seconds(1f);
        var pages = Object.FindObjectOfType<ScrollSnap>();
        Assert.Equal(4, pages.hIndex);
        Assert.Equal(1f, pages.normalizedPosition.x, 2);
    }

    /// <summary>The title's tap-and-hold demo (set to one cycle) fades out after its full run; shown again on the way
    /// back from the garage, its finger and circle are seen again.</summary>
    [Fact]
    public void TheTapAndHoldDemoShowsItsFingerAgainAfterAFullRun()
    {
        // With one cycle, the demo's run fits inside the five seconds waited next.
        Object.FindObjectOfType<TapAndHoldOperationViewer>().Set("repeatCount", 1);
        var finger = GameObject.Find("Finger").GetComponent<UnityEngine.UI.Image>();
        var circle = GameObject.Find("Circle").GetComponent<UnityEngine.UI.Image>();
        Engine.Seconds(5f);
        Assert.False(finger.gameObject.activeInHierarchy);
        Tap("GarageButton");
        Tap("BackButton");
        // A trip to the garage and back must turn the finger on again at full alpha, and the
        // circle at full alpha too.
        Assert.True(finger.gameObject.activeInHierarchy);
        Assert.Equal((1f, 1f), (finger.color.a, circle.color.a));
    }

    /// <summary>An item selected once and prepared again with another skin unlocks a colour of the new skin.</summary>
    [Fact]
    public void AnItemPreparedAgainWithAnotherSkinUnlocksAColourOfThatSkin()
    {
        Prefs.SaveEncryptedBool("0_Taxi", true);
        Prefs.SaveEncryptedBool("0_Police", true);
        Launch();
        Tap("GarageButton");
        Tap("CarItem(Clone)", 1);
        Tap("CarItem(Clone)", 2);
        var items = Object.FindObjectsOfType<CarItem>().Where(i => i.MyGroupType == GroupType.Skin).ToList();
        // Prepare points the skin-0 item at skin 2's info, so tapping item 1 again selects skin 2,
        // and the new colour must be saved under "Skin_2".
        items.Single(i => i.MySkinInfo.id == 0).Prepare(items.Single(i => i.MySkinInfo.id == 2).MySkinInfo, GroupType.Skin, null);
        Tap("CarItem(Clone)", 1);
        Tap("NewColorButton");
        Engine.Seconds(2f);
        Assert.Equal(new[] { true, true, false }, SavedColors(2));
    }
}
