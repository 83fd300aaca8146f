using System;
using System.Collections.Generic;
using System.Linq;
using Dralavel;
using UnityEngine;

/// <summary>
/// The SpawnerTable and a prefab for each SpawnerType that ObjectPutter puts. Art is blank: only the
/// objects, components, colliders, tags, layers and fields the code looks up. Sizes follow the
/// stage's road of width 4 and length 100; a road surface has its top at its object's origin.
/// </summary>
static class SpawnerPrefabs
{
    const float Width = 4f, Length = 100f, Radius = 25f, Lane = 20f;
    static readonly Vector3 Across = new Vector3(Length, 0.5f, Width);

    [Asset("SpawnerTable")]
    static SpawnerTable Table()
    {
        var makers = new Dictionary<SpawnerType, Func<Component>>
        {
            [SpawnerType.AirSpace] = () => Floor<AirSpace>("AirSpace", SideType.Ground),
            [SpawnerType.Road] = () => Floor<Road>("Road", SideType.Road),
            [SpawnerType.BuildingSpace] = () => Floor<AirSpace>("BuildingSpace", SideType.MapObjGround),
            [SpawnerType.TrainRoad] = () => Floor<TrainRoad>("TrainRoad", SideType.Train),
            [SpawnerType.Cliff] = Cliff,
            [SpawnerType.River] = () => Floor<AirSpace>("River", SideType.River, false),
            [SpawnerType.BilliardsRoad] = () => Billiards<BilliardsCarRoad>("BilliardsRoad", SideType.Ground),
            [SpawnerType.BilliardsTrainRoad] = () => Alarm(Billiards<BilliardsTrainRoad>("BilliardsTrainRoad", SideType.Ground)),
            [SpawnerType.ThreeLineRoad] = ThreeLineRoad,
            [SpawnerType.HorizontalRoad] = () => Billiards<HorizontalRoad>("HorizontalRoad", SideType.Ground),
            [SpawnerType.Tutorial_start] = TutorialStart,
            [SpawnerType.Tutorial_end] = () => Floor<Road>("Tutorial_end", SideType.Road),
            [SpawnerType.Roundabout] = Roundabout,
            [SpawnerType.Bridge] = () => Billiards<BaseBridge>("Bridge", SideType.River),
            [SpawnerType.Highway] = () => Floor<Road>("Highway", SideType.Highway),
            [SpawnerType.UpRoundabout] = () => Floor<ThroughRoundabout>("UpRoundabout", SideType.HighRoundabout),
            [SpawnerType.MovableBridge] = MovableBridge,
            [SpawnerType.DashCarRoad] = () => Floor<Road>("DashCarRoad", SideType.DashCarRoad),
            [SpawnerType.ThroughRoundAbout] = () => Floor<ThroughRoundabout>("ThroughRoundAbout", SideType.Roundabout),
            [SpawnerType.AsteriskRoad] = () => Floor<AsteriskRoad>("AsteriskRoad", SideType.Asterisk),
            [SpawnerType.Goal] = Goal,
            [SpawnerType.Ground] = Ground,
            [SpawnerType.Waterway] = Waterway,
            [SpawnerType.SideRoad] = () => SideRoad<SideRoad>("SideRoad", Across),
            [SpawnerType.RailRoad] = () => Alarm(Map<RailRoad>("RailRoad")),
            [SpawnerType.HighwayRoad] = () => Pillars(SideRoad<Highway>("HighwayRoad", Across, 3f)),
            [SpawnerType.HighRoundabout] = () => Pillars(SideRoundabout<HighRoundabout>("HighRoundabout", 3f)),
            [SpawnerType.SideDashCarRoad] = () => SideRoad<SideDashRoad>("SideDashCarRoad", Across),
            [SpawnerType.SideRoundabout] = () => SideRoundabout<SideRoundabout>("SideRoundabout", 0f),
            [SpawnerType.SideAsteriskRoad] = SideAsteriskRoad,
            [SpawnerType.Tree] = Tree,
            [SpawnerType.TrafficSignal] = () => Map<TrafficSignal>("TrafficSignal").Set("initScale", Vector3.one),
            [SpawnerType.Car] = () => Vehicle<Car>("Car", 12, new Vector3(1f, 1f, 2f)),
            [SpawnerType.Taxi] = () => Vehicle<Car>("Taxi", 14, new Vector3(1f, 1f, 2f)),
            [SpawnerType.Bus] = () => Vehicle<Bus>("Bus", 10, new Vector3(1.2f, 1.6f, 4f)),
            [SpawnerType.Train] = Train,
            [SpawnerType.DashCar] = DashCar,
            [SpawnerType.Coin] = Coin,
            [SpawnerType.NormalCoinEffect] = () => Tracking<CoinEffect>("NormalCoinEffect"),
            [SpawnerType.BigCoinEffect] = () => Tracking<CoinEffect>("BigCoinEffect"),
            [SpawnerType.PraiseEffect] = Praise,
            [SpawnerType.MeshMaker] = () => new GameObject("MeshMaker").AddComponent<MeshMaker>(),
            [SpawnerType.FanMaker] = () => new GameObject("FanMaker").AddComponent<FanMaker>(),
            [SpawnerType.ObstacleSpawner] = () => new GameObject("ObstacleSpawner").AddComponent<ObstacleSpawner>(),
        };
        var table = ScriptableObject.CreateInstance<SpawnerTable>();
        table.name = "SpawnerTable";
        return table.Set("infoList", makers.Select(n => new SpawnerInfo { type = n.Key, prefab = n.Value().gameObject }));
    }

    #region Builders

    static GameObject Child(Component parent, string name, Vector3 pos, float yaw = 0f) => Child(parent.gameObject, name, pos, yaw);

    static GameObject Child(GameObject parent, string name, Vector3 pos, float yaw = 0f)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = pos;
        go.transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
        return go;
    }

    static BoxCollider Box(GameObject go, Vector3 size, Vector3 center, bool trigger = false, string layer = null)
    {
        var box = go.GetComponent<BoxCollider>();
        if (box == null) box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.center = center;
        box.isTrigger = trigger;
        if (layer != null) go.layer = LayerMask.NameToLayer(layer);
        return box;
    }

    /// <summary>A solid surface with its top at the object's origin; on the Floor layer it is a road the car drives on.</summary>
    static MeshRenderer Slab(Component parent, string name, Vector3 pos, Vector3 size, string layer = "Default")
    {
        var go = Child(parent, name, pos);
        Box(go, size, Vector3.down * size.y * 0.5f, false, layer);
        if (layer == "Floor") go.tag = "Floor";
        return go.AddComponent<MeshRenderer>();
    }

    /// <summary>A map object with linear tween curves (MapObject's tweens evaluate them).</summary>
    static T Map<T>(string name, Component parent = null, Vector3 pos = default, float yaw = 0f) where T : MapObject =>
        GarageParts.Curves((parent == null ? new GameObject(name) : Child(parent, name, pos, yaw)).AddComponent<T>());

    /// <summary>A one-shot particle effect of 1 second (BaseEffect.Play(onFinish) waits for its end).</summary>
    static T Effect<T>(string name, Component parent = null) where T : BaseEffect
    {
        var effect = (parent == null ? new GameObject(name) : Child(parent, name, Vector3.zero)).AddComponent<T>();
        var main = effect.GetComponent<ParticleSystem>().main;
        main.loop = false;
        main.duration = 1f;
        return effect;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    #endregion

    #region Floors

    /// <summary>The road under the car is a direct child of the floor: PlayerMover takes the floor as the parent of the Floor collider it finds.</summary>
    static T Floor<T>(string name, SideType side, bool road = true) where T : AirSpace
    {
        var floor = Map<T>(name).Set("sideType", side);
        return road ? floor.Set("centerFloor", Slab(floor, "Floor", Vector3.zero, new Vector3(Width, 0.5f, Width), "Floor")) : floor;
    }

    static Component Cliff()
    {
        var cliff = Map<Cliff>("Cliff");
        var deep = Child(cliff, "DeepTerrain", Vector3.down * 3f).AddComponent<MeshRenderer>();
        return cliff.Set("centerFloor", Slab(cliff, "Floor", Vector3.zero, new Vector3(Width, 0.5f, Width), "Floor")).Set("deepTerrian", deep);
    }

    static TurnaroundPoint Turnaround(Component parent, string name)
    {
        var go = Child(parent, name, Vector3.zero);
        go.transform.localScale = Vector3.one * Width;
        Box(go, Vector3.one, Vector3.zero, true);
        return go.AddComponent<TurnaroundPoint>();
    }

    /// <summary>A lane set at an angle: its road is 1 long and scaled to the lane length (HorizontalRoad and BaseBridge rescale it).</summary>
    static T Billiards<T>(string name, SideType side) where T : BilliardsRoad
    {
        var road = Floor<T>(name, side, false);
        var floor = Slab(road, "Floor", Vector3.zero, new Vector3(Width, 0.5f, 1f), "Floor");
        floor.transform.localScale = new Vector3(1f, 1f, Lane);
        return Turns(road.Set("centerFloor", floor));
    }

    static T Turns<T>(T road) where T : BilliardsRoad =>
        road.Set("startTurnaroundPoint", Turnaround(road, "StartPoint")).Set("endTurnaroundPoint", Turnaround(road, "EndPoint"));

    /// <summary>The crossing alarm sits directly under the train road, which it asks to send the train.</summary>
    static T Alarm<T>(T road) where T : MapObject
    {
        var alarm = Map<CrossingAlarm>("CrossingAlarm", road, new Vector3(1.9f, 0f, -0.96f), -180f);
        Child(alarm, "Lamp1", Vector3.up * 2f).AddComponent<SpriteRenderer>();
        Child(alarm, "Lamp2", Vector3.up * 2f).AddComponent<SpriteRenderer>();
        alarm.Set("alartSound", Clip("Alarm")).Set("trainSound", Clip("Train"));
        return road;
    }

    static Component ThreeLineRoad()
    {
        var road = Billiards<ThreeLineRoad>("ThreeLineRoad", SideType.Ground);
        var size = new Vector3(Width, 0.5f, 3f * Lane);
        return road.Set("leftRoad", SideRoad<SideSingleRoad>("LeftRoad", size, 0f, road, Vector3.left * Width))
            .Set("rightRoad", SideRoad<SideSingleRoad>("RightRoad", size, 0f, road, Vector3.right * Width));
    }

    /// <summary>Triggers before the road: PrevCover, the prompt spot, then the time stop at its near edge.</summary>
    static Component TutorialStart()
    {
        var road = Floor<TutorialStop>("Tutorial_start", SideType.Road);
        var spot = Child(road, "TutorialSpot", Vector3.zero).AddComponent<TutorialSpot>();
        Box(spot.gameObject, new Vector3(Width, 2f, 6f), new Vector3(0f, 1f, -6f), true);
        spot.Set("imageList", Enumerable.Range(0, 4).Select(i => Child(spot, "Image" + i, Vector3.up * 2f).AddComponent<SpriteRenderer>()));
        var stop = Child(road, "TimeStop", Vector3.zero).AddComponent<TutorialTimeStop>().Set("myRoad", road).Set("spot", spot);
        Box(stop.gameObject, new Vector3(Width, 2f, 1f), new Vector3(0f, 1f, -3f), true);
        var cover = Child(road, "PrevCover", Vector3.zero).AddComponent<PrevCover>().Set("timerStop", stop);
        Box(cover.gameObject, new Vector3(Width, 2f, 4f), new Vector3(0f, 1f, -8f), true);
        return road;
    }

    /// <summary>
    /// Roundabout.Place sets the parts' positions: the player roads 7 long before and after the ring,
    /// the ring (a Floor the car drives round) about the centre, obstacles from the obstacle road.
    /// </summary>
    static Component Roundabout()
    {
        var round = Turns(Floor<Roundabout>("Roundabout", SideType.Ground, false));
        var start = Child(round, "StartObstacleRoad", Vector3.forward * Radius);
        var spawn = Child(start, "ObstaclePos", Vector3.forward * (Radius + 12f), 180f);
        var end = Child(round, "EndObstacleRoad", Vector3.forward * Radius);
        return round.Set("centerFloor", Child(round, "Center", Vector3.forward * Radius).AddComponent<MeshRenderer>())
            .Set("roundPart", Slab(round, "Ring", Vector3.forward * Radius, new Vector3(2f * Radius + Width, 0.5f, 2f * Radius + Width), "Floor").transform)
            .Set("startPlayerRoad", Slab(round, "StartPlayerRoad", Vector3.back * 3.5f, new Vector3(Width, 0.5f, 7f), "Floor"))
            .Set("endPlayerRoad", Slab(round, "EndPlayerRoad", Vector3.forward * (2f * Radius + 3.5f), new Vector3(Width, 0.5f, 7f), "Floor"))
            .Set("startObstacleRoad", start.AddComponent<MeshRenderer>()).Set("endObstacleRoad", end.AddComponent<MeshRenderer>())
            .Set("obstaclePosTrans", spawn.transform)
            .Set("startObstacleTurnaroundPoint", ObstacleTurnaround(round, Vector3.zero, true))
            .Set("endObstacleTurnaroundPoint", ObstacleTurnaround(round, Vector3.zero, false));
    }

    static ObstacleTurnaroundPoint ObstacleTurnaround(Component parent, Vector3 pos, bool isStart)
    {
        var go = Child(parent, isStart ? "StartObstaclePoint" : "EndObstaclePoint", pos);
        Box(go, Vector3.one * 3f, Vector3.zero, true);
        return go.AddComponent<ObstacleTurnaroundPoint>().Set("isStart", isStart);
    }

    /// <summary>
    /// The bridge turns about the floor's front edge and reaches over the river floor, also when it is
    /// turned back and moved 0.65 widths on past the river; it lies on the Floor layer.
    /// </summary>
    static Component MovableBridge()
    {
        var floor = Floor<MovableBridge>("MovableBridge", SideType.River);
        var bridge = Map<MapObject>("Bridge", floor, Vector3.forward * Width * 0.5f);
        Box(bridge.gameObject, new Vector3(Width, 0.5f, Width * 1.65f), new Vector3(0f, -0.25f, Width * 0.825f), false, "Floor");
        bridge.tag = "Floor";
        return floor.Set("bridge", bridge).Set("bridgePartsList", new Renderer[] { bridge.gameObject.AddComponent<MeshRenderer>() });
    }

    /// <summary>The gate's trigger is scaled to the road by Goal.Place; it reaches high enough to catch a car in the air.</summary>
    static Component Goal()
    {
        var goal = Map<Goal>("Goal");
        Slab(goal, "Floor", Vector3.zero, new Vector3(Width, 0.5f, Width), "Floor");
        var gate = Child(goal, "Gate", Vector3.zero);
        Box(gate, new Vector3(10f, 20f, 4f), Vector3.up * 10f, true);
        gate.AddComponent<GoalModel>();
        Child(goal, "PaperSpawner", Vector3.zero).AddComponent<Spawner>().Set("prefab", Effect<BaseEffect>("Paper").gameObject);
        return goal;
    }

    #endregion

    #region Sides

    /// <summary>Ground is a solid block whose top lies just under the road (GroundManager sinks it 1.9 or 1.95): the car meets it only by falling.</summary>
    static Component Ground()
    {
        var ground = Map<Ground>("Ground");
        Box(ground.gameObject, new Vector3(Length, 3.6f, Width), Vector3.zero);
        ground.gameObject.AddComponent<MeshRenderer>();
        return ground;
    }

    /// <summary>The water is a trigger whose top lies 3.1 under the road, below the banks' ground: a car that falls short of
    /// the far bank meets its wall first. The splash shows 2.6 over the water's centre.</summary>
    static Component Waterway()
    {
        var way = Map<Waterway>("Waterway");
        var water = Child(way, "Water", Vector3.down * 4.6f);
        Box(water, new Vector3(Length, 3f, Width), Vector3.zero, true);
        return way.Set("waterModel", water.AddComponent<WaterModel>()).Set("splashEffect", Effect<BaseEffect>("Splash", way));
    }

    /// <summary>A road at the given height: cars rest on its surface.</summary>
    static T SideRoad<T>(string name, Vector3 size, float height = 0f, Component parent = null, Vector3 pos = default, float yaw = 0f) where T : SideRoad
    {
        var road = Map<T>(name, parent, pos, yaw);
        return road.Set("sideFloor", Slab(road, "Road", Vector3.up * height, size));
    }

    static T Pillars<T>(T side) where T : BaseSide
    {
        var parent = Child(side, "Pillars", Vector3.zero);
        foreach (var x in new[] { -30f, -10f, 10f, 30f }) Child(parent, "Pillar", new Vector3(x, 0f, 0f)).AddComponent<MeshRenderer>();
        return side.Set("pillerParent", parent.transform);
    }

    /// <summary>
    /// The ring about the floor: each end turns to its angle; cars come from ObstaclePos towards the
    /// centre, take the ring at the start point and leave it past the end point.
    /// </summary>
    static T SideRoundabout<T>(string name, float height) where T : SideRoundabout
    {
        var side = Map<T>(name);
        var start = Child(side, "StartObstacle", Vector3.zero).transform;
        var end = Child(side, "EndObstacle", Vector3.zero).transform;
        return side.Set("startObstacleTrans", start).Set("endObstacleTrans", end)
            .Set("obstaclePosTrans", Child(start, "ObstaclePos", new Vector3(0f, height, Radius + 12f), 180f).transform)
            .Set("startObstacleTurnaroundPoint", ObstacleTurnaround(start, new Vector3(0f, height, Radius + 2f), true))
            .Set("endObstacleTurnaroundPoint", ObstacleTurnaround(end, new Vector3(0f, height, Radius + 7f), false))
            .Set("roundPart", Child(side, "Ring", Vector3.up * height));
    }

    static Component SideAsteriskRoad()
    {
        var side = Map<SideAsteriskRoad>("SideAsteriskRoad");
        var roads = new[] { 30f, 90f, 150f }.Select(yaw => SideRoad<SideSingleRoad>("Road" + yaw, new Vector3(Width, 0.5f, 4f * Lane), 0f, side, Vector3.zero, yaw));
        return side.Set("roadList", roads).Set("cover", Child(side, "Cover", Vector3.zero).AddComponent<MeshRenderer>());
    }

    #endregion

    #region Map objects, obstacles and effects

    /// <summary>Six tree models of different sizes (GroundManager shows tree 0 to 5).</summary>
    static Component Tree()
    {
        var tree = Map<Tree>("Tree");
        var sizes = new[] { new Vector3(1f, 1f, 1f), new Vector3(1.2f, 2f, 1.2f), new Vector3(1.5f, 3f, 1.5f), new Vector3(2f, 2f, 2f), new Vector3(1f, 1.5f, 1f), new Vector3(2.5f, 4f, 2.5f) };
        return tree.Set("treeList", sizes.Select((size, i) =>
        {
            var model = Child(tree, "Tree" + i, Vector3.zero).AddComponent<MapModel>();
            model.ModelSize = size;
            return model;
        }));
    }

    /// <summary>
    /// A kinematic body with its model as a child tagged Obstacle on the Obstacle layer (the root is
    /// tagged too: a collision names the body's object) and an explosion effect.
    /// </summary>
    static T Vehicle<T>(string name, int speed, Vector3 size) where T : Obstacle
    {
        var car = Map<T>(name).Set("speed", speed);
        car.tag = "Obstacle";
        car.GetComponent<Rigidbody>().isKinematic = true;
        var model = Child(car, "Model", Vector3.zero);
        model.tag = "Obstacle";
        Box(model, size, Vector3.up * size.y * 0.5f, false, "Obstacle");
        model.AddComponent<ObstacleModel>();
        Effect<BaseEffect>("Explosion", car);
        return car;
    }

    /// <summary>The train sound is the one the crossing alarm plays: Train.Stop stops it by name.</summary>
    static Component Train() => Vehicle<Train>("Train", 60, new Vector3(1.8f, 2.5f, 24f)).Set("trainSound", Clip("Train")).Set("hornSound", Clip("Horn"));

    /// <summary>
    /// The dash board rides on the car and reaches past it, so the car meets the board first: more
    /// than 4 along the car's way from the board's centre it is a side hit (DashBoard.IsFront).
    /// </summary>
    static Component DashCar()
    {
        var car = Vehicle<DashCar>("DashCar", 12, new Vector3(1.2f, 1f, 3f));
        var board = Child(car, "DashBoard", Vector3.zero);
        Box(board, new Vector3(3.4f, 2f, 10f), Vector3.up, true);
        board.AddComponent<DashBoard>().myObstacle = car;
        return car;
    }

    static Component Coin()
    {
        var coin = Map<Coin>("Coin");
        Box(coin.gameObject, Vector3.one * 2f, Vector3.zero, true);
        coin.GetComponent<TargetTrackerCorutine>().Set("trackType", TargetTrackerCorutine.TrackType.DiffSync).Set("speed", 20).Set("isSyncDirection", false);
        return coin;
    }

    /// <summary>An effect that follows the player (its Awake sets the target and offset).</summary>
    static T Tracking<T>(string name) where T : BaseEffect
    {
        var effect = Effect<T>(name);
        effect.gameObject.AddComponent<TargetTracker>().Set("trackType", TargetTracker.TrackType.DiffSync).Set("isSyncDirection", false);
        return effect;
    }

    static Component Praise()
    {
        var praise = Tracking<PraiseEffect>("PraiseEffect");
        var phrase = GarageParts.Curves(MainScene.Ui<TextParts>("Phrase", praise.transform));
        phrase.GetComponent<UnityEngine.UI.Text>().text = "PERFECT!";
        return praise.Set("phraseText", phrase).Set("billboard", phrase.gameObject.AddComponent<Billboard>());
    }

    #endregion
}
