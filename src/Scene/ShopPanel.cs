using System.Linq;
using UnityEngine;
using Dralavel;
using Dralavel.Skin;
using static GarageParts;

/// <summary>
/// The Main scene's Shop panel: the garage (skin pages, show room, colour buttons, random unlock, coins by ad,
/// decide and back) and the coin shop, with the fields and the button handlers the inspector sets.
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
        var garage = Ui("Garage", null).AddComponent<Garage>().Set("garagePanel", garagePanel).Set("showRoom", showRoom);
        garagePanel.transform.SetParent(garage.transform, false);
        showRoom.transform.SetParent(garage.transform, false);
        coinShop.transform.SetParent(garage.transform, false);

        var panel = Ui("ShopPanel", canvas).AddComponent<Dralavel.Skin.ShopPanel>();
        panel.panelType = PanelType.Shop;
        panel.Set("tutorial", canvas.GetComponentInChildren<TapAndHoldOperationViewer>(true)).Set("garage", garage);
        garage.transform.SetParent(panel.transform, false);
        return panel.gameObject;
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
        var garagePanel = Ui("GaragePanel", null).AddComponent<GaragePanel>();
        var ui = garagePanel.transform;
        var coinEffect = Parts<GetCoinEffect>("CoinEffect", ui);
        coinEffect.GetComponent<Spawner>().Set("prefab", Resources.Load<GameObject>("Garage/Coin"));

        var unlockButton = Button<UnlockRandomButton>("UnlockRandomButton", ui, garagePanel.OnTapRandomUnlock);
        Label("Label", unlockButton.transform, "skin.get");
        unlockButton.Set("priceText", Parts<TextParts>("Price", unlockButton.transform))
            .Set("kagayakiEffect", Kagayaki(unlockButton.transform)).Set("guardImage", Parts<ImageParts>("Guard", unlockButton.transform));
        Button<ButtonParts>("MovieButton", ui, garagePanel.OnTapMovie);
        Button<ButtonParts>("BackButton", ui, () =>
        {
            PanelSwitcher.Instance.SwitchEvent(PanelType.Title);
            PanelSwitcher.Instance.ShowEvent(PanelType.Game);
        });
        var tapGuard = Parts<ImageParts>("TapGuard", ui);
        tapGuard.gameObject.SetActive(false);
        var showRoomGuard = Parts<ImageParts>("ShowRoomGuard", ui);
        showRoomGuard.gameObject.SetActive(false);
        showRoom.Set("guardWindow", showRoomGuard);

        var skinList = Ui("SkinList", ui).AddComponent<SkinList>();
        var list = skinList.transform;
        // A page per group side by side in the content, one view wide each; ScrollSnap pages only across.
        var pages = Ui("SkinPages", list).AddComponent<ScrollSnap>();
        pages.vertical = false;
        var groupList = Ui("SkinGroupList", pages.transform).AddComponent<SkinGroupList>();
        ((RectTransform)pages.transform).sizeDelta = new Vector2(1080f, 800f);
        ((RectTransform)groupList.transform).sizeDelta = new Vector2(1080f * System.Enum.GetValues(typeof(GroupType)).Length, 800f);
        pages.content = (RectTransform)groupList.transform;

        // The Special page holds items placed in the scene, one per skin of its table; SkinGroupList shows it.
        var special = Ui("SpecialSkinGroup", list, false).AddComponent<SpecialSkinGroup>();
        int specialCount = Resources.Load<SkinTable>("Tables/SpecialSkinTable").SkinCount;
        special.Set("prepareItemList", Enumerable.Range(0, specialCount).Select(i =>
        {
            var item = NewCarItem<SpecialCarItem>("SpecialCarItem" + i, special.transform);
            return item.Set("backLight", Parts<ImageParts>("BackLight", item.transform));
        }));

        var tabDot = Parts<TabDot>("TabDot", list);
        tabDot.Set("spawner", tabDot.gameObject.AddComponent<Spawner>().Set("prefab", Resources.Load<GameObject>("Garage/Dot")));
        var colorButtons = Ui("ColorButtons", list).AddComponent<ColorButtonSpawner>().Set("prefab", Resources.Load<GameObject>("Garage/ColorChangeButton"));
        var newColorButton = Button<NewColorButton>("NewColorButton", list);
        Label("Label", newColorButton.transform, "skin.newcolor");
        newColorButton.Set("skinList", skinList).Set("kagayakiEffect", Kagayaki(newColorButton.transform));
        Button<ButtonParts>("DecideButton", list, skinList.OnDecide);

        groupList.Set("skinList", skinList).Set("scrollSnap", pages).Set("tabDot", tabDot).Set("tapGuardWindow", tapGuard)
            .Set("unlockRandomButton", unlockButton).Set("specialSkinGroup", special)
            .Set("spawner", groupList.gameObject.AddComponent<Spawner>().Set("prefab", Resources.Load<GameObject>("Garage/SkinGroup")));
        skinList.Set("skinGroupList", groupList).Set("showRoom", showRoom).Set("colorButtonSpawner", colorButtons).Set("newColorButton", newColorButton);
        return garagePanel.Set("currentCoinText", Parts<CurrentCoinText>("CoinText", ui)).Set("skinList", skinList)
            .Set("unlockRandomButton", unlockButton).Set("coinEffect", coinEffect);
    }

    /// <summary>The coin shop: the skin shop with its tab and items, the purchase dialog and the warning.</summary>
    static ShopManager BuildCoinShop()
    {
        var manager = Ui("CoinShop", null).AddComponent<ShopManager>();
        // Shop.Awake names its tab, so the tab (and its label) wakes first.
        var tab = Parts<ShopTab>("ShopTab", null);
        Parts<TextParts>("Name", tab.transform);
        var shop = Ui("SkinShop", manager.transform).AddComponent<SkinShop>();
        tab.transform.SetParent(shop.transform, false);
        shop.shopType = ShopType.Skin;
        shop.collectedAmountText = Parts<TextParts>("Collected", shop.transform);
        var page = Parts<ImageParts>("Page", shop.transform);
        Ui("Items", page.transform).AddComponent<Spawner>().Set("prefab", Resources.Load<GameObject>("Garage/SkinItem"));
        shop.Set("shopTable", Resources.Load<ShopTable>("Tables/ShopTable")).Set("background", page);

        var dialog = Ui("PurchaseDialog", manager.transform).AddComponent<PurchaseDialog>();
        var coinType = Ui("CoinType", dialog.transform);
        var achievementType = Ui("AchievementType", dialog.transform);
        var gauge = Parts<GaugeParts>("Gauge", achievementType.transform);
        gauge.Set("fillArea", Parts<ImageParts>("Fill", gauge.transform)).Set("progressText", Parts<TextParts>("Progress", gauge.transform));
        dialog.Set("messageText", Parts<TextParts>("Message", dialog.transform)).Set("thumbnail", Parts<ImageParts>("Thumbnail", dialog.transform))
            .Set("priceText", Parts<TextParts>("Price", coinType.transform)).Set("gauge", gauge)
            .Set("coinType", coinType.transform).Set("achievementType", achievementType.transform);
        Button<ButtonParts>("PurchaseButton", coinType.transform, dialog.OnTapPurchaseButton);
        Button<ButtonParts>("PurchaseCancelButton", dialog.transform, manager.OnTapCancel);

        var warning = Ui("WarningDialog", manager.transform).AddComponent<Dialog>();
        warning.Set("messageText", Parts<TextParts>("Message", warning.transform));
        Button<ButtonParts>("WarningOkButton", warning.transform, warning.Hide);
        return manager.Set("warningDialog", warning);
    }
}
