/*
 * Keeps the running score and best score, stored as encrypted ints under two PlayerPrefs keys, and
 * notifies a score observer after every change so the UI can redraw. Init must run first to load
 * the saved values. Increase caps the score at 999999999, and Decrease floors it at 0.
 * AdditionalScore keeps the last increment so the observer can read it during Notify.
 * ResetCurrentScore saves a beaten best score, then zeroes and saves the current score.
 */
using HyperCasual.IOUtility;
using HyperCasual.Analytics;
using UnityEngine;

namespace Dralavel
{
    public class ScoreManager : SingletonMonoBehaviour<ScoreManager>
    {
        public int CurrentScore { get; private set; }
        public int CurrentBestScore { get; private set; }
        public int AdditionalScore { get; private set; }
        public bool IsBestScore { get; private set; }

        [SerializeField]
        Observer scoreObserver;
        [SerializeField]
        Observer bestScoreObserver;
        const string Key = "CurrentScore";
        const string BestScoreKey = "BestScore";
        const int MaxScore = 999999999;

        protected override void Awake()
        {
            base.Awake();
            transform.SetParent(GameStructure.Instance.GetTrans(GameStructure.Type.Manager));
            InitObserver();
        }

        void InitObserver()
        {
            if (scoreObserver == null)
            {
                GameObject o = new GameObject("ScoreObserver");
                scoreObserver = o.AddComponent<ScoreObserver>();
                o.transform.SetParent(GameStructure.Instance.GetTrans(GameStructure.Type.Observer));
            }
            if (bestScoreObserver == null)
            {
                // Below level 1 the method returns before the best-score observer is created, so
                // bestScoreObserver stays null and Init skips its Notify.
                if (LevelManager.Instance.CurrentLevel < 1) return;
                GameObject o = new GameObject("BestScoreObserver");
                bestScoreObserver = o.AddComponent<BestScoreObserver>();
                o.transform.SetParent(GameStructure.Instance.GetTrans(GameStructure.Type.Observer));
            }
        }

        public void Init()
        {
            CurrentScore = HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedInt(Key, 0);
            CurrentBestScore = HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedInt(BestScoreKey, 0);
            AdditionalScore = 0;
            UpdateScore();

            if(bestScoreObserver != null) bestScoreObserver.Notify();
        }

        public void Increase(int value)
        {
            // AdditionalScore is set before the cap, so a capped increase still reports the full
            // increment: with 999999990 and value 20, CurrentScore becomes 999999999 while
            // AdditionalScore is 20.
            AdditionalScore = value;

            if (ScoreManager.MaxScore < (CurrentScore + value)) CurrentScore = ScoreManager.MaxScore;
            else CurrentScore += AdditionalScore;

            UpdateScore();
        }

        public void Increase(int value, Vector3 worldPos, string message = "")
        {
            AdditionalScore = value;

            if (ScoreManager.MaxScore < (CurrentScore + value)) CurrentScore = ScoreManager.MaxScore;
            else CurrentScore += AdditionalScore;

            UpdateScore(worldPos, message);
        }

        public void Decrease(int value)
        {
            CurrentScore -= value;

            if (CurrentScore < 0) CurrentScore = 0;

            UpdateScore();
        }

        public void ResetCurrentScore()
        {
            // Only the saved value is written here; CurrentBestScore in memory keeps its old value
            // until Init reloads it.
            if(CurrentBestScore < CurrentScore)
            {
                HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt(BestScoreKey, CurrentScore);
            }
            CurrentScore = 0;
            SaveCurrentScore();
        }

        public void SaveCurrentScore()
        {
            HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt(Key, CurrentScore);
        }

        void UpdateScore()
        {
            scoreObserver.Notify();
        }

        void UpdateScore(Vector3 pos, string message)
        {
            // An empty message picks the position-only Notify, which ScoreObserver shows as "+N";
            // any other message picks the two-argument overload, which puts the message above the
            // "+N".
            if(message == string.Empty) scoreObserver.Notify(pos);
            else scoreObserver.Notify(pos, message);
        }
    }
}
