/*
 * Builds the level as a linked chain of pooled floors taken from a LevelTable. prevSpawnFloor is
 * the newest floor and currentEndFloor the oldest one still active. CreateStage lays padding
 * floors and the first batch. CreateNextFloor adds one table floor per call, and after the last it
 * adds the goal and filler floors. While the player is active, a coroutine checks every 0.5 s and
 * deactivates floors too far behind the player, moving currentEndFloor forward along NextFloor
 * links. Player and goal events start and stop that coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;
using Random = UnityEngine.Random;

public class StageCreater : MonoBehaviour
{
    [SerializeField]
    private PlayerProvider playerProvider;
    private LevelTable currentTable;
    private BaseFloor prevSpawnFloor;
    private BaseFloor currentEndFloor;

    private int currentIndex;
    private int totalSpawnFloorCount;

    private Coroutine removeCor;
    
    [SerializeField] [Range(1, 6)]
    private float roadWidth = 4f;
    [SerializeField] [Range(10, 200)] 
    private float roadLegnth = 100f;

    [SerializeField] [Range(5, 30)]
    private int firstCreateFloorCount = 10;
    [SerializeField] [Range(1, 10)]
    private int afterRemoveFloorCount = 5;
    [SerializeField] [Range(5, 30)]
    private int afterGoalFloorCount = 20;

    public BaseFloor PrevSpawnFloor => prevSpawnFloor;
    public BaseFloor CurrentEndFloor => currentEndFloor;

    /// <summary>
    /// True once every table entry has been built; CreateNextFloor then does nothing.
    /// </summary>
    public bool IsCreatedAllFloor => currentTable.MaxFloorCount <= currentIndex;
    public float RoadWidth => roadWidth;

    public float GoalPos { get; private set; }
    

    void Awake()
    {
        // Activation and reactivation restart the removal coroutine, while deactivation and
        // reaching the goal stop it.
        playerProvider.onActivateAction += () => ActivateRemoveFloor();
        playerProvider.onDeactivateAction += (obs, value) => DeactivateRemoveFloor();
        playerProvider.onReactivateAction += () => ActivateRemoveFloor();
        SingletonMonoBehaviour<GameManager>.Instance.OnGoal += () => DeactivateRemoveFloor(); 
    }

    public void CreateStage(LevelTable targetTable)
    {
        currentIndex = 0;
        currentTable = targetTable;


        // For example, a table of 25 floors with firstCreateFloorCount 10 builds 10 here, and the
        // other 15 come from CreateNextFloor.
        int maxCnt = Mathf.Min(currentTable.MaxFloorCount,firstCreateFloorCount);

        //CreateFloor
        int dumCnt = 2;
        
        // Six padding floors are used when no chain exists yet and two when continuing one. They
        // are numbered -dumCnt to -1; for six, that is -6 to -1.
        if (prevSpawnFloor == null)
        {
            dumCnt = 6;
        }
        
        for (int i = 0; i < dumCnt; i++)
        {
            CreateFloor(new LevelTable.Floor(LineType.None, 0), -dumCnt + i);
        }
        
        currentIndex = 0;
        while (currentIndex < maxCnt)
        {
            CreateFloor(currentTable.floorList[currentIndex], currentIndex);
            currentIndex++;
        }
        
        // The goal is built right away when the whole table fits in the first batch.
        if (currentTable.MaxFloorCount <= firstCreateFloorCount)
        {
            CreateGoal();
            CreateFloorAfterGoal();
        }
    }

    private void CreateFloor(LevelTable.Floor floorInfo, int floorNum)
    {
        BaseFloor floor = null;
        
        SpawnerType type = SpawnerType.Null;

        // Signal and Building both use BuildingSpace. An unlisted line type leaves the type as
        // SpawnerType.Null.
        switch (floorInfo.lineType)
        {
            case LineType.None :
                type = SpawnerType.AirSpace;
                break;
            case LineType.Road :
                type = SpawnerType.Road;
                break;
            case LineType.Signal :
                type = SpawnerType.BuildingSpace;
                break;
            case LineType.Train :
                type = SpawnerType.TrainRoad;
                break;
            case LineType.Building :
                type = SpawnerType.BuildingSpace;
                break;
            case LineType.Cliff :
                type = SpawnerType.Cliff;
                break;
            case LineType.River:
                type = SpawnerType.River;
                break;
            case LineType.Billiards:
                type = SpawnerType.BilliardsRoad;
                break;
            case LineType.TrainBilliards:
                type = SpawnerType.BilliardsTrainRoad;
                break;
            case LineType.ThreeLine:
                type = SpawnerType.ThreeLineRoad;
                break;
            case LineType.Horizontal:
                type = SpawnerType.HorizontalRoad;
                break;
            case LineType.Tutorial_start:
                type = SpawnerType.Tutorial_start;
                break;
            case LineType.Tutorial_end:
                type = SpawnerType.Tutorial_end;
                break;
            case LineType.RoundAbout:
                type = SpawnerType.Roundabout;
                break;
            case LineType.Bridge:
                type = SpawnerType.Bridge;
            break;
            case LineType.Highway:
                type = SpawnerType.Highway;
            break;
            case LineType.UpRoundAbout:
                type = SpawnerType.UpRoundabout;
                break;
            case LineType.MovableBridge:
                type = SpawnerType.MovableBridge;
                break;
            case LineType.DashCarRoad:
                type = SpawnerType.DashCarRoad;
                break;
            case LineType.ThroughRoundAbout:
                type = SpawnerType.ThroughRoundAbout;
                break;
            case LineType.Asterisk:
                type = SpawnerType.AsteriskRoad;
                break;
        }
        
        floor = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(type).GetComponent<BaseFloor>();

        // Looks at the next table entry through currentIndex, not floorNum: a river next gives
        // state true, anything else false. For the last entry, UpdateState is not called.
        if (floorInfo.lineType == LineType.MovableBridge && currentIndex + 1 < currentTable.MaxFloorCount)
        {
            LevelTable.Floor nextFloorInfo = currentTable.floorList[currentIndex + 1];

            if (nextFloorInfo.lineType == LineType.River)
            {
                floor.GetComponent<MovableBridge>().UpdateState(true);
            }
            else
            {
                floor.GetComponent<MovableBridge>().UpdateState(false);
            }
        }
        
        // A traffic signal is put on the space only when a road follows.
        if (floorInfo.lineType == LineType.Signal && currentIndex + 1 < currentTable.MaxFloorCount)
        {
            LevelTable.Floor nextFloorInfo = currentTable.floorList[currentIndex + 1];

            if (nextFloorInfo.lineType == LineType.Road)
            {
                floor.GetComponent<AirSpace>().PutTrafficSignal();
            }
        }
        
        // floorNum is the table-local number, while totalSpawnFloorCount counts every floor built,
        // including padding and post-goal floors.
        floor.Init(prevSpawnFloor ,floorInfo, roadLegnth,roadWidth, floorNum, totalSpawnFloorCount);
        
        if (prevSpawnFloor != null)
        {
            prevSpawnFloor.SetNextFloor(floor);
        }

        prevSpawnFloor = floor;
        
        // Set only for the first floor ever created; after that, ThroughFloor moves it forward.
        if (currentEndFloor == null)
        {
            currentEndFloor = floor;
        }
        
        totalSpawnFloorCount++;
    }

    private void CreateFloorAfterGoal()
    {
        int floorCnt = currentTable.floorList.Count;
        for (int i = 0; i < afterGoalFloorCount; i++)
        {
            // All post-goal filler floors share number -10.
            CreateFloor(new LevelTable.Floor(LineType.None, 0), -10);
        }
    }

    public void CreateNextFloor()
    {
        if (IsCreatedAllFloor)
        {
            return;
        }
        
        CreateFloor(currentTable.floorList[currentIndex], currentIndex);
        currentIndex++;
        
        if (IsCreatedAllFloor)
        {
            CreateGoal();
            CreateFloorAfterGoal();
        }
    }

    private void CreateGoal()
    {
        Transform obj = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.Goal);
        
        // The goal follows the newest floor, with a floor number equal to the table size.
        // totalSpawnFloorCount is not incremented for it.
        obj.GetComponent<Goal>().Init(prevSpawnFloor, new LevelTable.Floor(LineType.None, 0), roadLegnth, roadWidth, currentTable.floorList.Count, totalSpawnFloorCount);

        GoalPos = obj.transform.position.z;
    }
    
    private MeshInfo GetMeshInfo(Vector3 position, float width)
    {
        MeshInfo rightdummy = new MeshInfo(position, Vector3.forward);
        float halfWidth = width / 2f;

        // The mesh edges sit half the width to the right and left of position.
        rightdummy.SetMeshWidth(position + Vector3.right * halfWidth, position + Vector3.left * halfWidth);

        return rightdummy;
    }

    private void ActivateRemoveFloor()
    {
        // Stops any running removal first, so at most one copy runs.
        if (removeCor != null)
        {
            StopCoroutine(removeCor);
        }
        
        removeCor = StartCoroutine(RemoveNeedlessFloor());
    }

    void DeactivateRemoveFloor()
    {
        if (removeCor != null)
        {
            StopCoroutine(removeCor);            
        }
    }

    IEnumerator RemoveNeedlessFloor()
    {
        yield return null;
        yield return null;

        // Runs only while the player is Invalid or Operational. Any other state ends the loop
        // until an activate event restarts it.
        while (playerProvider.MyState == ActorState.State.Invalid || playerProvider.MyState == ActorState.State.Operational)
        {
            ThroughFloor(playerProvider.CurrentFloor.TotalFloorId);
            yield return new WaitForSeconds(0.5f);
        }
    }
        
    void ThroughFloor(int nowTotalFloorId)
    {
        // dis is how many floor ids the oldest active floor lags behind the player.
        int dis = nowTotalFloorId - currentEndFloor.TotalFloorId;

        // A large gap is closed in one call. With afterRemoveFloorCount 5, a gap of 12 is at least
        // 10, so floors are deactivated until the gap is below 5 or no NextFloor exists. A gap
        // from 5 to 9 removes one floor per 0.5 s check.
        if (afterRemoveFloorCount * 2 <= dis)
        {
            while (afterRemoveFloorCount <= dis)
            {
                if (currentEndFloor.NextFloor == null)
                {
                    return;
                }
                
                BaseFloor nextFloor = currentEndFloor.NextFloor;
                
                if (currentEndFloor != null)
                {
                    currentEndFloor.Deactivate();
                }
            
                currentEndFloor = nextFloor;
    
                dis = nowTotalFloorId - currentEndFloor.TotalFloorId;
            }
        
            return;
        }
        
        if (afterRemoveFloorCount <= dis)
        {
            BaseFloor nextFloor = currentEndFloor.NextFloor;

            if (currentEndFloor != null)
            {
                currentEndFloor.Deactivate();
            }
            
            currentEndFloor = nextFloor;
        }
    }
}
