using System.Collections.Generic;
using Dralavel;
using UnityEngine;

/// <summary>
/// Keeps a set of language buttons in step with the current language. On activation it maps the
/// translator's language to a button type and marks the buttons of that type as selected.
/// </summary>
public class LanguageButtonList : uGUIParts
{
    [SerializeField]
    private List<LanguageButton> buttonList;

    protected override void OnActivate()
    {
        base.OnActivate();

        SystemLanguage current = LanguageTranslater.CurrentLanguage;
        LanguageButton.LangType langType = SystemLanguage2LangType(current);
        OnChange(langType);
    }

    public void OnChange(LanguageButton.LangType type)
    {
        // Every button is updated in one pass, which also clears the previous selection. If no
        // button matches, all show as unselected.
        for (int i = 0; i < buttonList.Count; i++)
            buttonList[i].UpdateState(buttonList[i].langType == type);
    }

    private LanguageButton.LangType SystemLanguage2LangType(SystemLanguage lang)
    {
        switch (lang)
        {
            case SystemLanguage.ChineseSimplified:
                return LanguageButton.LangType.ChineseSimplified;
            case SystemLanguage.Japanese:
                return LanguageButton.LangType.Japanese;
            // Languages other than Japanese and Simplified Chinese fall back to English, mirroring
            // LanguageButton's mapping.
            default:
                return LanguageButton.LangType.English;
        }
    }
}
