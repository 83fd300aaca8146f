using UnityEngine;
using Dralavel;
using Dralavel.Skin;
using static MainScene;

/// <summary>
/// The UI prefabs the garage and the coin shop spawn (skin pages, car items, colour buttons, page dots, coins,
/// shop items), built with the scene's helpers, and the linear tween curves the inspector leaves on the
/// garage's parts.
/// </summary>
static class GarageParts
{
    internal static readonly AnimationCurve Linear = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    /// <summary>Linear tween curves on a map object or a UI part.</summary>
    internal static T Curves<T>(T parts) where T : Component
    {
        parts.Set("movementCurve", Linear).Set("scaleCurve", Linear).Set("rotationCurve", Linear);
        if (parts is ImageParts) parts.Set("imageColorCurve", Linear);
        if (parts is BaseTextParts) parts.Set("textColorCurve", Linear);
        return parts;
    }

    /// <summary>Linear tween curves on every UI part under root.</summary>
    internal static T LinearParts<T>(T root) where T : Component
    {
        foreach (var parts in root.GetComponentsInChildren<uGUIParts>(true)) Curves(parts);
        return root;
    }

    internal static T NewCarItem<T>(string name, Transform parent) where T : CarItem
    {
        var item = Button<T>(name, parent, null, "Image");
        return item.Set("selectedSign", Signs[0]).Set("unlockedSign", Signs[1]).Set("lockedSign", Signs[2]).Set("modelTrans", Obj("Model", item.transform).transform);
    }

    static readonly Sprite[] Signs = { new Sprite { name = "Selected" }, new Sprite { name = "Unlocked" }, new Sprite { name = "Locked" } };

    [Asset("Garage/CarItem")]
    static GameObject CarItemPrefab() => LinearParts(NewCarItem<CarItem>("CarItem", null)).gameObject;

    [Asset("Garage/SkinGroup")]
    static GameObject SkinGroupPrefab()
    {
        var group = Obj("SkinGroup", null, typeof(RectTransform), typeof(SkinGroup)).GetComponent<SkinGroup>();
        var items = Ui<Spawner>("Items", group.transform).Set("prefab", Resources.Load<GameObject>("Garage/CarItem"));
        return group.Set("spawner", items).gameObject;
    }

    [Asset("Garage/ColorChangeButton")]
    static GameObject ColorChangeButtonPrefab()
    {
        var button = Button<ColorChangeButton>("ColorChangeButton", null, null, "Image");
        return LinearParts(button.Set("shadow", Ui<ImageParts>("Shadow", button.transform))).gameObject;
    }

    [Asset("Garage/Dot")]
    static GameObject DotPrefab() => LinearParts(Ui<ImageParts>("Dot", null)).gameObject;

    [Asset("Garage/Coin")]
    static GameObject CoinPrefab() => LinearParts(Ui<ImageParts>("Coin", null)).gameObject;

    [Asset("Garage/SkinItem")]
    static GameObject SkinItemPrefab()
    {
        var item = Ui<SkinItem>("SkinItem", null);
        var info = Ui<SkinItemInfo>("Info", item.transform);
        var gauge = Ui<GaugeParts>("Gauge", info.transform);
        gauge.Set("fillArea", Ui<ImageParts>("Fill", gauge.transform));
        info.Set("icon", Ui<ImageParts>("CoinIcon", info.transform)).Set("priceText", Ui<TextParts>("Price", info.transform)).Set("gauge", gauge);
        return LinearParts(item.Set("thumbnail", Ui<ImageParts>("Thumbnail", item.transform)).Set("choiseIcon", Ui<ImageParts>("ChoiseIcon", item.transform))).gameObject;
    }
}
