/*
 * Shows the best score on a title-screen label and rewrites it when the language changes; if no
 * label was assigned, it creates one from a Resources prefab.
 */
using UnityEngine;

namespace Dralavel
{
    public class BestScoreObserver : Observer
    {
        [SerializeField] BaseTextParts scoreText;

        void Awake()
        {
            if (scoreText == null)
            {
                Preapre();
            }
            // After the label's own listener, so the score is added back to the new language's label.
            LanguageTranslater.AddActiveChangeListener(Notify);
        }

        void OnDestroy()
        {
            LanguageTranslater.RemoveActiveChangeListener(Notify);
        }

        void Preapre()
        {
            // The loaded copy is registered with PanelSwitcher under the Title panel, then reset
            // to unit scale and moved 400 units down from its anchor.
            var src = Resources.Load("DralavelPrefabs/uGUI/BestScore");
            var obj = (GameObject) Instantiate(src);
            scoreText = obj.GetComponent<BaseTextParts>();
            SingletonMonoBehaviour<PanelSwitcher>.Instance.AddParts(PanelType.Title, scoreText);
            
            scoreText.ChangeScale(Vector3.one);
            scoreText.MovePositionOnAnchor(Vector3.down * 400);
        }

        public override void Notify()
        {
            var score = SingletonMonoBehaviour<ScoreManager>.Instance.CurrentBestScore;
            // The text is the localized string for the label's key followed directly by the score,
            // with no separator.
            scoreText.UpdateText(LanguageTranslater.Loc(scoreText.LanguageKey) + score);
        }
    }
}
