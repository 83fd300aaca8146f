/*
 * One button in a language picker. Clicking it sets the user's language from its LangType and asks
 * its list to recolour every button. UpdateState tints the button and its shadow for the selected
 * or unselected state.
 */
using HyperCasual.Ads;
using HyperCasual.Store.Purchase;
using Dralavel;
using UnityEngine;

public class LanguageButton : ButtonParts
{
    public enum LangType
    {
        English,
        Japanese,
        ChineseSimplified,
    }

    [SerializeField]
    public LangType langType;

    [SerializeField]
    private Color activeColor;

    [SerializeField]
    private Color deactiveColor;

    [SerializeField]
    private LanguageButtonList myList;

    [SerializeField]
    private ImageParts shadowImage;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnActivate()
    {
        base.OnActivate();
    }

    protected override void OnClick()
    {
        ChangeMode();
    }

    private void ChangeMode()
    {
        // LangType is converted because the translator takes the engine's SystemLanguage.
        LanguageTranslater.SetLangByUser(LangType2SystemLanguage(langType));

        //色決め
        myList.OnChange(langType);
    }

    public void UpdateState(bool isActive)
    {
        if (isActive)
        {
            ChangeColor(activeColor);
            // The shadow is the same colour darkened by 0.2 on each RGB channel with alpha kept,
            // so white (1,1,1,1) gives (0.8,0.8,0.8,1).
            shadowImage.ChangeColor(activeColor - new Color(0.2f, 0.2f, 0.2f, 0));
        }
        else
        {
            ChangeColor(deactiveColor);
            shadowImage.ChangeColor(deactiveColor - new Color(0.2f, 0.2f, 0.2f, 0));
        }
    }

    private SystemLanguage LangType2SystemLanguage(LangType type)
    {
        switch (type)
        {
            case LangType.Japanese:
                return SystemLanguage.Japanese;
            case LangType.ChineseSimplified:
                //中国語
                return SystemLanguage.ChineseSimplified;
            // English and any value not listed map to English.
            default:
                return SystemLanguage.English;
        }
    }
}
