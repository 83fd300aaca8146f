/// <summary>
/// Kind of side strip GroundManager.PutGround lays beside a floor.
/// </summary>
public enum SideType
{
    Ground,
    MapObjGround,
    River,
    Road,
    Train,
    Highway,
    HighRoundabout,
    DashCarRoad,
    Roundabout,
    Asterisk,
}
