/*
 * Keeps the zero-based current level in encrypted PlayerPrefs: it loads the value in Awake, and
 * Increase raises it up to a cap. It derives one-based display and score values, and forwards
 * progress rates to a LevelGauge.
 */
using UnityEngine;
using Dralavel;
using HyperCasual.IOUtility;

public class LevelManager : SingletonMonoBehaviour<LevelManager>
{
    const string Key = "CurrentLevel";
    /// <summary>
    /// Increase stops at 99998, so ShownCurrentLevel tops out at 99999. CurrentAddScore caps the
    /// shown level at 999, so a level of 1500 gives 999.
    /// </summary>
    const int maxLevel = 99998;

    /// <summary>
    /// currentLevel amount
    /// </summary>
    public int CurrentLevel { get; private set; }

    /// <summary>
    /// nextLevel amount
    /// </summary>
    public int NextLevel { get { return CurrentLevel + 1; } }

    /// <summary>
    /// showLevelの数値
    /// </summary>
    public int ShownCurrentLevel { get { return CurrentLevel + 1;  } }

    /// <summary>
    /// currentLevelで加算されるスコア(上限999)
    /// </summary>
    public int CurrentAddScore { get { return Mathf.Min(ShownCurrentLevel, 999); } }

    [SerializeField]
    LevelGauge levelGauge;

    protected override void Awake()
    {
        base.Awake();
        SetParent(GameStructure.Type.Manager);

        if(levelGauge == null)
        {
            // When no gauge is assigned, an object named MainCanvas with a LevelGauge child must
            // exist.
            levelGauge = GameObject.Find("MainCanvas").GetComponentInChildren<LevelGauge>();
        }

        Init();
    }

    public void UpdateProgress(float progressRate)
    {
        levelGauge.UpdateProgressBar(progressRate, 0.25f);
    }

    private void Init()
    {
        // Falls back to 0 when no value has been saved.
        CurrentLevel = HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedInt(Key, 0);
    }

    public void Increase()
    {
        if (maxLevel <= CurrentLevel) { return; }
        CurrentLevel += 1;
        ResistLevel();
    }

    private void ResistLevel()
    {
        HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt(Key, CurrentLevel);
    }

    public void ChangeLevel(int level)
    {
        // Writes the level without the cap check and leaves CurrentLevel unchanged, then calls
        // GameManager.Retry, whose base version reloads the scene.
        HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt(Key, level);
        SingletonMonoBehaviour<GameManager>.Instance.Retry();
    }
}
