// The Settings/<Type> assets (Resources/Settings in Unity) whose type's defaults are not enough:
// the rate dialog prefab, the products that stop ads, the re-engagement notifications, the promoted
// games, and the purchase manager whose presence turns those product checks on.
using System.Collections.Generic;
using HyperCasual.Ads;
using HyperCasual.CrossPromotion;
using HyperCasual.Notification;
using HyperCasual.Store.Purchase;
using HyperCasual.Store.Rate;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Each Asset method builds a fresh ScriptableObject and fills its fields by name through Set.
/// </summary>
static class SettingsAssets
{
    /// <summary>
    /// The same product id stops both banner and interstitial loading.
    /// </summary>
    const string NoAds = "trafficrun-noads";

    [Asset("Settings/PurchaseManager")]
    static PurchaseManager PurchaseManager() => ScriptableObject.CreateInstance<PurchaseManager>();

    [Asset("Settings/AdManager")]
    static AdManager AdManager() => ScriptableObject.CreateInstance<AdManager>().Set("unityProductIdsForStopLoadingBanner", new[] { NoAds })
        .Set("unityProductIdsForStopLoadingInterstitial", new[] { NoAds }).Set("unityProductIdsForStopLoadingRewardBasedVideo", new string[0]);

    [Asset("Settings/ReengagementNotificationManager")]
    static ReengagementNotificationManager ReengagementNotificationManager() =>
        ScriptableObject.CreateInstance<ReengagementNotificationManager>().Set("defaultReengagementRemoteConfigJson",
            "{\"notifications\":[{\"body\":\"Your car is waiting for you!\",\"delay\":\"1d\"}," +
            "{\"body\":\"New roads to cross today!\",\"delay\":\"3d\"}," +
            "{\"body\":\"Come back and beat your best score!\",\"delay\":\"1d\",\"time\":\"19:00\",\"repeat\":\"7dx4\"}]}");

    [Asset("Settings/CrossPromotionAdManager")]
    static CrossPromotionAdManager CrossPromotionAdManager()
    {
        var settings = ScriptableObject.CreateInstance<CrossPromotionAdSettings>();
        // Each entry has a blank VideoClip named after its game; the links point to example
        // identifiers.
        settings.settings = new List<CrossPromotionAdSetting>
        {
            new CrossPromotionAdSetting { AppTitleText = "Block Jump", AppIdentifier = "com.example.blockjump", VideoClip = new VideoClip { name = "BlockJump" },
                AndroidClickLink = "market://details?id=com.example.blockjump", IOSClickLink = "itms-apps://itunes.apple.com/app/id1" },
            new CrossPromotionAdSetting { AppTitleText = "Paper Plane", AppIdentifier = "com.example.paperplane", VideoClip = new VideoClip { name = "PaperPlane" },
                AndroidClickLink = "market://details?id=com.example.paperplane", IOSClickLink = "itms-apps://itunes.apple.com/app/id2" },
        };
        return ScriptableObject.CreateInstance<CrossPromotionAdManager>().Set("presetCrossPromotionAdSettings", settings);
    }

    /// <summary>The rate dialog prefab: its own canvas, a background that postpones, the title and five stars.</summary>
    [Asset("Settings/RateManager")]
    static RateManager RateManager()
    {
        var root = MainScene.Obj("RateDialog", null, typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(RateDialog));
        var dialog = root.GetComponent<RateDialog>();
        var background = MainScene.Obj("RateBackground", root.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
        // Tapping the background outside the window calls the dialog's PostponeToRate.
        background.onClick.AddListener(dialog.PostponeToRate);
        var window = MainScene.Obj("RateWindow", root.transform, typeof(Image));
        var stars = new List<RateStar>();
        // Star names count from 1 while their index counts from 0. For example, RateStar3 has
        // index 2.
        for (int i = 0; i < 5; i++)
        {
            var star = MainScene.Obj("RateStar" + (i + 1), window.transform, typeof(Image), typeof(RateStar)).GetComponent<RateStar>();
            star.Set("sprite", star.GetComponent<Image>()).Set("index", i);
            // Each of the four pointer fields gets its own event wired to the matching dialog
            // handler, which receives an int.
            Listen(star, "onPointerDown", dialog.OnPointerDownAtStar);
            Listen(star, "onPointerEnter", dialog.OnPointerEnterAtStar);
            Listen(star, "onPointerExit", dialog.OnPointerExitAtStar);
            Listen(star, "onPointerUp", dialog.OnPointerUpAtStar);
            stars.Add(star);
        }
        dialog.Set("canvas", root.GetComponent<CanvasScaler>()).Set("background", background)
            .Set("titleLabel", MainScene.Obj("RateTitle", window.transform, typeof(Text)).GetComponent<Text>()).Set("stars", stars);
        // This runs only after every field and listener on the dialog is in place.
        MainScene.Serialize(root);
        return ScriptableObject.CreateInstance<RateManager>().Set("rateDialogPrefab", root);
    }

    /// <summary>
    /// A new RateStarEvent is made per field and star, so no two fields share listeners.
    /// </summary>
    static void Listen(RateStar star, string field, UnityAction<int> action)
    {
        var ev = new RateStar.RateStarEvent();
        ev.AddListener(action);
        star.Set(field, ev);
    }
}
