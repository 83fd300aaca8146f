using System.Collections.Generic;
using System.Linq;
using Dralavel;
using UnityEngine;

/// <summary>
/// The stage tables, the tutorial's level table and the enemy table. A stage table's entry i is level
/// i (entry 0 is set aside; levels with no entry are built at random); above level 142 entries 1 on
/// are cycled. Floor parameters by line type: Billiards, TrainBilliards, ThreeLine, Horizontal and
/// Bridge take the angle (1) and the lane length (2), Billiards and Bridge the traffic speed (3, none
/// at 0), TrainBilliards the train's side (3); the roundabouts take the start and end angles (1, 2)
/// and the traffic speed (3); DashCarRoad the share of dash cars (3); Asterisk the lane length (2).
/// </summary>
static class Tables
{
    static LevelTable.Floor F(LineType type, int p1 = 0, int p2 = 0, float p3 = 0f, BaseGimmick gimmick = null, int step = 0)
    {
        return new LevelTable.Floor(type, 0) { freeParam1 = p1, freeParam2 = p2, freeParam3 = p3, myGimmick = gimmick, step = step };
    }

    static LevelTable Level(params LevelTable.Floor[] floors)
    {
        var table = ScriptableObject.CreateInstance<LevelTable>();
        table.floorList = floors.ToList();
        return table;
    }

    static StageTable Stage(params LevelTable[] levels)
    {
        var table = ScriptableObject.CreateInstance<StageTable>();
        table.enemyTable = Resources.Load<EnemyTable>("Tables/EnemyTable");
        table.levelList = levels.Select((level, i) => new StageTable.StageInfo { id = i, levelTable = level }).ToList();
        return table;
    }

    /// <summary>A coin gimmick as a floor's table names it: an object holding the spawner.</summary>
    static T Coins<T>(int count, bool praise = false, bool bigOnLast = false) where T : CoinSpawner =>
        new GameObject(typeof(T).Name).AddComponent<T>().Set("maxPutCount", count).Set("hasPraise", praise).Set("putBigCoinOnLast", bigOnLast);

    [Asset("Tables/StageTableA")]
    static StageTable StageTableA()
    {
        var arc = Coins<CoinSpawner>(5, true, true);
        var line = Coins<ForwardCoinSpawner>(4);
        var ride = Coins<RideCoinSpawner>(3, false, true);
        var big = Coins<BigCoinSpawner>(1);
        var onCars = Coins<TwoCoinSpawner>(0);
        var n = F(LineType.None);
        return Stage(
            Level(n, F(LineType.Road), n, F(LineType.Road), F(LineType.Building), F(LineType.Road), n, F(LineType.Signal), F(LineType.Road), n),
            Level(F(LineType.Road), n, F(LineType.Road, gimmick: arc), n, F(LineType.Signal), F(LineType.Road), n, F(LineType.Train), n,
                F(LineType.Building), F(LineType.Road, gimmick: line), n),
            Level(F(LineType.Road), F(LineType.Highway), n, F(LineType.Train), F(LineType.DashCarRoad, p3: 0.5f), n, F(LineType.Road, gimmick: onCars),
                F(LineType.Building), F(LineType.Signal), F(LineType.Road), n, F(LineType.Train, gimmick: arc), n),
            Level(n, F(LineType.Billiards, 30, 20, 1f), n, F(LineType.TrainBilliards, -30, 20, 0f), n, F(LineType.ThreeLine, 45, 20), n,
                F(LineType.Horizontal, 90, 12), n, F(LineType.Bridge, 0, 20, 0f, line), n, F(LineType.Bridge, 20, 20, 1f), n, F(LineType.Road), n),
            Level(n, F(LineType.RoundAbout, 60, 300, 1f), n, F(LineType.ThroughRoundAbout, 90, 270, 1f), n, F(LineType.UpRoundAbout, 90, 270, 1f), n,
                F(LineType.Asterisk, 0, 20), n, F(LineType.Road, gimmick: arc), n),
            Level(F(LineType.Road), n, F(LineType.Cliff), F(LineType.River, gimmick: big), F(LineType.Cliff, step: -1), n, F(LineType.MovableBridge),
                F(LineType.River), F(LineType.MovableBridge), n, F(LineType.Road, gimmick: ride), n, F(LineType.Train), n));
    }

    [Asset("Tables/StageTableB")]
    static StageTable StageTableB()
    {
        var arc = Coins<CoinSpawner>(5, true, true);
        var n = F(LineType.None);
        return Stage(
            Level(n, F(LineType.Road), n, F(LineType.Signal), F(LineType.Road), n, F(LineType.Train), n),
            Level(F(LineType.Road), F(LineType.Road), n, F(LineType.Highway), n, F(LineType.Road, gimmick: arc), n, F(LineType.Building), F(LineType.Train), n),
            Level(n, F(LineType.Billiards, -30, 20, 1f), n, F(LineType.DashCarRoad, p3: 0.3f), n, F(LineType.Asterisk, 0, 20), n, F(LineType.Road), n));
    }

    /// <summary>Level 0: the time stops at Tutorial_start until the player lets go.</summary>
    [Asset("Tables/Tutorial")]
    static LevelTable Tutorial()
    {
        var n = F(LineType.None);
        return Level(n, n, F(LineType.Tutorial_start), n, n, F(LineType.Road, gimmick: Coins<CoinSpawner>(5, true, true)), n, F(LineType.Tutorial_end), n, n);
    }

    /// <summary>The obstacles that take a colour variation; the blank art has none.</summary>
    [Asset("Tables/EnemyTable")]
    static EnemyTable EnemyTable()
    {
        var types = new[] { SpawnerType.Car, SpawnerType.Taxi, SpawnerType.Bus, SpawnerType.DashCar, SpawnerType.Train };
        return ScriptableObject.CreateInstance<EnemyTable>()
            .Set("infoList", types.Select(type => new EnemyTable.EnemyInfo { type = type, colorVariationList = new List<Texture>() }));
    }
}
