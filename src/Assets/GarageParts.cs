using UnityEngine;
using UnityEngine.Events;
using Dralavel;
using Dralavel.Skin;

/// <summary>
/// The UI prefabs the garage and the coin shop spawn (skin pages, car items, colour buttons, page dots, coins,
/// shop items), and the helpers that build UI parts as the inspector leaves them: a RectTransform, the part and
/// the tween curves it plays.
/// </summary>
static class GarageParts
{
    internal static readonly AnimationCurve Linear = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    internal static GameObject Ui(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    internal static T Parts<T>(string name, Transform parent) where T : uGUIParts
    {
        var parts = Ui(name, parent).AddComponent<T>().Set("movementCurve", Linear).Set("scaleCurve", Linear).Set("rotationCurve", Linear);
        if (parts is ImageParts) parts.Set("imageColorCurve", Linear);
        if (parts is BaseTextParts) parts.Set("textColorCurve", Linear).Set("languageKey", "");
        return parts;
    }

    internal static TextParts Label(string name, Transform parent, string languageKey) =>
        Parts<TextParts>(name, parent).Set("languageKey", languageKey);

    /// <summary>A button with the image its press moves; onClick is the handler the inspector wires, if any.</summary>
    internal static T Button<T>(string name, Transform parent, UnityAction onClick = null) where T : ButtonParts
    {
        var button = Parts<T>(name, parent);
        button.Set("buttonImage", Parts<ImageParts>("Image", button.transform));
        if (onClick == null) return button;
        var onClickEvent = new UnityEvent();
        onClickEvent.AddListener(onClick);
        return button.Set("onClick", onClickEvent);
    }

    internal static T Curves<T>(T mapObject) where T : MapObject =>
        mapObject.Set("movementCurve", Linear).Set("scaleCurve", Linear).Set("rotationCurve", Linear);

    internal static KagayakiEffect Kagayaki(Transform parent)
    {
        var kagayaki = Parts<KagayakiEffect>("Kagayaki", parent);
        Parts<ImageParts>("Shine", kagayaki.transform);
        return kagayaki;
    }

    internal static T NewCarItem<T>(string name, Transform parent) where T : CarItem
    {
        var item = Button<T>(name, parent);
        return item.Set("selectedSign", Signs[0]).Set("unlockedSign", Signs[1]).Set("lockedSign", Signs[2]).Set("modelTrans", Ui("Model", item.transform).transform);
    }

    static readonly Sprite[] Signs = { new Sprite { name = "Selected" }, new Sprite { name = "Unlocked" }, new Sprite { name = "Locked" } };

    [Asset("Garage/CarItem")]
    static GameObject CarItemPrefab() => NewCarItem<CarItem>("CarItem", null).gameObject;

    [Asset("Garage/SkinGroup")]
    static GameObject SkinGroupPrefab()
    {
        var group = Ui("SkinGroup", null).AddComponent<SkinGroup>();
        var items = Ui("Items", group.transform).AddComponent<Spawner>().Set("prefab", Resources.Load<GameObject>("Garage/CarItem"));
        return group.Set("spawner", items).gameObject;
    }

    [Asset("Garage/ColorChangeButton")]
    static GameObject ColorChangeButtonPrefab()
    {
        var button = Button<ColorChangeButton>("ColorChangeButton", null);
        return button.Set("shadow", Parts<ImageParts>("Shadow", button.transform)).gameObject;
    }

    [Asset("Garage/Dot")]
    static GameObject DotPrefab() => Parts<ImageParts>("Dot", null).gameObject;

    [Asset("Garage/Coin")]
    static GameObject CoinPrefab() => Parts<ImageParts>("Coin", null).gameObject;

    [Asset("Garage/SkinItem")]
    static GameObject SkinItemPrefab()
    {
        var item = Parts<SkinItem>("SkinItem", null);
        var info = Ui("Info", item.transform).AddComponent<SkinItemInfo>();
        var gauge = Parts<GaugeParts>("Gauge", info.transform);
        gauge.Set("fillArea", Parts<ImageParts>("Fill", gauge.transform));
        info.Set("icon", Parts<ImageParts>("CoinIcon", info.transform)).Set("priceText", Parts<TextParts>("Price", info.transform)).Set("gauge", gauge);
        return item.Set("thumbnail", Parts<ImageParts>("Thumbnail", item.transform)).Set("choiseIcon", Parts<ImageParts>("ChoiseIcon", item.transform)).gameObject;
    }
}
