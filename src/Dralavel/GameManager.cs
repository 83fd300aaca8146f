/*
 * Base singleton for the game flow. Its virtual phase methods (prepare, start, clear, game over,
 * retry, continue, level clear) only log an error unless a subclass overrides them. It also holds
 * the OnGoal callback, a continue counter, and a scene reload behind a fade.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Dralavel
{
    public class GameManager : SingletonMonoBehaviour<GameManager>
    {
        /// <summary>
        /// ペナルティ、クリアで呼ばれることを期待(判定は外部から呼ぶ)
        /// </summary>
        public Action OnGoal;

        protected PanelSwitcher panelSwitcher;
        /// <summary>
        /// IsContinued becomes true once this is above zero; Awake sets it to 0, and only
        /// subclasses can change it.
        /// </summary>
        protected int continuedCount;

        public bool IsContinued
        {
            get
            {
                return 0 < continuedCount;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            Application.targetFrameRate = 60;
            panelSwitcher = PanelSwitcher.Instance;
            continuedCount = 0;
            SetParent(GameStructure.Type.Manager);
        }

        public virtual void PrepareGame()
        {
            Debug.LogError("don't override PrepareGame() in " + name);
        }

        public virtual void StartGame()
        {
            Debug.LogError("don't override StageGame() in " + name);
        }

        public virtual void ClearGame()
        {
            Debug.LogError("don't override ClearGame() in " + name);
        }

        public virtual void GameOver()
        {
            Debug.LogError("don't override GameOver() in " + name);
        }

        public virtual void Retry()
        {
            Debug.LogError("don't override Retry() in " + name);
            // The base Retry still reloads after logging, so a subclass that calls base.Retry gets
            // the reload.
            LoadScene();
        }

        public virtual void Continue()
        {
            Debug.LogError("don't override Continue() in " + name);
        }

        public virtual void LevelClear()
        {
            Debug.LogError("don't override LevelClear() in " + name);
        }

        public void LoadScene()
        {
            // Fades to black over 0.2 seconds, and only when the fade completes reloads the active
            // scene by name.
            FadeManager.Instance.FadeOut(Color.black, 0.2f, () =>
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            });
        }
    }
}
