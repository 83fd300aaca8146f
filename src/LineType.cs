/// <summary>
/// Kind of one floor in a LevelTable; StageCreater maps each to its SpawnerType.
/// </summary>
public enum LineType
{
    None,
    Normal,
    Road,
    Signal,
    Train,
    Building,
    Cliff,
    River,
    Billiards,
    TrainBilliards,
    ThreeLine,
    Horizontal,
    Tutorial_start,
    Tutorial_end,
    RoundAbout,
    Bridge,
    Highway,
    UpRoundAbout,
    MovableBridge,
    DashCarRoad,
    ThroughRoundAbout,
    Asterisk,
}
