/*
 * Places one side strip next to a floor: PutGround picks a prefab from the shared ObjectPutter by
 * SideType, positions it at the given point, and for most road-like types tilts it to the floor's
 * X angle. Plain ground pieces alternate between two materials and two vertical offsets, tracked
 * by one flag that flips after each such piece. For map-object ground, a coroutine waits one frame
 * and then lines rows of trees along the world X axis on both sides of the floor, with an optional
 * traffic signal on the right. Each tree spot is first probed against the Floor layer.
 */
using UnityEngine;
using System.Collections;
using Dralavel;

public class GroundManager : SingletonMonoBehaviour<GroundManager> {

    /// <summary>
    /// Shared by both ground cases and UpdateColor; it is read before it flips. Starting from
    /// false, the first ground piece gets offset -1.9 and GroundColorMat2, the second gets -1.95
    /// and GroundColorMat, and so on.
    /// </summary>
    private bool stripedPattern = false;
    
    protected override void Awake ()
    {
        base.Awake ();
        SetParent (GameStructure.Type.Manager);
    }

    public BaseSide PutGround (BaseFloor baseFloor, Vector3 startPos, SideType sideType, bool putTrafficSignal = false)
    {
        Vector3 centerPos = startPos;
        Vector3 forward = baseFloor.Forward;
        float eularAngleX = baseFloor.transform.eulerAngles.x;

        // Chosen from the flag before it flips, so each piece's offset matches the material
        // UpdateColor gives it.
        float ground_offY = stripedPattern ? -1.95f : -1.9f;
        
        BaseSide baseSide = null;
        // Types with no case leave baseSide null, so callers get null back for them.
        switch (sideType) {
            case SideType.Ground:
                baseSide = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.Ground).GetComponent<BaseSide>();
                baseSide.transform.position = centerPos;
                // Copies only the floor's X tilt. Y and Z rotation are reset to zero in local
                // space.
                baseSide.transform.localRotation = Quaternion.Euler(Vector3.right * eularAngleX);
                // Translate defaults to Space.Self, so the manager's up vector is read in the
                // piece's own tilted axes, and the piece drops by the offset along them.
                baseSide.transform.Translate(transform.up * ground_offY);
                UpdateColor(baseSide.transform);
                // The flip must come after UpdateColor so the next ground piece gets the other
                // material.
                stripedPattern = stripedPattern ? false : true;
                break;
    
            case SideType.MapObjGround:
                baseSide = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.Ground).GetComponent<BaseSide>();
                baseSide.transform.position = centerPos;
                baseSide.transform.localRotation = Quaternion.Euler(Vector3.right * eularAngleX);
                baseSide.transform.Translate(transform.up * ground_offY);
                UpdateColor(baseSide.transform);
                stripedPattern = stripedPattern ? false : true;
                // Started after the flip, so the trees do not affect the stripe order. The
                // coroutine runs on this manager, so the one-frame wait happens here.
                StartCoroutine(SpawnMapObj(baseFloor, centerPos, putTrafficSignal));
                break;
    
            case SideType.River:
                // River, Highway, HighRoundabout and Roundabout only set position. They keep
                // whatever rotation the pooled object already has.
                baseSide = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.Waterway).GetComponent<BaseSide>();
                baseSide.transform.position = centerPos;
                break;
    
            case SideType.Road:
                baseSide = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.SideRoad).GetComponent<BaseSide>();
                baseSide.transform.position = centerPos;
                baseSide.transform.localRotation = Quaternion.Euler(Vector3.right * eularAngleX);
                break;
    
            case SideType.Train:
                baseSide = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.RailRoad).GetComponent<BaseSide>();
                baseSide.transform.position = centerPos;
                baseSide.transform.localRotation = Quaternion.Euler(Vector3.right * eularAngleX);
                break;
    
            case SideType.Highway:
                baseSide = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.HighwayRoad).GetComponent<BaseSide>();
                baseSide.transform.position = centerPos;
                break;
    
            case SideType.HighRoundabout:
                baseSide = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.HighRoundabout).GetComponent<BaseSide>();
                baseSide.transform.position = centerPos;
                break;
                
            case SideType.DashCarRoad:
                baseSide = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.SideDashCarRoad).GetComponent<BaseSide>();
                baseSide.transform.position = centerPos;
                baseSide.transform.localRotation = Quaternion.Euler(Vector3.right * eularAngleX);
                break;
    
            case SideType.Roundabout:
                baseSide = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.SideRoundabout).GetComponent<BaseSide>();
                baseSide.transform.position = centerPos;
                break;
                    
            case SideType.Asterisk:
                baseSide = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.SideAsteriskRoad).GetComponent<BaseSide>();
                baseSide.transform.position = centerPos;
                baseSide.transform.localRotation = Quaternion.Euler(Vector3.right * eularAngleX);
                break;
        }
        return baseSide;
    }

    /// <summary>
    /// The flag true selects GroundColorMat and false selects GroundColorMat2. It assigns
    /// sharedMaterial, so the material asset is shared rather than copied per renderer.
    /// </summary>
    protected void UpdateColor (Transform groundTrans)
    {
        if (stripedPattern) {
            groundTrans.GetComponent<Renderer> ().sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.GroundColorMat;
        } else {
            groundTrans.GetComponent<Renderer> ().sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.GroundColorMat2;
        }
    }

    protected IEnumerator SpawnMapObj (BaseFloor targetFloor, Vector3 cPos, bool putTrafficSignal)
    {
        // Waits one frame before placing trees.
        yield return null;
        
        // Random.Range with ints excludes the max. Values 0 to 5 become tree sizes, and anything
        // else is a gap. The split is: 10% gives 13 trees per side with no gaps; 25% gives 13
        // slots where -3, -2 and -1 are gaps, so about half; 25% gives 10 slots of sizes 3 to 5
        // with 6 to 8 as gaps; 40% gives 10 slots where -2, -1, 6 and 7 are gaps.
        float rand = Random.value;
        if (rand < 0.1f) {
            Put (targetFloor, cPos, 13, putTrafficSignal, () => Random.Range (0, 3));
        } else if (rand < 0.35f) {
            Put (targetFloor, cPos, 13, putTrafficSignal, () => Random.Range (-3, 3));
        } else if (rand < 0.6f) {
            Put (targetFloor, cPos, 10, putTrafficSignal, () => Random.Range (3, 9));
        } else {
            Put (targetFloor, cPos, 10, putTrafficSignal, () => Random.Range (-2, 8));
        }
    }

    /// <summary>
    /// Puts one pooled MapObject at a world position. Trees get a random size from 0 to 2. The
    /// halfWidth argument is not read here.
    /// </summary>
    private void PutMapObj (SpawnerType type, Vector3 spawnPos, float halfWidth)
    {
        var obj = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject (type).GetComponent<MapObject> ();
        obj.MoveWorldPos (spawnPos);
        if (type == SpawnerType.Tree) {
            obj.GetComponent<Tree> ().ShowTree (Random.Range (0, 3));
        }
    }

    private void Put (BaseFloor targetFloor, Vector3 centerPos, int count, bool putTrafficSignal, System.Func<int> randomAct)
    {
        // Rows start just outside the road edge. With RoadWidth 4, halfWidth is 2.3, so the right
        // row starts at x+2.3 and the left row at x-2.3.
        float halfWidth = targetFloor.RoadWidth * 0.5f + 0.3f;
        Vector3 offsetY = Vector3.up * -0.21f;

        Vector3 spawnPos = centerPos + offsetY;
        if (putTrafficSignal) {
            // With a signal, the signal sits at RoadWidth-0.6 to the right (3.4 for width 4), and
            // the right row starts at that same x. The left row always starts at -halfWidth.
            PutMapObj (SpawnerType.TrafficSignal, spawnPos + Vector3.right * (targetFloor.RoadWidth - 0.6f), 0);
            spawnPos.x += (targetFloor.RoadWidth - 0.6f);
        } else {
            spawnPos.x += halfWidth;
        }

        for (int i = 0; i < count; i++) {
            int act = randomAct ();
            // A gap moves the right row 1.0 unit along X without placing anything.
            if (act < 0 || 6 <= act) {
                spawnPos.x += 1.0f;
                continue;
            }
            var box_pos = spawnPos + Vector3.up * 2.0f;
            var box_size = Vector3.one * 0.1f;
            var box_dir = Vector3.down;
            // Probes a small box starting 2 units above the spot, heading down within 8 units
            // against the Floor layer. On a hit the spot is skipped and x is not moved, so the
            // next slot probes the same spot.
            if (ObjectSearcher.HasObjectInBox (box_pos, box_size, box_dir, 8, LayerMask.GetMask ("Floor"))) {
                continue;
            }
            var tree = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject (SpawnerType.Tree).GetComponent<Tree> ();
            tree.ShowTree (act);
            // Steps half the tree's width before and after placing it, so neighbouring trees sit
            // edge to edge. CurrentSize is read after ShowTree, so it reflects the chosen size.
            spawnPos.x += (tree.CurrentSize.x / 2.0f);
            tree.MoveWorldPos (spawnPos);
            spawnPos.x += (tree.CurrentSize.x / 2.0f);
        }

        // Starts again from the road center for the left row, which walks toward negative X.
        spawnPos = centerPos + offsetY;
        spawnPos.x -= halfWidth;
        for (int i = 0; i < count; i++) {
            int act = randomAct ();
            if (act < 0 || 6 <= act) {
                // Left-side gaps step 1.25 units, wider than the 1.0 used on the right.
                spawnPos.x -= 1.25f;
                continue;
            }
            var box_pos = spawnPos + Vector3.up * 2.0f;
            var box_size = Vector3.one * 0.1f;
            var box_dir = Vector3.down;
            if (ObjectSearcher.HasObjectInBox (box_pos, box_size, box_dir, 8, LayerMask.GetMask ("Floor"))) {
                continue;
            }
            var tree = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject (SpawnerType.Tree).GetComponent<Tree> ();
            tree.ShowTree (act);
            spawnPos.x -= (tree.CurrentSize.x / 2.0f);
            tree.MoveWorldPos (spawnPos);
            spawnPos.x -= (tree.CurrentSize.x / 2.0f);
        }
    }
}
