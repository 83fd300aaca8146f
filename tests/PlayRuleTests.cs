using System.Collections.Generic;
using System.Linq;
using Dralavel;
using UnityEngine;
using Xunit;

/// <summary>The rules the play jobs rest on: which floors a level gets, the score per distance and the continue
/// countdown.</summary>
public class PlayRuleTests : GameTest
{
    static ThisStageManager Stage => (ThisStageManager)StageManager.Instance;

    /// <summary>The level's floors built so far, in order (the lead-in floors and the goal left out).</summary>
    static List<LevelTable.Floor> BuiltFloors() => Object.FindObjectsOfType<BaseFloor>().Where(f => f.FloorId >= 0 && !(f is Goal))
        .OrderBy(f => f.TotalFloorId).Select(f => f.MyFloorInfo).ToList();

    static int StageLength()
    {
        Stage.UpdateCurrentProgress(0);
        return Mathf.RoundToInt(1f / Stage.ProgressRate);
    }

    /// <summary>Level 0 is the tutorial (-2); levels with an entry of that id in stage table A use it; above 142 the entries
    /// after the first are cycled; other levels are built at random (-1).</summary>
    [Theory]
    [InlineData(0, -2), InlineData(3, 3), InlineData(5, 5), InlineData(6, -1), InlineData(142, -1), InlineData(143, 4), InlineData(145, 1)]
    public void ALevelGetsTheTutorialTheTableOfItsIdTheCycleAbove142OrARandomStage(int level, int entry)
    {
        StartAt(level);
        var built = BuiltFloors();
        Assert.Equal(10, built.Count);
        if (entry != -1)
        {
            var table = entry == -2 ? Resources.Load<LevelTable>("Tables/Tutorial")
                : Resources.Load<StageTable>("Tables/StageTableA").levelList[entry].levelTable;
            Assert.Equal(table.floorList.Take(10), built);
        }
        else Assert.All(built, f => Assert.Contains(f.lineType, new[] { LineType.Building, LineType.Signal, LineType.Train, LineType.Road }));
    }

    /// <summary>Random stages are 30 floors long up to level 60, 20 up to 80 and 25 above; their floors are Building,
    /// Signal, Train and Road by the band's weights.</summary>
    [Theory]
    [InlineData(10, 30, 13, 10, 7, 20), InlineData(60, 30, 13, 10, 7, 20), InlineData(61, 20, 10, 10, 5, 10), InlineData(80, 20, 10, 10, 5, 10),
        InlineData(81, 25, 16, 10, 7, 15)]
    public void RandomStagesHaveTheLengthAndFloorWeightsOfTheirLevelBand(int level, int length, int building, int signal, int train, int road)
    {
        StartAt(level);
        Assert.Equal(length, StageLength());
        Random.InitState(level);
        for (int i = 0; i < 200; i++) Stage.CreateStage();
        var counts = BuiltFloors().GroupBy(f => f.lineType).ToDictionary(g => g.Key, g => g.Count());
        float total = counts.Values.Sum(), weights = building + signal + train + road;
        var expected = new Dictionary<LineType, int> { [LineType.Building] = building, [LineType.Signal] = signal, [LineType.Train] = train, [LineType.Road] = road };
        Assert.Equal(expected.Keys.OrderBy(k => k), counts.Keys.OrderBy(k => k));
        Assert.All(expected, e => Assert.InRange(counts[e.Key] / total, e.Value / weights - 0.04f, e.Value / weights + 0.04f));
    }

    /// <summary>Every two whole units driven add the shown level, capped at 999.</summary>
    [Theory]
    [InlineData(1, 2), InlineData(998, 999), InlineData(2003, 999)]
    public void DrivingScoresTheShownLevelPerTwoUnits(int level, int perStep)
    {
        StartAt(level);
        Tap("StartArea");
        Hold(0.8f);
        Engine.Seconds(0.5f);
        Assert.InRange(Player.MyWorldPos.z, 4f, 9f);
        Assert.Equal(perStep * ((int)Player.MyWorldPos.z / 2), ScoreManager.Instance.CurrentScore);
    }

    [Fact]
    public void TheContinueCountdownRunsTenSecondsAndOffersTheTitleAfterTheFirst()
    {
        StartAt(1);
        Tap("StartArea");
        for (int i = 0; i < 900 && !Shown(PanelType.Continue); i++) Engine.Frames(1);
        var panel = PanelSwitcher.Instance.GetPanel(PanelType.Continue);
        var gauge = panel.GetComponentInChildren<ReviveGauge>(true);
        var title = panel.GetComponentInChildren<TitleTransfer>(true);
        Engine.Seconds(0.5f);
        Assert.InRange(gauge.FillAmount, 0.85f, 0.98f);
        Assert.False(title.IsActive);
        Engine.Seconds(1f);
        Assert.True(title.IsActive);
        Engine.Seconds(4f);
        Assert.InRange(gauge.FillAmount, 0.35f, 0.5f);
        Assert.True(gauge.IsActive);
        Engine.Seconds(5f);
        Assert.False(gauge.IsActive);
        Assert.True(Shown(PanelType.Continue));
    }

    /// <summary>A roundabout and its side taken from the pool again for a later stage turn their traffic roads to that
    /// floor's angles (level 4: the roundabout 60 and 300, the through and high roundabouts 90 and 270).</summary>
    [Fact]
    public void APooledRoundaboutTurnsItsTrafficRoadsToTheNewFloorsAngles()
    {
        StartAt(4);
        // The floors left behind go back to the pool, as StageCreater removes them behind the car.
        foreach (var floor in Object.FindObjectsOfType<BaseFloor>()) floor.Deactivate();
        Stage.CreateStage();
        var round = Object.FindObjectOfType<Roundabout>().transform;
        Assert.Equal(60f, round.Find("StartObstacleRoad").localEulerAngles.y, 1);
        Assert.Equal(300f, round.Find("EndObstacleRoad").localEulerAngles.y, 1);
        Assert.Equal(2, Object.FindObjectsOfType<SideRoundabout>().Length);
        Assert.All(Object.FindObjectsOfType<SideRoundabout>(), side =>
        {
            Assert.Equal(90f, side.transform.Find("StartObstacle").localEulerAngles.y, 1);
            Assert.Equal(270f, side.transform.Find("EndObstacle").localEulerAngles.y, 1);
        });
    }

    /// <summary>A car led along waypoints (a roundabout's path) runs straight from one point to the next.</summary>
    [Fact]
    public void AWaypointPathRunsStraightFromPointToPoint()
    {
        var mover = new WayPointMover();
        mover.Init(new[] { new Vector3(10f, 0f, 0f), new Vector3(0f, 0f, 20f) });
        var halfway = mover.GetNextPoint(0.5f * new Vector3(-10f, 0f, 20f).magnitude / Time.deltaTime);
        Assert.True((halfway - new Vector3(5f, 0f, 10f)).magnitude < 0.01f, halfway.ToString());
    }

    /// <summary>A dash board's boost holds for a second while the touch is held, then the speed eases back to the top
    /// speed along the push curve.</summary>
    [Fact]
    public void ADashBoardBoostEasesBackToTheTopSpeed()
    {
        var field = typeof(PlayerMover).GetField("currentSpeed", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        float Speed() => (float)field.GetValue(Player.GetComponent<PlayerMover>());
        for (int seed = 1; seed <= 10 && Speed() < 20f; seed++)
        {
            Random.InitState(seed);
            StartAt(2);
            Tap("StartArea");
            Input.TouchDown();
            for (int i = 0; i < 1200 && Speed() < 20f && !Shown(PanelType.Continue); i++) Engine.Frames(1);
            if (Speed() < 20f) Input.TouchUp();
        }
        Engine.Seconds(1.1f);
        Input.TouchUp();
        Assert.InRange(Speed(), 20f, 27f);
    }
}
