using System.Linq;
using UnityEngine;
using Dralavel;
using Dralavel.Skin;
using static GarageParts;
using static MainScene;

/// <summary>
/// The Main scene's Shop panel: the garage (skin pages, show room, colour buttons, random unlock, coins by ad,
/// decide and back) and the coin shop, with the fields and the button handlers the inspector sets and the
/// linear tween curves it leaves on the parts.
/// The scene sets what lies outside the panel: SkinShop.playerModel, and the Game panel's
/// TapAndHoldOperationViewer when it is built after this panel.
/// </summary>
public static class ShopPanel
{
    public static GameObject Build(Transform canvas)
    {
        // Objects wake in the order they are made. The garage's parts come first, as Garage.Awake prepares them;
        // then the garage, which hides itself there; then the panel, whose Awake so gathers none of the garage's
        // parts (a Panel deactivates the parts it gathers, and ShopPanel.Activate shows only the garage).
        var showRoom = BuildShowRoom();
        var garagePanel = BuildGaragePanel(showRoom);
        var coinShop = BuildCoinShop();
        var garage = Obj("Garage", null, typeof(RectTransform), typeof(Garage)).GetComponent<Garage>().Set("garagePanel", garagePanel).Set("showRoom", showRoom);
        garagePanel.transform.SetParent(garage.transform, false);
        showRoom.transform.SetParent(garage.transform, false);
        coinShop.transform.SetParent(garage.transform, false);

        var panel = Ui<Dralavel.Skin.ShopPanel>("ShopPanel", canvas);
        panel.panelType = PanelType.Shop;
        panel.Set("tutorial", canvas.GetComponentInChildren<TapAndHoldOperationViewer>(true)).Set("garage", garage);
        garage.transform.SetParent(panel.transform, false);
        return LinearParts(panel).gameObject;
    }

    static ShowRoom BuildShowRoom()
    {
        var showRoom = Curves(new GameObject("ShowRoom").AddComponent<ShowRoom>());
        var model = Curves(new GameObject("Model").AddComponent<MapObject>());
        model.transform.SetParent(showRoom.transform, false);
        var praise = new GameObject("PraiseEffect").AddComponent<BaseEffect>();
        praise.transform.SetParent(showRoom.transform, false);
        return showRoom.Set("model", model).Set("praiseEffect", praise);
    }

    static GaragePanel BuildGaragePanel(ShowRoom showRoom)
    {
        var garagePanel = Obj("GaragePanel", null, typeof(RectTransform), typeof(GaragePanel)).GetComponent<GaragePanel>();
        var ui = garagePanel.transform;
        var coinEffect = Ui<GetCoinEffect>("CoinEffect", ui);
        coinEffect.GetComponent<Spawner>().Set("prefab", Resources.Load<GameObject>("Garage/Coin"));

        var unlockButton = Button<UnlockRandomButton>("UnlockRandomButton", ui, null, "Image");
        OnClick(unlockButton, garagePanel.OnTapRandomUnlock);
        Label("Label", unlockButton.transform, "skin.get");
        unlockButton.Set("priceText", Ui<TextParts>("Price", unlockButton.transform))
            .Set("kagayakiEffect", Kagayaki(unlockButton.transform, "Shine")).Set("guardImage", Ui<ImageParts>("Guard", unlockButton.transform));
        OnClick(Button<ButtonParts>("MovieButton", ui, null, "Image"), garagePanel.OnTapMovie);
        OnClick(Button<ButtonParts>("BackButton", ui, null, "Image"), () =>
        {
            PanelSwitcher.Instance.SwitchEvent(PanelType.Title);
            PanelSwitcher.Instance.ShowEvent(PanelType.Game);
        });
        var tapGuard = Ui<ImageParts>("TapGuard", ui);
        tapGuard.gameObject.SetActive(false);
        var showRoomGuard = Ui<ImageParts>("ShowRoomGuard", ui);
        showRoomGuard.gameObject.SetActive(false);
        showRoom.Set("guardWindow", showRoomGuard);

        var skinList = Ui<SkinList>("SkinList", ui);
        var list = skinList.transform;
        // A page per group side by side in the content, one view wide each; ScrollSnap pages only across.
        var pages = Ui<ScrollSnap>("SkinPages", list);
        pages.vertical = false;
        var groupList = Ui<SkinGroupList>("SkinGroupList", pages.transform);
        ((RectTransform)pages.transform).sizeDelta = new Vector2(1080f, 800f);
        ((RectTransform)groupList.transform).sizeDelta = new Vector2(1080f * System.Enum.GetValues(typeof(GroupType)).Length, 800f);
        pages.content = (RectTransform)groupList.transform;

        // The Special page holds items placed in the scene, one per skin of its table; SkinGroupList shows it.
        var special = Ui<SpecialSkinGroup>("SpecialSkinGroup", list);
        special.gameObject.SetActive(false);
        int specialCount = Resources.Load<SkinTable>("Tables/SpecialSkinTable").SkinCount;
        special.Set("prepareItemList", Enumerable.Range(0, specialCount).Select(i =>
        {
            var item = NewCarItem<SpecialCarItem>("SpecialCarItem" + i, special.transform);
            return item.Set("backLight", Ui<ImageParts>("BackLight", item.transform));
        }));

        var tabDot = Ui<TabDot>("TabDot", list);
        tabDot.Set("spawner", tabDot.gameObject.AddComponent<Spawner>().Set("prefab", Resources.Load<GameObject>("Garage/Dot")));
        var colorButtons = Ui<ColorButtonSpawner>("ColorButtons", list).Set("prefab", Resources.Load<GameObject>("Garage/ColorChangeButton"));
        var newColorButton = Button<NewColorButton>("NewColorButton", list, null, "Image");
        Label("Label", newColorButton.transform, "skin.newcolor");
        newColorButton.Set("skinList", skinList).Set("kagayakiEffect", Kagayaki(newColorButton.transform, "Shine"));
        OnClick(Button<ButtonParts>("DecideButton", list, null, "Image"), skinList.OnDecide);

        groupList.Set("skinList", skinList).Set("scrollSnap", pages).Set("tabDot", tabDot).Set("tapGuardWindow", tapGuard)
            .Set("unlockRandomButton", unlockButton).Set("specialSkinGroup", special)
            .Set("spawner", groupList.gameObject.AddComponent<Spawner>().Set("prefab", Resources.Load<GameObject>("Garage/SkinGroup")));
        skinList.Set("skinGroupList", groupList).Set("showRoom", showRoom).Set("colorButtonSpawner", colorButtons).Set("newColorButton", newColorButton);
        return garagePanel.Set("currentCoinText", Ui<CurrentCoinText>("CoinText", ui)).Set("skinList", skinList)
            .Set("unlockRandomButton", unlockButton).Set("coinEffect", coinEffect);
    }

    /// <summary>The coin shop: the skin shop with its tab and items, the purchase dialog and the warning.</summary>
    static ShopManager BuildCoinShop()
    {
        var manager = Obj("CoinShop", null, typeof(RectTransform), typeof(ShopManager)).GetComponent<ShopManager>();
        // Shop.Awake names its tab, so the tab (and its label) wakes first.
        var tab = Ui<ShopTab>("ShopTab", null);
        Ui<TextParts>("Name", tab.transform);
        var shop = Ui<SkinShop>("SkinShop", manager.transform);
        tab.transform.SetParent(shop.transform, false);
        shop.shopType = ShopType.Skin;
        shop.collectedAmountText = Ui<TextParts>("Collected", shop.transform);
        var page = Ui<ImageParts>("Page", shop.transform);
        Ui<Spawner>("Items", page.transform).Set("prefab", Resources.Load<GameObject>("Garage/SkinItem"));
        shop.Set("shopTable", Resources.Load<ShopTable>("Tables/ShopTable")).Set("background", page);

        var dialog = Ui<PurchaseDialog>("PurchaseDialog", manager.transform);
        var coinType = Obj("CoinType", dialog.transform);
        var achievementType = Obj("AchievementType", dialog.transform);
        var gauge = Ui<GaugeParts>("Gauge", achievementType.transform);
        gauge.Set("fillArea", Ui<ImageParts>("Fill", gauge.transform)).Set("progressText", Ui<TextParts>("Progress", gauge.transform));
        dialog.Set("messageText", Ui<TextParts>("Message", dialog.transform)).Set("thumbnail", Ui<ImageParts>("Thumbnail", dialog.transform))
            .Set("priceText", Ui<TextParts>("Price", coinType.transform)).Set("gauge", gauge)
            .Set("coinType", coinType.transform).Set("achievementType", achievementType.transform);
        OnClick(Button<ButtonParts>("PurchaseButton", coinType.transform, null, "Image"), dialog.OnTapPurchaseButton);
        OnClick(Button<ButtonParts>("PurchaseCancelButton", dialog.transform, null, "Image"), manager.OnTapCancel);

        var warning = Ui<Dialog>("WarningDialog", manager.transform);
        warning.Set("messageText", Ui<TextParts>("Message", warning.transform));
        OnClick(Button<ButtonParts>("WarningOkButton", warning.transform, null, "Image"), warning.Hide);
        return manager.Set("warningDialog", warning);
    }
}
