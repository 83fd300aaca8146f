using System;
using System.IO;
using Dralavel;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[CollectionDefinition("Game", DisableParallelization = true)]
public class GameCollection { }

/// <summary>Each test launches the game on the Main scene with no saved data, the way the host does,
/// and drives it through the engine's frames, the finger and taps on UI objects by name.</summary>
[Collection("Game")]
public abstract class GameTest
{
    static GameTest()
    {
        if (string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")))
            System.Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "cargame-tests-" + Guid.NewGuid()));
        // The stage records an earlier run left in the same folder are not this run's.
        var records = Path.Combine(System.Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH"), "ObjectStorage");
        if (Directory.Exists(records)) Directory.Delete(records, true);
    }

    protected GameTest() : this(0) { }

    /// <summary>Starts with the saved level set, as a player who has cleared that many levels.</summary>
    protected GameTest(int savedLevel)
    {
        PlayerPrefs.DeleteAll();
        if (savedLevel > 0) StartAt(savedLevel); else Launch();
    }

    /// <summary>The app starts again on what is saved now.</summary>
    protected static void Launch()
    {
        Engine.Start(typeof(ThisGameManager).Assembly);
        Engine.Seconds(1f);
    }

    /// <summary>The app starts again at the saved level.</summary>
    protected static void StartAt(int level)
    {
        HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt("CurrentLevel", level);
        Launch();
    }

    protected static void Tap(string name)
    {
        Assert.True(EventSystem.Tap(name), "no active object to tap named " + name);
        Engine.Seconds(0.5f);
    }

    protected static void Hold(float seconds)
    {
        Input.TouchDown();
        Engine.Seconds(seconds);
        Input.TouchUp();
        Engine.Frames(1);
    }

    protected static bool Shown(PanelType type) => PanelSwitcher.Instance.GetPanel(type).IsActive;
    protected static ThisGameManager Game => (ThisGameManager)GameManager.Instance;
    protected static PlayerProvider Player => Game.Player;
}
