/// <summary>
/// What ObjectPutter puts: each value names one prefab in the SpawnerTable. Null names none.
/// </summary>
public enum SpawnerType
{
    Null,
    // Floors
    AirSpace,
    Road,
    BuildingSpace,
    TrainRoad,
    Cliff,
    River,
    BilliardsRoad,
    BilliardsTrainRoad,
    ThreeLineRoad,
    HorizontalRoad,
    Tutorial_start,
    Tutorial_end,
    Roundabout,
    Bridge,
    Highway,
    UpRoundabout,
    MovableBridge,
    DashCarRoad,
    ThroughRoundAbout,
    AsteriskRoad,
    Goal,
    // Sides
    Ground,
    Waterway,
    SideRoad,
    RailRoad,
    HighwayRoad,
    HighRoundabout,
    SideDashCarRoad,
    SideRoundabout,
    SideAsteriskRoad,
    // Roadside objects
    Tree,
    TrafficSignal,
    // Obstacles
    Car,
    Taxi,
    Bus,
    Train,
    DashCar,
    // Coins and effects
    Coin,
    NormalCoinEffect,
    BigCoinEffect,
    PraiseEffect,
    // Builders
    MeshMaker,
    FanMaker,
    ObstacleSpawner,
}
