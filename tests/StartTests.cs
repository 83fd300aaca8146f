/*
 * Checks the first screen after startup: title and game panels shown, a stage of more than six
 * floors including an AirSpace, the player in the Ignore state, and a Best score text.
 */
using System.Linq;
using Dralavel;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    public StartTests() : base(1) { }

    [Fact]
    public void J1_StartShowsTitleWithStageCarAndBestScore()
    {
        Assert.True(Shown(PanelType.Title));
        Assert.True(Shown(PanelType.Game));
        var floors = Object.FindObjectsOfType<BaseFloor>();
        Assert.Contains(floors, f => f is AirSpace);
        Assert.True(floors.Length > 6);
        Assert.Equal(ActorState.State.Ignore, Player.MyState);
        Assert.Equal(2, LevelManager.Instance.ShownCurrentLevel);
        Assert.Contains(Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text.StartsWith("Best"));
    }
}
