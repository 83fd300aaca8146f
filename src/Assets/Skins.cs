using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dralavel;
using HyperCasual.User;

/// <summary>
/// The garage's skin tables, one per page (SkinDataManager takes them in page order: Skin, Skin2, Skin3, Skin4,
/// Special), the coin shop's table, and the achievements that unlock its achievement skins. Each skin has a blank
/// car model per colour: a CarSkin with that theme colour and a body painted in it. Skin ids are unique over all
/// groups, because a skin's colour save data is kept by its id alone. "DefaultCar" is the skin unlocked at start.
/// </summary>
static class Skins
{
    static readonly Color[] Colors = { Color.red, Color.blue, Color.yellow };

    [Asset("Tables/SkinTable")]
    static SkinTable Cars() => Table(GroupType.Skin, 0, "DefaultCar", "Taxi", "Police");

    [Asset("Tables/SkinTable2")]
    static SkinTable Trucks() => Table(GroupType.Skin2, 10, "Truck", "Van", "Bus");

    [Asset("Tables/SkinTable3")]
    static SkinTable Sports() => Table(GroupType.Skin3, 20, "SportsCar", "Buggy", "Jeep");

    [Asset("Tables/SkinTable4")]
    static SkinTable Classics() => Table(GroupType.Skin4, 30, "Classic", "Cabriolet", "Limousine");

    [Asset("Tables/SpecialSkinTable")]
    static SkinTable Specials() => Table(GroupType.Special, 40, "Rocket", "Ufo");

    static SkinTable Table(GroupType type, int firstId, params string[] names)
    {
        var table = ScriptableObject.CreateInstance<SkinTable>();
        table.groupType = type;
        table.skinList = names.Select((name, i) => new SkinInfo
        {
            id = firstId + i,
            name = name,
            skins = Colors.Select((color, n) => Car(name + n, color, type == GroupType.Special)).ToList(),
        }).ToList();
        return table;
    }

    static GameObject Car(string name, Color color, bool special)
    {
        var car = new GameObject(name);
        var body = new GameObject("Body");
        body.transform.SetParent(car.transform, false);
        body.AddComponent<MeshRenderer>().sharedMaterial = new Material { color = color };
        var skin = GarageParts.Curves(special ? car.AddComponent<SpecialCarSkin>() : car.AddComponent<CarSkin>())
            .Set("themaColor", new Gradient { colorKeys = new[] { new GradientColorKey(color, 0f), new GradientColorKey(color, 1f) } });
        if (special) skin.Set("boostEffect", Boost(car.transform));
        return car;
    }

    /// <summary>A special car's boost: idle and running particles.</summary>
    static BoostEffect Boost(Transform car)
    {
        var boost = new GameObject("Boost").AddComponent<BoostEffect>();
        boost.transform.SetParent(car, false);
        BaseEffect Particles(string name)
        {
            var effect = new GameObject(name).AddComponent<BaseEffect>();
            effect.transform.SetParent(boost.transform, false);
            return effect;
        }
        return boost.Set("idleEffect", Particles("Idle")).Set("runEffect", Particles("Run"));
    }

    /// <summary>The coin shop: the default car, cars bought with coins and cars opened by an achievement. An item is saved
    /// as "0_" + its key, as a Skin-page car is as "0_" + its name, so the keys (DefaultCar aside) differ from those names.</summary>
    [Asset("Tables/ShopTable")]
    static Dralavel.Skin.ShopTable ShopTable()
    {
        var table = ScriptableObject.CreateInstance<Dralavel.Skin.ShopTable>();
        table.shopType = Dralavel.Skin.ShopType.Skin;
        table.skinList = new List<Dralavel.Skin.SkinInfo>
        {
            Item(0, "DefaultCar", 0, Color.white, null),
            Item(1, "Cab", 300, Color.yellow, null),
            Item(2, "Bus", 800, Color.green, null),
            Item(3, "Patrol", 0, Color.blue, "Achievements/TotalGames10"),
            Item(4, "Rocket", 0, Color.red, "Achievements/BestScore1000"),
        };
        return table;
    }

    static Dralavel.Skin.SkinInfo Item(int order, string key, int price, Color color, string achievement) =>
        new Dralavel.Skin.SkinInfo(order, key) { Price = price, MyColor = color, MyAchievement = achievement == null ? null : Resources.Load<Achievement>(achievement) };

    [Asset("Achievements/TotalGames10")]
    static Achievement TotalGames10() => ScriptableObject.CreateInstance<Achievement>().Set("type", Achievement.AchievementType.TotalGames).Set("value", 10);

    [Asset("Achievements/BestScore1000")]
    static Achievement BestScore1000() => ScriptableObject.CreateInstance<Achievement>().Set("type", Achievement.AchievementType.BestScore).Set("value", 1000);

    /// <summary>The achievements AchievementManager checks: those the shop's skins open with.</summary>
    [Asset("Settings/AchievementManager")]
    static AchievementManager Achievements() => ScriptableObject.CreateInstance<AchievementManager>()
        .Set("achievements", new[] { "Achievements/TotalGames10", "Achievements/BestScore1000" }.Select(path => Resources.Load<AchievementBase>(path)));
}
