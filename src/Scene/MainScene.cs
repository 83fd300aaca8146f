// The Main scene, as Unity keeps it in its scene file: the objects the game finds at start, with their
// serialized fields set as the inspector would. Art is a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dralavel;
using HyperCasual.CrossPromotion;
using HyperCasual.Store.Purchase;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds every object of the Main scene in code and fills their serialized fields through chained
/// Set calls. It then gives each MonoBehaviour default curves. ShopPanel uses its internal helpers
/// (Obj, Ui, Button, Label, OnClick, Kagayaki) to build the shop the same way.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Obj adds every object it makes with no parent, including ones ShopPanel later moves under
    /// the canvas. Serialize reaches those twice, and the second pass finds their curves already
    /// keyed and changes nothing. Objects made with new GameObject directly are never added.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();

    /// <summary>
    /// The player comes first because the canvas (SkinShop.playerModel) and the world (the camera's
    /// target) both point at it. The canvas and terrain come before the managers, which take
    /// references to both.
    /// </summary>
    [Scene("Main")]
    static void Build()
    {
        // roots is static, so without this a second Build would serialize the previous build's
        // objects as well.
        roots.Clear();
        var player = BuildPlayer();
        var canvas = BuildCanvas(player, out var skinList);
        var terrain = BuildWorld(player);
        BuildManagers(player, canvas, terrain, skinList);
        // Runs only after every object exists and every Set is done, so no component is missed.
        foreach (var root in roots) Serialize(root);
    }

    // The canvas with the event system and the panels. Panels come before the managers, so their
    // Start (which hides them) runs before ThisGameManager's shows the title.
    static Transform BuildCanvas(PlayerProvider player, out SkinList skinList)
    {
        Obj("EventSystem", null, typeof(EventSystem), typeof(StandaloneInputModule));
        // A root gets no RectTransform from Obj, so it is listed here. Every object made under the
        // canvas then gets one, because its parent is a RectTransform.
        var canvas = Obj("MainCanvas", null, typeof(RectTransform), typeof(Canvas), typeof(DralavelCanvas), typeof(PanelSwitcher)).transform;
        // Starts inactive. BuildManagers finds it by this exact name with canvas.Find for
        // ThisGameManager, so with a rename Find returns null and reading its gameObject throws.
        Obj("LoadingWindow", canvas, typeof(Image)).SetActive(false);

        // Title
        var title = Ui<TitlePanel>("TitlePanel", canvas);
        title.panelType = PanelType.Title;
        // The player's CanvasGroup, button, video and title are all children of this one object,
        // and the title panel keeps the player.
        var crossPromotion = Obj("CrossPromotion", title.transform, typeof(CanvasGroup), typeof(CrossPromotionAdPlayer));
        // The title panel plays it (after level 10), so it does not play on its own start.
        crossPromotion.GetComponent<CrossPromotionAdPlayer>().Set("canvasGroup", crossPromotion.GetComponent<CanvasGroup>()).Set("playOnStart", false)
            .Set("crossPromotionAdButton", Obj("CrossPromotionButton", crossPromotion.transform, typeof(Image), typeof(Button)).GetComponent<Button>())
            .Set("uiVideoPlayer", Obj("CrossPromotionVideo", crossPromotion.transform, typeof(RawImage), typeof(UnityEngine.Video.VideoPlayer), typeof(UIVideoPlayer)).GetComponent<UIVideoPlayer>())
            .Set("adTitle", Obj("CrossPromotionTitle", crossPromotion.transform, typeof(Text)).GetComponent<Text>());
        Ui<GameTransfer>("StartArea", title.transform);
        // ShopPanel.Build looks this viewer up by type under the canvas for its tutorial field, so
        // it has to exist before the shop is built below.
        var tapAndHold = Ui<TapAndHoldOperationViewer>("TapAndHold", title.transform);
        Ui<ImageParts>("Finger", tapAndHold.transform);
        Ui<ImageParts>("Circle", tapAndHold.transform);
        Label("TapAndHoldText", tapAndHold.transform, "common.operation");
        Label("ReleaseText", tapAndHold.transform, "common.operation2");
        var skinButton = Button<Dralavel.Skin.SkinButton>("GarageButton", title.transform, "title.garage");
        skinButton.Set("rateText", Label("GarageRateText", skinButton.transform, ""));

        // The two-type Button overload returns the image part typed as the icon, so the icon's own
        // OnClick can become the button's handler.
        var (settingButton, settingIcon) = Button<ButtonParts, SettingIcon>("SettingButton", title.transform, null, "SettingIcon");
        OnClick(settingButton, settingIcon.OnClick);
        var window = Ui<ImageParts>("SettingWindow", title.transform);
        var icons = Obj("IconList", window.transform);
        var (seButton, seIcon) = Button<ButtonParts, SeIcon>("SEButton", icons.transform, null, "SEIcon");
        // The sound and vibration icons get white as their active colour and gray as their
        // inactive one, set before their OnClick is bound.
        OnClick(seButton, seIcon.Set("activeColor", Color.white).Set("deactiveColor", Color.gray).OnClick);
        var (vibrationButton, vibrationIcon) = Button<ButtonParts, VibrationIcon>("VibrationButton", icons.transform, null, "VibrationIcon");
        OnClick(vibrationButton, vibrationIcon.Set("activeColor", Color.white).Set("deactiveColor", Color.gray).OnClick);
        var languages = Ui<LanguageButtonList>("LanguageList", window.transform);
        var languageButtons = new List<LanguageButton>();
        // Each tuple is the object name, the LangType the button carries and the text it shows.
        // That text is the language's own name, so it is written into the Text directly rather
        // than through a language key.
        foreach (var (name, type, text) in new[] { ("EnglishButton", LanguageButton.LangType.English, "English"),
            ("JapaneseButton", LanguageButton.LangType.Japanese, "日本語"), ("ChineseButton", LanguageButton.LangType.ChineseSimplified, "简体中文") })
        {
            // key is null, so Button adds no label; the label is made under the image below.
            var (button, image) = Button<LanguageButton, ImageParts>(name, languages.transform, null, name + "Image");
            button.langType = type;
            // myList points back at the list that owns the buttons.
            button.Set("activeColor", Color.white).Set("deactiveColor", Color.gray).Set("myList", languages)
                .Set("shadowImage", Ui<ImageParts>(name + "Shadow", button.transform));
            Label(name + "Label", image.transform, "").GetComponent<Text>().text = text;
            languageButtons.Add(button);
        }
        // Filled only after the loop, once all three buttons exist, in the order English,
        // Japanese, Chinese simplified.
        languages.Set("buttonList", languageButtons);
        // The settings window is shared: SettingIcon gets it together with the icon and language
        // lists, and the title panel gets it too.
        settingIcon.Set("iconListParent", icons.transform).Set("languageParent", languages.transform).Set("window", window);
        title.Set("crossPromotion", crossPromotion.GetComponent<CrossPromotionAdPlayer>()).Set("window", window);

        var noAds = Ui<AdsButton>("NoAds", title.transform);
        var noAdsButton = Obj("NoAdsButton", noAds.transform, typeof(Image), typeof(PurchaseButton)).GetComponent<PurchaseButton>();
        var noAdsIcon = Ui<ImageParts>("NoAdsIcon", noAdsButton.transform);
        noAdsButton.Set("unityProductId", "trafficrun-noads");
        // Both the finished purchase and the tap report to AdsButton; the purchase listener
        // ignores the argument it is passed.
        noAdsButton.onPurchaseComplete.AddListener(p => noAds.OnPurchaseComplete());
        noAdsButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(noAds.OnTapButton);
        noAds.Set("button", noAdsIcon).Set("noAdsPurchaseButton", noAdsButton);
        var restore = Ui<RestoreIAPButton>("Restore", title.transform);
        restore.Set("icon", Ui<ImageParts>("RestoreIcon", restore.transform)).Set("activeColor", Color.white).Set("deactiveColor", Color.gray)
            .Set("restoreButton", Obj("RestoreButton", restore.transform, typeof(Image), typeof(RestoreButton)));

        // Game
        var game = Ui<Panel>("GamePanel", canvas);
        game.panelType = PanelType.Game;
        var levelGauge = Ui<LevelGauge>("LevelGauge", game.transform);
        // Only the two level-number blocks get a text label; the gauge block is image and shadow
        // only.
        levelGauge.Set("gaugeBlock", Block("Gauge", levelGauge.transform, false))
            .Set("currentLevelBlock", Block("CurrentLevel", levelGauge.transform, true))
            .Set("nextLevelBlock", Block("NextLevel", levelGauge.transform, true));
        var holdGauge = Ui<HoldGauge>("HoldGauge", game.transform);
        holdGauge.Set("fillArea", Ui<ImageParts>("HoldGaugeFill", holdGauge.transform));
        // A second CurrentCoinText sits in the garage panel that ShopPanel builds.
        Ui<CurrentCoinText>("CoinText", game.transform);

        // Continue
        var cont = Ui<ContinuePanel>("ContinuePanel", canvas);
        cont.panelType = PanelType.Continue;
        // The revive and cancel handlers belong to the ContinueSystem on the panel's own object,
        // fetched with GetComponent, not to ContinuePanel.
        var continueSystem = cont.GetComponent<ContinueSystem>();
        Ui<CurrentProgressText>("ProgressText", cont.transform);
        var revive = Button<ButtonParts>("ReviveButton", cont.transform, "continue.revive");
        OnClick(revive, continueSystem.DoContinue);
        Ui<ReviveGauge>("ReviveGauge", revive.transform);
        OnClick(Button<ButtonParts>("CancelButton", cont.transform, "continue.continue"), continueSystem.DoCancel);
        cont.Set("titleTransfer", Ui<TitleTransfer>("TitleTransfer", cont.transform)).Set("continueTimeLimit", 10);

        // LevelClear
        var clear = Ui<LevelClearPanel>("LevelClearPanel", canvas);
        clear.panelType = PanelType.LevelClear;
        // Each level-clear button calls its own LevelClearPanel handler. The three reward buttons
        // (more coins, new car, new colour) each get their own Kagayaki child.
        var next = Button<ButtonParts>("NextButton", clear.transform, "play.nextlevel");
        OnClick(next, clear.OnTapNextButton);
        var moreCoin = Button<MoreCoinButton>("MoreCoinButton", clear.transform, null);
        OnClick(moreCoin, clear.OnTapMoreCoinButton);
        // The more-coin button has no label of its own (its key is null); its only text is the
        // price label.
        moreCoin.Set("kagayakiEffect", Kagayaki(moreCoin.transform)).Set("priceText", Label("MoreCoinPrice", moreCoin.transform, ""));
        var transSkin = Button<TransSkinButton>("TransSkinButton", clear.transform, "clear.newcar");
        OnClick(transSkin, clear.OnTapTransSkin);
        transSkin.Set("kagayakiEffect", Kagayaki(transSkin.transform));
        var newColor = Button<UnlockNewColorButton>("UnlockNewColorButton", clear.transform, "skin.newcolor");
        OnClick(newColor, clear.OnTapNewColorButton);
        newColor.Set("kagayakiEffect", Kagayaki(newColor.transform));
        var coinEffect = Ui<GetCoinEffect>("CoinEffect", clear.transform);
        // The coin effect spawns the GetCoin prefab from Resources, and Resources.Load gives null
        // when the path holds no asset.
        coinEffect.GetComponent<Spawner>().Set("prefab", Resources.Load<GameObject>("DralavelPrefabs/uGUI/GetCoin"));
        // The clear panel also holds the title's garage button, so both panels share one
        // SkinButton.
        clear.Set("labelText", Ui<LevelClearPhrase>("ClearText", clear.transform)).Set("moreCoinButton", moreCoin)
            .Set("nextButton", next).Set("transSkinButton", transSkin).Set("newColorButton", newColor)
            .Set("coinEffect", coinEffect).Set("skinButton", skinButton);

        // Shop (the garage), then the parts of other panels that point into it
        skinList = null;
        // ShopPanel.Build is given only the canvas, so what the shop needs from outside is wired
        // here. The lookups pass true so parts that are inactive by now are still found, and each
        // of the four types looked up is made once inside the shop.
        var shop = ShopPanel.Build(canvas);
        skinList = shop.GetComponentInChildren<SkinList>(true);
        skinButton.Set("garagePanel", shop.GetComponentInChildren<GaragePanel>(true));
        transSkin.Set("unlockRundomButton", shop.GetComponentInChildren<UnlockRandomButton>(true));
        // Connects the SkinShop inside the shop to the player's PlayerModel.
        shop.GetComponentInChildren<SkinShop>(true).Set("playerModel", player.GetComponent<PlayerModel>());

        // NewSkinNotify
        var notify = Ui<Dralavel.Skin.NewSkinNotifyPanel>("NewSkinNotifyPanel", canvas);
        notify.panelType = PanelType.NewSkinNotify;
        // The dialog object gets a RectTransform from its parent, like every object under the
        // canvas.
        var dialog = Obj("NewSkinDialog", notify.transform, typeof(Dralavel.Skin.NewSkinNotifyDialog)).GetComponent<Dralavel.Skin.NewSkinNotifyDialog>();
        var dialogWindow = Ui<ImageParts>("NewSkinWindow", dialog.transform);
        dialog.Set("window", dialogWindow).Set("thumbnail", Ui<ImageParts>("NewSkinThumbnail", dialogWindow.transform))
            .Set("disctiption", Label("NewSkinDescription", dialogWindow.transform, ""));
        // The use and cancel buttons have no labels (key null) and call the dialog's handlers.
        OnClick(Button<ButtonParts>("UseButton", dialogWindow.transform, null), dialog.OnTapUseButton);
        OnClick(Button<ButtonParts>("CancelNewSkinButton", dialogWindow.transform, null), dialog.OnTapCancelButton);
        // BuildManagers uses the returned canvas to find the LevelGauge and the LoadingWindow.
        return canvas;
    }

    // The player's car: the provider and the parts it requires, tail lamps, tyre marks and effects.
    // The model comes from the current skin (PlayerModel.Prepare). The colliders of the near-miss area
    // and the barrier stay off this hierarchy; PlayerCollider takes the current model's collider.
    static PlayerProvider BuildPlayer()
    {
        // Only PlayerProvider and PlayerCollider are listed. The PlayerModel, PlayerTail,
        // PlayerEffect and PlayerMover used below are fetched with GetComponent from this same
        // object.
        var go = Obj("Player", null, typeof(PlayerProvider), typeof(PlayerCollider));
        go.tag = "Player";
        go.layer = LayerMask.NameToLayer("Player");
        // The near-miss area copies this position when it is made, so both start 0.2 above the
        // origin.
        go.transform.position = new Vector3(0f, 0.2f, 0f);
        var player = go.GetComponent<PlayerProvider>();

        var tail = Obj("TailLight", go.transform, typeof(TailLight));
        // The lamps sit 0.3 either side of the tail light's centre, 0.6 apart.
        Obj("LeftLamp", tail.transform, typeof(SpriteRenderer)).transform.localPosition = new Vector3(-0.3f, 0f, 0f);
        Obj("RightLamp", tail.transform, typeof(SpriteRenderer)).transform.localPosition = new Vector3(0.3f, 0f, 0f);
        var brakeTrace = Trace("BrakeTrace", go.transform);
        var powerTrace = Trace("PowerTrace", go.transform);
        // The same two trace objects go to PlayerModel as a list (brake first, then power) and to
        // PlayerTail one by one.
        go.GetComponent<PlayerModel>().Set("traceList", new[] { brakeTrace, powerTrace }).Set("tailLight", tail.GetComponent<TailLight>());
        go.GetComponent<PlayerTail>().Set("normalSmoke", Effect<BaseEffect>("NormalSmoke", go.transform))
            .Set("powerUpSmoke", Effect<BaseEffect>("PowerUpSmoke", go.transform)).Set("brakeTrace", brakeTrace).Set("powerTrace", powerTrace);

        // Made as a root, not as the car's child. Its sphere is a trigger of radius 2, so it
        // reports overlaps without pushing anything.
        var barrier = Obj("BarrierEffect", null, typeof(SphereCollider), typeof(BarrierEffect));
        barrier.GetComponent<SphereCollider>().isTrigger = true;
        barrier.GetComponent<SphereCollider>().radius = 2f;
        // Explosion, crash and boost are made with loop false, so each plays once for a second.
        // The two smokes keep the default loop and repeat every second.
        go.GetComponent<PlayerEffect>().Set("explodeEffect", Effect<ExplodeCircleEffect>("ExplodeEffect", go.transform, false))
            .Set("barrierEffect", barrier.GetComponent<BarrierEffect>()).Set("crashEffect", Effect<CrashEffect>("CrashEffect", go.transform, false))
            .Set("onAxcelEffect", Effect<BaseEffect>("BoostEffect", go.transform, false))
            .Set("impactSound", new AudioClip { name = "Impact" }).Set("brakeSound", new AudioClip { name = "Brake" })
            .Set("crashSound", new AudioClip { name = "Crash" }).Set("goalSound", new AudioClip { name = "Goal" })
            .Set("frontlight", Obj("FrontLight", go.transform, typeof(Light)).GetComponent<Light>());

        // Both moves ease in and out from 0 to 1; stopping takes 0.3 against 0.6 for pushing, half
        // as long.
        go.GetComponent<PlayerMover>().Set("baseMaxSpeed", 12)
            .Set("pushInfo", new PlayerMover.MovementInfo { duration = 0.6f, animeCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f) })
            .Set("stopInfo", new PlayerMover.MovementInfo { duration = 0.3f, animeCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f) });

        // Follows the car: obstacles that pass through it are near misses.
        var nearMiss = Obj("NearMissArea", null, typeof(BoxCollider), typeof(NearMissArea), typeof(TargetTracker));
        nearMiss.tag = "NearMissArea";
        nearMiss.transform.position = go.transform.position;
        nearMiss.GetComponent<BoxCollider>().isTrigger = true;
        nearMiss.GetComponent<BoxCollider>().size = new Vector3(2.5f, 1.5f, 4.5f);
        nearMiss.GetComponent<NearMissArea>().Set("playerProvider", player);
        nearMiss.GetComponent<TargetTracker>().Set("target", go.transform).Set("playTracking", true).Set("speed", 20);
        return player;
    }

    // The camera, the light and the terrain.
    static Terrain BuildWorld(PlayerProvider player)
    {
        var light = Obj("Directional Light", null, typeof(Light), typeof(DirectionalLight));
        // The light points 50 degrees down and is turned 30 degrees to the side.
        light.transform.rotation = Quaternion.Euler(50f, -30f, 0f);

        var cam = Obj("Main Camera", null, typeof(CameraProvider), typeof(TargetTrackingCamera));
        cam.tag = "MainCamera";
        // The camera sits 14 up and 9 behind the origin, looking 50 degrees down. tan 50° is about
        // 1.19, so its line of sight falls the 13.8 to the car's height (0.2) over about 11.6. It
        // meets the car's height near z = 2.6, a little ahead of the car's start.
        cam.transform.position = new Vector3(0f, 14f, -9f);
        cam.transform.rotation = Quaternion.Euler(50f, 0f, 0f);
        cam.GetComponent<Camera>().fieldOfView = 45f;
        cam.GetComponent<TargetTrackingCamera>().Set("target", player.transform).Set("playTracking", true)
            .Set("trackType", TargetTracker.TrackType.DiffSync).Set("speed", 8).Set("isSyncDirection", false);

        // The terrain lies 2 below the origin with a plain material and goes to ThisGameManager.
        var terrain = Obj("Terrain", null, typeof(MeshRenderer), typeof(Terrain));
        terrain.transform.position = new Vector3(0f, -2f, 0f);
        terrain.GetComponent<MeshRenderer>().sharedMaterial = new Material();
        return terrain.GetComponent<Terrain>();
    }

    /// <summary>
    /// Each manager is its own root, named after its type, made in the order listed.
    /// ThisGameManager comes last and receives the player, terrain, loading window and skin list
    /// built earlier.
    /// </summary>
    static void BuildManagers(PlayerProvider player, Transform canvas, Terrain terrain, SkinList skinList)
    {
        // This is the same path as the one in the Asset attribute on DefaultEnvironment below.
        Manager<EnvironmentManager>().Set("environmentList", new[] { Resources.Load<Environment>("Environments/Default") });
        Manager<Config>();
        Manager<TimeController>();
        Manager<SoundManager>();
        // The game panel's gauge is the only LevelGauge built under the canvas.
        Manager<LevelManager>().Set("levelGauge", canvas.GetComponentInChildren<LevelGauge>());
        Manager<ScoreManager>();
        Manager<MoneyManager>();
        // Select passes a deferred query, not an array: the five tables (four regular, then the
        // special one) are loaded when it is enumerated. Fill skips it, as it does any
        // IEnumerable.
        Manager<SkinDataManager>().Set("skinTableList", new[] { "Tables/SkinTable", "Tables/SkinTable2", "Tables/SkinTable3",
            "Tables/SkinTable4", "Tables/SpecialSkinTable" }.Select(Resources.Load<SkinTable>));
        Manager<FadeManager>();
        Manager<GroundManager>();
        Manager<ObjectPutter>().Set("spawnerTable", Resources.Load<SpawnerTable>("SpawnerTable"));
        Manager<DralavelAdManager>();
        // The chain ends on the StageCreater of the same object, which gets the player.
        Manager<ThisStageManager>().Set("stageTableA", Resources.Load<StageTable>("Tables/StageTableA"))
            .Set("stageTableB", Resources.Load<StageTable>("Tables/StageTableB"))
            .Set("tutorialStageTable", Resources.Load<LevelTable>("Tables/Tutorial"))
            .GetComponent<StageCreater>().Set("playerProvider", player);
        Manager<ThisGameManager>().Set("playerProvider", player).Set("terrain", terrain)
            .Set("loadingWindow", canvas.Find("LoadingWindow").gameObject).Set("skinList", skinList);
    }

    /// <summary>The one look of the world: plain materials and colours, empty truck and signal models.</summary>
    [Asset("Environments/Default")]
    static Environment DefaultEnvironment()
    {
        // Eight separate plain materials, one for each surface the environment names.
        var environment = ScriptableObject.CreateInstance<Environment>();
        environment.playerRoadMat = new Material(); environment.treeMat = new Material(); environment.grassMat = new Material();
        environment.additionalLineMat = new Material(); environment.sideRoadMat = new Material(); environment.groundColorMat = new Material();
        environment.groundColorMat2 = new Material(); environment.deepGroundMat = new Material();
        environment.color = new Color(0.55f, 0.8f, 0.45f);
        return environment.Set("levelGaugeColor", new Color(1f, 0.75f, 0.2f)).Set("levelGaugeTextColor", Color.white)
            .Set("obstacleHeadLightColor", new Color(1f, 1f, 0.8f)).Set("obstacleBackLightColor", Color.red)
            .Set("truckModel", new GameObject("TruckModel")).Set("trafficSignalModel", new GameObject("TrafficSignalModel"));
    }

    /// <summary>
    /// Each manager is a root named after its type, with that component as the only one listed.
    /// </summary>
    static T Manager<T>() where T : Component => Obj(typeof(T).Name, null, typeof(T)).GetComponent<T>();

    /// <summary>
    /// Every block has an image and a shadow; only with withText set does it get a label as well.
    /// </summary>
    static GaugeBlock Block(string name, Transform parent, bool withText)
    {
        var block = Ui<GaugeBlock>(name, parent);
        block.Set("blockImage", Ui<ImageParts>(name + "Image", block.transform)).Set("shadowImage", Ui<ImageParts>(name + "Shadow", block.transform));
        if (withText) Label(name + "Text", block.transform, "");
        return block;
    }

    /// <summary>
    /// The effect object is always named Kagayaki; only its image's name can change, which lets
    /// ShopPanel call it Shine.
    /// </summary>
    internal static KagayakiEffect Kagayaki(Transform parent, string imageName = "KagayakiImage")
    {
        var effect = Ui<KagayakiEffect>("Kagayaki", parent);
        Ui<ImageParts>(imageName, effect.transform);
        return effect;
    }

    /// <summary>
    /// Each trace holds one TireTrace per side, both children of the trace object.
    /// </summary>
    static PlayerTrace Trace(string name, Transform parent)
    {
        var trace = Obj(name, parent, typeof(PlayerTrace)).GetComponent<PlayerTrace>();
        return trace.Set("rightTrace", Obj("RightTrace", trace.transform, typeof(TireTrace)).GetComponent<TireTrace>())
            .Set("leftTrace", Obj("LeftTrace", trace.transform, typeof(TireTrace)).GetComponent<TireTrace>());
    }

    /// <summary>An effect on its particle system; a one-shot one plays for a second.</summary>
    static T Effect<T>(string name, Transform parent, bool loop = true) where T : BaseEffect
    {
        var effect = Obj(name, parent, typeof(T)).GetComponent<T>();
        // main is a struct, but its setters write straight to the particle system, so it need not
        // be assigned back.
        var main = effect.GetComponent<ParticleSystem>().main;
        main.loop = loop;
        main.duration = 1f;
        return effect;
    }

    /// <summary>A button: the part that takes the tap, its image (which the press moves; named after the button
    /// unless named here) and its label.</summary>
    internal static T Button<T>(string name, Transform parent, string key, string imageName = null) where T : ButtonParts =>
        Button<T, ImageParts>(name, parent, key, imageName ?? name + "Image").button;

    /// <summary>
    /// When key is given, the label is a child of the image rather than the button, so it moves
    /// with the image when a press moves it. A null key means no label.
    /// </summary>
    static (T button, I image) Button<T, I>(string name, Transform parent, string key, string imageName) where T : ButtonParts where I : ImageParts
    {
        var button = Ui<T>(name, parent);
        var image = Ui<I>(imageName, button.transform);
        button.Set("buttonImage", image);
        if (key != null) Label(name + "Label", image.transform, key);
        return (button, image);
    }

    /// <summary>
    /// Each call makes a fresh UnityEvent with a single listener and sets it as onClick, so calling
    /// this twice on one button keeps only the second action.
    /// </summary>
    internal static void OnClick(ButtonParts button, UnityAction action)
    {
        var onClick = new UnityEvent();
        onClick.AddListener(action);
        button.Set("onClick", onClick);
    }

    internal static TextParts Label(string name, Transform parent, string key) => Ui<TextParts>(name, parent).Set("languageKey", key);

    /// <summary>
    /// With a null parent the object is a root with a plain Transform until it is moved under a
    /// RectTransform.
    /// </summary>
    internal static T Ui<T>(string name, Transform parent) where T : Component => Obj(name, parent, typeof(T)).GetComponent<T>();

    /// <summary>A new object with these components under parent (a UI parent gives it a RectTransform).</summary>
    internal static GameObject Obj(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name);
        // The RectTransform is added before parenting and before the listed components, so UI
        // components added next find it already there.
        if (parent is RectTransform) go.AddComponent<RectTransform>();
        // With false, the new object keeps default local position, rotation and scale under the
        // parent instead of compensating for the parent's transform.
        if (parent != null) go.transform.SetParent(parent, false);
        else roots.Add(go);
        foreach (var type in types) go.AddComponent(type);
        return go;
    }

    /// <summary>An ease-in-out curve wherever a curve is left with no keys here.</summary>
    internal static void Serialize(GameObject root)
    {
        // true includes inactive objects, such as the loading window, so their fields get curves
        // too.
        foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true)) Fill(c, 0);
    }

    static void Fill(object target, int depth)
    {
        // Walks from the concrete type up through its base classes and stops at the first one from
        // UnityEngine's assembly, so only game types' fields are visited. DeclaredOnly reads each
        // level's own fields once.
        for (var type = target.GetType(); type != null && type.Assembly != typeof(UnityEngine.Object).Assembly; type = type.BaseType)
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Kept are fields that are public or carry SerializeField and are neither
                // NonSerialized nor readonly; every other field is skipped.
                if (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                var value = f.GetValue(target);
                // Only a field declared exactly as AnimationCurve qualifies. A null curve or one
                // with zero keys becomes an ease-in-out from (0,0) to (1,1); curves that already
                // have keys are kept.
                if (f.FieldType == typeof(AnimationCurve) && (value == null || ((AnimationCurve)value).length == 0))
                    f.SetValue(target, AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
                else if (depth < 7 && value != null && f.FieldType.IsClass && f.FieldType.IsSerializable && !(value is IEnumerable)
                    && f.FieldType.Assembly != typeof(UnityEngine.Object).Assembly) Fill(value, depth + 1);
            }
    }
}
