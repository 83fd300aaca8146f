/*
 * Renders the score. On Awake it builds any missing UI from Resources prefabs: the score text on
 * the game panel, moved down 275, and a spawner for AddScoreText popups. Every Notify redraws the
 * score text from ScoreManager.CurrentScore. The position-carrying overloads also spawn a popup at
 * the screen point of the given world position, but only when AdditionalScore is nonzero. Plain
 * increments show "+N" at full scale with 0.75/0.2 timings. Messaged ones show the message over
 * "+N" at 0.7 scale, tilted randomly between -10 and 10 degrees, with 1/0.1 timings.
 */
using UnityEngine;

namespace Dralavel
{
    public class ScoreObserver : Observer
    {
        [SerializeField]
        BaseTextParts scoreText;
        [SerializeField]
        Spawner addScoreTextSpawner;

        void Awake()
        {
            Preapre();
        }

        void Preapre()
        {
            if (scoreText == null)
            {
                scoreText = (Instantiate(Resources.Load("DralavelPrefabs/uGUI/CurrentScoreText")) as GameObject).GetComponent<BaseTextParts>();
                PanelSwitcher.Instance.AddParts(PanelType.Game, scoreText);
                scoreText.ChangeScale(Vector3.one);
                scoreText.MovePositionOnAnchor(Vector3.down * 275);
            }
            if (addScoreTextSpawner == null)
            {
                addScoreTextSpawner = (Instantiate(Resources.Load("DralavelPrefabs/uGUI/uGUISpawner")) as GameObject).GetComponent<Spawner>();
                addScoreTextSpawner.transform.SetParent(PanelSwitcher.Instance.GetPanel(PanelType.Game).transform);
                addScoreTextSpawner.transform.localScale = Vector3.one;
                addScoreTextSpawner.Init(SpawnerType.Null, Resources.Load("DralavelPrefabs/uGUI/AddScoreText") as GameObject);
            }
        }

        public override void Notify()
        {
            UpdateCurrentScore();
        }

        void UpdateCurrentScore()
        {
            var curScore = ScoreManager.Instance.CurrentScore.ToString();
            scoreText.UpdateText(curScore);
        }

        void ShowAddValue(int value, Vector3 worldPos)
        {
            var screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPos);
            BaseTextParts newAddScoreText = addScoreTextSpawner.Spawn().GetComponent<BaseTextParts>();
            newAddScoreText.MovePosition(screenPos);
            newAddScoreText.ChangeScale(Vector3.one);
            ShowAddValue(newAddScoreText, "+" + value, 0.75f, 0.2f);
        }

        void ShowAddValue(string message, Vector3 worldPos)
        {
            var screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPos);
            BaseTextParts newAddScoreText = addScoreTextSpawner.Spawn().GetComponent<BaseTextParts>();
            newAddScoreText.MovePosition(screenPos);
            newAddScoreText.ChangeScale(Vector3.one * 0.7f);
            newAddScoreText.Rotate(Vector3.forward * Mathf.Lerp(-10f, 10f,Random.value));
            ShowAddValue(newAddScoreText, message, 1f, 0.1f);
        }

        /// <summary>
        /// Scaling from LocalScale to itself acts as a hold of length duration. The callback then
        /// scales toward Vector3.forward, zero on x and y, over fadeTime and deactivates the popup.
        /// </summary>
        void ShowAddValue(BaseTextParts text, string message, float duration, float fadeTime)
        {
            text.UpdateText(message);
            text.Activate();
            text.ChangeScale(text.LocalScale, text.LocalScale, duration, () =>
            {
                text.ChangeScale(Vector3.forward, fadeTime, text.Deactivate);
            });
        }

        public override void Notify<T>(T param)
        {
            // The generic argument is unboxed to Vector3, so callers must pass a Vector3; any
            // other type throws InvalidCastException.
            var pos = (Vector3)(object)param;
            UpdateCurrentScore();
            var additionalScore = ScoreManager.Instance.AdditionalScore;
            // The score text has already been refreshed, so a zero increment updates the number
            // but spawns no popup.
            if (additionalScore == 0) return;
            ShowAddValue(additionalScore, pos);
        }

        public override void Notify<T1, T2>(T1 worldPos, T2 message)
        {
            var pos = (Vector3)(object)worldPos;
            UpdateCurrentScore();
            var additionalScore = ScoreManager.Instance.AdditionalScore;
            if (additionalScore == 0) return;
            // The second argument must be a string for this cast to succeed.
            var parameter = (string)(object)message; 
            ShowAddValue(parameter + "\n+" + additionalScore, pos);
        }
    }
}
