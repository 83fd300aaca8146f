/*
 * Tutorial road that spawns traffic quickly at a 1.5 speed rate until it is released. Release
 * deactivates obstacles in its area that are well off screen sideways and slows spawning to every
 * 3.5–5 s.
 */
using Dralavel;
using System.Linq;
using UnityEngine;
public class TutorialStop : Road
{
    public bool IsReleased { get; set; }

    protected override void Awake()
    {
        base.Awake();
        IsReleased = false;
    }

    public void OnRelease()
    {
        IsReleased = true;
        var colls = ObjectSearcher.GetObject(ObjectSearcher.Form.Box, MyWorldPos, new Vector3(roadLength * 1.2f, 5, roadWidth), LayerMask.GetMask("Obstacle"));
        var maps = colls.Select(n => n.GetComponent<MapModel>().MapObj).ToList();

        for (int i = 0; i < maps.Count; i++)
        {
            var p = Camera.main.WorldToViewportPoint(maps[i].MyWorldPos);
            // Objects up to 10% past either screen edge are kept; those farther out are
            // deactivated.
            if (p.x < -0.1f || 1.1f < p.x)
            {
                maps[i].Deactivate();
            }
        }
        ((SideRoad)mySide).UpdateSpawnInterval(() => Random.Range(3.5f, 5));
    }

    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);
        ((SideRoad)mySide).UpdateSpeedRate(1.5f);
        ((SideRoad)mySide).UpdateSpawnInterval(() => Random.Range(.5f, .8f));
    }

    protected override void OnActivate()
    {
        // Each activation shrinks roadLength by a fifth, for example from 50 to 40.
        roadLength *= 0.8f;
    }
}
