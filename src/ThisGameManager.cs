/*
 * Runs this game's flow on top of the shared GameManager. Start shows a loading window, sets up
 * ads and the stage manager, prepares the player and the stage, and then starts a remote-config
 * fetch. Level end, retry and the jump to the garage all reload the scene unless seamless mode is
 * on. The garage jump leaves encrypted flags behind, and the next load reads them. continuedCount
 * grows with each continue, is reported on level clear, and is reset by the seamless transition.
 */
using UnityEngine;
using System.Collections;
using Dralavel;
using HyperCasual;
using HyperCasual.StageSystem;
using HyperCasual.IOUtility;
using IOUtility = HyperCasual.IOUtility;
using HyperCasual.RemoteConfig;

public class ThisGameManager : GameManager {

	const string showGarageKey = "IsShowGarage";
	
	[SerializeField]
	private PlayerProvider playerProvider;
	public PlayerProvider Player{ get { return playerProvider; }}

	[SerializeField]
	private Terrain terrain;

	[SerializeField]
	private bool isSeamless;

	[SerializeField]
	private GameObject loadingWindow;

	[SerializeField]
	private SkinList skinList;

	protected override void Awake ()
	{
		base.Awake ();
		Init ();
	}

	private void Init ()
	{
		SingletonMonoBehaviour<ScoreManager>.Instance.Init ();     
	}

	private void Start()
    {
		Fetch();
	}
	
	private void Fetch ()
	{
		loadingWindow.SetActive (true);
		// Clears isSeamless at Start, overriding the Inspector value, so TransNextLevel reloads
		// the scene whenever it is still false.
		isSeamless = false;
		SingletonMonoBehaviour<DralavelAdManager>.Instance.Init(1);
		((ThisStageManager)SingletonMonoBehaviour<StageManager>.Instance).UpdateUseTutorial(true);
		((ThisStageManager)SingletonMonoBehaviour<StageManager>.Instance).UpdateUseStageTable(0);
		// Runs before the remote-config fetch is started, so the first stage is built without
		// waiting for it.
		EnableToStartGame ();	

		SettingsObject<RemoteConfigManager>.Instance.FetchAsyncAndActivateForABTest(); 
	}
	
	private void EnableToStartGame ()
	{
		loadingWindow.SetActive (false);
		
		// Prepare runs before Init. PrepareGame follows, so the stage is created after the player
		// is set up.
		playerProvider.Prepare ();
		playerProvider.Init ();

		PrepareGame();

		// Set by TransGarageNow before a reload. The flag is cleared once read, so the shop opens
		// only on the first load after the request. The colour flag is checked only inside this
		// branch.
		if (IOUtility.PlayerPrefs.LoadEncryptedBool (showGarageKey, false)) {
			SingletonMonoBehaviour<PanelSwitcher>.Instance.SwitchEvent (PanelType.Shop);
			IOUtility.PlayerPrefs.SaveEncryptedBool (showGarageKey, false);

			if (IOUtility.PlayerPrefs.LoadEncryptedBool ("IsShowGarage_color", false)) {
				skinList.UnlockNewColorByAds ();
				IOUtility.PlayerPrefs.SaveEncryptedBool ("IsShowGarage_color", false);
			}
		}
	}

	public override void PrepareGame()
    {
		SingletonMonoBehaviour<MoneyManager>.Instance.ResetEarnMoney();
		panelSwitcher.SwitchEvent (PanelType.Title);
		panelSwitcher.ShowEvent (PanelType.Game);
		SingletonMonoBehaviour<StageManager>.Instance.CreateStage();
		SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(Color.black, 0.2f, null);
	}

    public override void StartGame()
    {
		panelSwitcher.HideEvent (PanelType.Title);
		playerProvider.Activate ();  

		int currentLevel = SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel;
		StageScoreManager.Default.StartStage(currentLevel);
    }

	public override void GameOver()
    {
		int currentLevel = SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel;
		// Reports the failure first. The continue panel appears half a second later through
		// PlayFinishing.
		StageScoreManager.Default.Fail(currentLevel);

		StartCoroutine (PlayFinishing());
	}

	public override void Continue ()
	{
		// Counts continues for the current level. The success report in LevelClear includes this
		// count.
		continuedCount++;
		panelSwitcher.HideEvent (PanelType.Continue);
		playerProvider.Reactivate ();
	}

	public override void LevelClear ()
    {
		OnGoal.Invoke ();

		StageScoreManager.Default.Success(SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel, SingletonMonoBehaviour<ScoreManager>.Instance.CurrentScore, continuedCount);

		SingletonMonoBehaviour<AnalysisDataManager>.Instance.SendEvent (true);
		panelSwitcher.ShowEvent (PanelType.LevelClear);
    }
    
    public override void Retry ()
    {
		SingletonMonoBehaviour<AnalysisDataManager>.Instance.SendEvent (false);
		SingletonMonoBehaviour<MoneyManager>.Instance.SaveEarnMoney ();
        SingletonMonoBehaviour<ScoreManager>.Instance.ResetCurrentScore ();
        // The money earned is saved and the score reset before the scene reloads.
        LoadScene ();
    }
    
    public void TransNextLevel ()
    {
        if (!isSeamless) {
            LoadScene ();
            return;
        }
        // The seamless path rebuilds terrain, environment and stage in place. It moves the player
        // to its current floor and resets the continue count without reloading.
        SingletonMonoBehaviour<CameraProvider>.Instance.UpdateIsTracking (true);
        terrain.Init ();
        SingletonMonoBehaviour<EnvironmentManager>.Instance.Refresh ();
        SingletonMonoBehaviour<StageManager>.Instance.CreateStage ();
        panelSwitcher.HideEvent (PanelType.LevelClear);
		panelSwitcher.HideEvent (PanelType.Game);
        StartCoroutine (WaitMakingNextLevel ());
		playerProvider.transform.position = playerProvider.CurrentFloor.MyWorldPos;
		continuedCount = 0;
    }
	
	public void TransGarageNow (bool isUnlockNewColor = false)
	{
		// Only sets flags and reloads. EnableToStartGame on the next load opens the shop and
		// unlocks the colour.
		IOUtility.PlayerPrefs.SaveEncryptedBool (showGarageKey, true);
		
		if (isUnlockNewColor) {
			IOUtility.PlayerPrefs.SaveEncryptedBool ("IsShowGarage_color", true);
		}

		LoadScene ();
	}
    
    private IEnumerator WaitMakingNextLevel () {
        yield return null;
        var tracker = SingletonMonoBehaviour<CameraProvider>.Instance.Tracker;
		tracker.UpdateSpeed (3);
        // The camera follows at speed 3 until it is within 25 units of its target. The title and
        // game panels then return, and after one more second the speed goes up to 8.
        while (25.0f < tracker.CurrentDistance ()) {
            yield return null;
        }
        panelSwitcher.SwitchEvent (PanelType.Title);
        panelSwitcher.ShowEvent (PanelType.Game);
        yield return new WaitForSeconds (1.0f);
		tracker.UpdateSpeed (8);
    }
    
    private IEnumerator PlayFinishing () {
        yield return new WaitForSeconds (0.5f);
		panelSwitcher.ShowEvent (PanelType.Continue);
        yield return null;
    }

    [ContextMenu ("DeletePlayerPrefsData")]
    public void DeletePlayerPrefsData () 
    {
        // Deletes every Unity PlayerPrefs key, including the saved language choice used by
        // LanguageTranslater.
        UnityEngine.PlayerPrefs.DeleteAll();
    }
}
