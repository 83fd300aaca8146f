/// <summary>
/// A road with a level crossing; its CrossingAlarm calls SpawnTrain after flashing.
/// </summary>
public interface ITrainRoad
{
    void SpawnTrain();
}
