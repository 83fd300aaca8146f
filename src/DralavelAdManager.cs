/*
 * Registers, with the HyperCasual ad settings, when interstitial ads may show for named placement
 * keys, and exposes those keys through getters. Init builds one composite condition for level
 * clear, crash, submerged and frame-out, and a variant requiring more plays for the car change.
 * The coin and color keys get no condition here.
 */
using UnityEngine;
using HyperCasual.Ads;
using HyperCasual.Conditions;
using HyperCasual;
using static HyperCasual.Calculator;
using Dralavel;

public class DralavelAdManager : SingletonMonoBehaviour<DralavelAdManager>
{
    /// <summary>
    /// 広告間隔
    /// </summary>
    const float interval = 30.0f;

    // 使われる順番に記載
    const string LevelClearKey = "LevelClear";
    const string CrashKey = "Crashed";
    const string SubmergedKey = "Submerged";
    const string FrameOutKey = "FrameOut";
    const string AddCoinKey = "AddCoin";
    const string MoreCoinKey = "MoreCoin";
    const string NewColorKey = "NewColor";
    const string ChangeCarKey = "ChangeCar";

    public string GetLevelClearKey { get { return LevelClearKey; } }
    public string GetCrashKey { get { return CrashKey; } }
    public string GetSubmergedKey { get { return SubmergedKey; } }
    public string GetFrameOutKey { get { return FrameOutKey; } }
    public string GetAddCoinKey { get { return AddCoinKey; } }
    public string GetMoreCoinKey { get { return MoreCoinKey; } }
    public string GetNewColorKey { get { return NewColorKey; } }
    public string GetChangeCarKey { get { return ChangeCarKey; } }

    protected override void Awake()
    {
        base.Awake();
        SetParent(GameStructure.Type.Manager);
    }

    /// <summary>
    /// 初回ゲームプレイ前に1回だけ読み込まれることを想定。
    /// </summary>
    public void Init(int adType)
    {
        // 各Keyに対して、広告表示したい条件と広告準備される条件を設定する。

        // プレイしてから30秒経ったか
        var interval_play_condition = ConditionFactory.IntervalFromOpen(interval, CompareOperation.GreaterThanOrEqualTo);
        // 前回広告を見てから30秒経ったか
        var interval_ad_condition = ConditionFactory.IntervalFromLastInterstitialAd(interval, CompareOperation.GreaterThanOrEqualTo);
        // インストールしてから45秒経ったか
        var interval_install_condition = ConditionFactory.IntervalFromInstall(45, CompareOperation.GreaterThanOrEqualTo);

        // 広告を見て30秒経ち、起動から30秒経ち、インストールから45秒過ぎているか
        var ad_condition1 = new AllCondition(interval_install_condition, interval_play_condition, interval_ad_condition);

        // 前回広告を見てからのプレー回数が3回以上か
        var playcount_ad_condition = ConditionFactory.PlayCountFromLastInterstitialAd(3, CompareOperation.GreaterThanOrEqualTo);

        // インストールから45秒過ぎているか、かつ、広告を見てからのプレー回数が3回以上か
        var ad_condition2 = new AllCondition(interval_install_condition, playcount_ad_condition);

        // どちらかの条件を満たすか
        var ad_condition = new AnyCondition(ad_condition1, ad_condition2);

        // コンディションを表示にする。
        SettingsObject<AdManager>.Instance.SetConditionToShow(LevelClearKey, ad_condition);
        // All four keys share the same condition object.
        SettingsObject<AdManager>.Instance.SetConditionToShow(CrashKey, ad_condition);
        SettingsObject<AdManager>.Instance.SetConditionToShow(SubmergedKey, ad_condition);
        SettingsObject<AdManager>.Instance.SetConditionToShow(FrameOutKey, ad_condition);

        // 前回広告を見てからのプレー回数が4回以上か
        var playcount_ad_condition2 = ConditionFactory.PlayCountFromLastInterstitialAd(4, CompareOperation.GreaterThanOrEqualTo);

        // インストールから45秒過ぎているか、かつ、広告を見てからのプレー回数が4回以上か
        var ad_condition2_2 = new AllCondition(interval_install_condition, playcount_ad_condition2);

        // ad_condition1 か ad_condition2_2 のどちらかを満たすか
        var ad_condition3 = new AnyCondition(ad_condition1, ad_condition2_2);
        // This differs from the others only in requiring 4 plays instead of 3. For example, 3
        // plays since the last ad with install over 45 seconds allows an ad on a crash, but not on
        // a car change unless ad_condition1 also holds.
        SettingsObject<AdManager>.Instance.SetConditionToShow(ChangeCarKey, ad_condition3);
    }
}
