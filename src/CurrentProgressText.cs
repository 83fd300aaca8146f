using UnityEngine;
using Dralavel;

public class CurrentProgressText : TextParts
{
    protected override void OnActivate()
    {
        base.OnActivate();

        // A ProgressRate of 0.437 becomes 43.7, is floored to 43, and is shown as 43 followed by
        // the localized suffix.
        float rate = (SingletonMonoBehaviour<StageManager>.Instance as ThisStageManager).ProgressRate * 100f;
        int completed = Mathf.FloorToInt(rate);

        UpdateText(completed + LanguageTranslater.Loc("continue.completed"));
    }
}
