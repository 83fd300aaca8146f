/*
 * Shows level progress as a bar between two level labels. On activation it writes the current and
 * next level numbers, empties the bar by setting its x scale to 0, and recolors the three blocks
 * from the current environment. After that, UpdateProgressBar animates the bar's x scale toward a
 * clamped rate.
 */
using HyperCasual.Analytics;
using UnityEngine;

namespace Dralavel
{

    public class LevelGauge : ImageParts
    {
        [SerializeField] GaugeBlock gaugeBlock;
        [SerializeField] GaugeBlock currentLevelBlock;
        [SerializeField] GaugeBlock nextLevelBlock;

        Coroutine cor;

        protected override void OnActivate()
        {
            base.OnActivate();

            Init();
        }

        void Init()
        {
            // Level indices are shown one-based: a CurrentLevel of 0 is displayed as "1".
            var currentLevel = SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel + 1;
            var nextLevel = SingletonMonoBehaviour<LevelManager>.Instance.NextLevel + 1;

            currentLevelBlock.UpdateText(currentLevel.ToString());
            nextLevelBlock.UpdateText(nextLevel.ToString());
            gaugeBlock.ChangeScale(new Vector3(0, 1, 1));

            UpdateColor();
        }

        void UpdateColor()
        {
            var color = SingletonMonoBehaviour<EnvironmentManager>.Instance.myEnvironment.LevelGaugeColor;

            ChangeGaugeColor(color);
            // The shadow is the gauge color darkened by 0.3 on each RGB channel with alpha kept,
            // e.g. (0.8, 0.6, 0.4, 1) becomes (0.5, 0.3, 0.1, 1).
            ChangeShadowColor(color - new Color(0.3f, 0.3f, 0.3f, 0));

            color = SingletonMonoBehaviour<EnvironmentManager>.Instance.myEnvironment.LevelGaugeTextColor;

            currentLevelBlock.ChangeTextColor(color);
            nextLevelBlock.ChangeTextColor(color);
        }

        public void UpdateProgressBar(float idealRate, float duration = 0.25f)
        {
            idealRate = Mathf.Clamp01(idealRate);

            // After clamping, a rate of 1.4 becomes 1, and the call is skipped when the bar
            // already has that x scale.
            if (gaugeBlock.LocalScale.x == idealRate)
            {
                return;
            }
            gaugeBlock.ChangeScale(new Vector3(idealRate, 1, 1), duration);
        }

        /// <summary>
        /// Only the bar block changes here; the level label blocks keep their environment color.
        /// </summary>
        public void UpdateGaugeColor(Color idealColor)
        {
            gaugeBlock.ChangeColor(idealColor);
        }

        private void ChangeGaugeColor(Color newColor)
        {
            currentLevelBlock.ChangeColor(newColor);
            nextLevelBlock.ChangeColor(newColor);
            gaugeBlock.ChangeColor(newColor);
        }

        private void ChangeShadowColor(Color newColor)
        {
            currentLevelBlock.ChangeShadowColor(newColor);
            nextLevelBlock.ChangeShadowColor(newColor);
            gaugeBlock.ChangeShadowColor(newColor);
        }
    }
}
