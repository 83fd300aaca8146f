using System;
using HyperCasual;
using HyperCasual.User;
using Xunit;
using EncryptedPrefs = HyperCasual.IOUtility.PlayerPrefs;

public class FrameworkRuleTests : GameTest
{
    [Fact]
    public void LoginDaysCountOncePerDayAndContinuousDaysRestartAfterAGap()
    {
        var user = SettingsObject<UserDataManager>.Instance;
        var day = DateTime.Now.Date.AddYears(1);
        user.Login(day);
        int total = user.GetTotalLoginDays();
        user.Login(day.AddHours(5));
        Assert.Equal(total, user.GetTotalLoginDays());
        int continuous = user.GetContinuousLoginDays();
        user.Login(day.AddDays(1));
        Assert.Equal((total + 1, continuous + 1), (user.GetTotalLoginDays(), user.GetContinuousLoginDays()));
        user.Login(day.AddDays(3));
        Assert.Equal((total + 2, 1), (user.GetTotalLoginDays(), user.GetContinuousLoginDays()));
    }

    [Fact]
    public void CoinsAreRefusedWhenShortAndNothingIsSpent()
    {
        var money = Dralavel.MoneyManager.Instance;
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
        Assert.DoesNotContain("4321", UnityEngine.PlayerPrefs.GetString("TestKey"));
        EncryptedPrefs.DeleteEncryptedKey("TestKey");
        Assert.Equal(7, EncryptedPrefs.LoadEncryptedInt("TestKey", 7));
        Assert.Null(EncryptedPrefs.LoadEncryptedObject<UserDataManager.VirtualCoin>("TestKey"));
    }
}
