/*
 * Looks up UI strings by id for English, Japanese or Simplified Chinese, using a table built once
 * in the static constructor. The active language comes from a value the player saved in
 * PlayerPrefs, or otherwise from the device language. Listeners registered through
 * AddActiveChangeListener run immediately and again whenever SetLangByUser changes the language,
 * so UI text can refresh itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class LanguageTranslater {

    /// <summary>
    /// Set once at type initialisation and afterwards only by SetLangByUser. Loc reads it on every
    /// call.
    /// </summary>
    public static SystemLanguage CurrentLanguage;

    private static event Action OnChangedLang;
    
    /// <summary>
    /// Key is the string id. Values hold all three translations.
    /// </summary>
    private static readonly Dictionary<string, LangSet> langMap;
    
    private const string LangSettingByUserKey = "LangSettingByUser";
    
    /// <summary>
    /// Runs before the first use of any static member. Dictionary.Add throws on a repeated key, so
    /// every id added here must be unique.
    /// </summary>
    static LanguageTranslater()
    {
        langMap = new Dictionary<string, LangSet>();
        CurrentLanguage = GetLang();

        var map = langMap;
       
        map.Add("common.operation", new LangSet(
            english: "1. Tap & Hold",
            japanese: "1. ホールドで進む",
            chinese: "1. 轻按前进"
        ));
        
        map.Add("common.operation2", new LangSet(
            english: "2. Release",
            japanese: "2. 離して止まる",
            chinese: "2. 松开停车"
        ));

        map.Add("title.best", new LangSet(
            english: "Best : ",
            japanese: "Best : ",
            chinese: "最佳 : "
        ));
                
        map.Add("title.garage", new LangSet(
            english: "GARAGE",
            japanese: "ガレージ",
            chinese: "车库"
        ));

        map.Add("skin.get", new LangSet(
            english: "UNLOCK RANDOM",
            japanese: "ゲット!",
            chinese: "随机解锁一辆"
        ));

        map.Add("skin.newcolor", new LangSet(
            english: "New\nColor!",
            japanese: "New\nColor!",
            chinese: "新配色!"
        ));
        
        map.Add("play.nearmiss", new LangSet(
            english: "near miss",
            japanese: "おっと",
            chinese: "擦肩而过"
        ));

        map.Add("continue.completed", new LangSet(
            english: "% Completed",
            japanese: "% 達成!",
            chinese: "% 完成"
        ));

		map.Add("continue.revive", new LangSet(
            english: "Revive",
            japanese: "ふっかつ",
            chinese: "复活继续"
        ));

        map.Add("continue.continue", new LangSet(
            english: "Tap to continue",
            japanese: "結構です",
            chinese: "从头开始"
        ));

        map.Add("clear.pass", new LangSet(
            english: "Level {0}\nPassed!",
            japanese: "レベル {0}\nクリアー!",
            chinese: "Level {0}\n通关！"
        ));    

        map.Add("clear.newcar", new LangSet(
            english: "Unlock\nNew Car",
            japanese: "新しい車を\nゲット",
            chinese: "解锁新车辆"
        ));   

        map.Add("play.nextlevel", new LangSet(
            english: "Next Level",
            japanese: "続ける",
            chinese: "再来一局"
        )); 

        map.Add("rate.question", new LangSet(
            english: "Like our game?",
            japanese: "気に入りましたか？",
            chinese: "是否喜欢我们的游戏"
        ));    

        map.Add("rate.pleaserate", new LangSet(
            english: "Please rate us.",
            japanese: "よろしければ評価をお願いします！",
            chinese: "请给我们评价"
        ));    

        map.Add("rate.pleasetellus", new LangSet(
            english: "Please tell us what you didn't like:",
            japanese: "気に入らなかった点を教えてください：",
            chinese: "请告诉我们不足之处"
        ));    
    }


    public static void AddActiveChangeListener (Action action)
    {
        OnChangedLang += action;
        // Called at once so a new listener applies the current language without waiting for a
        // change.
        action();
    }

    public static void RemoveActiveChangeListener (Action action)
    {
        // Listeners on a static event stay referenced until removed, so objects that register
        // should remove themselves when destroyed.
        OnChangedLang -= action;
    }
    
    public static SystemLanguage GetLang ()
    {
        // A stored user choice wins and is cast back from its int form. It may be any
        // SystemLanguage, not only the three the table holds.
        if (PlayerPrefs.HasKey(LangSettingByUserKey)) {
            return (SystemLanguage)PlayerPrefs.GetInt (LangSettingByUserKey);
        }
        
        var systemLang = Application.systemLanguage;
        // Only these two device languages are kept. For example, ChineseTraditional or French
        // falls back to English.
        if (systemLang == SystemLanguage.ChineseSimplified || systemLang == SystemLanguage.Japanese) {
            return systemLang;
        }
        
        return SystemLanguage.English;
    }

    public static void SetLangByUser (SystemLanguage langSetting)
    {
        // Choosing the current language again neither writes PlayerPrefs nor notifies listeners.
        if (CurrentLanguage == langSetting) {
            return;
        }
        PlayerPrefs.SetInt (LangSettingByUserKey, (int)langSetting);
        // Re-read through GetLang, so CurrentLanguage becomes the saved value. Listeners run after
        // this assignment and see the new language.
        CurrentLanguage = GetLang ();
        if (!OnChangedLang.IsNullOrEmpty ()) {
            OnChangedLang ();
        }
    }

    public static bool HasUserSetting ()
    {
        return PlayerPrefs.HasKey(LangSettingByUserKey);
    }

    /// <summary>
    /// Unknown ids return the id itself. With arguments, the text is passed through string.Format:
    /// Loc("clear.pass", "3") in English gives "Level 3\nPassed!". Without arguments the raw text
    /// comes back, with any {0} left in place.
    /// </summary>
    public static string Loc(string id, params string[] param)
    {
        if (0 < param.Length) {
            
            if (!langMap.ContainsKey(id)) {
                return id;
            }

            switch(CurrentLanguage) {
                case SystemLanguage.ChineseSimplified:
                    return string.Format(langMap [id].Chinese, param);
                
                case SystemLanguage.Japanese:
                    return string.Format(langMap [id].Japanese, param);
                
                // Every language other than Simplified Chinese and Japanese, including a saved
                // choice such as French, reads the English text.
                default: 
                    return string.Format(langMap[id].English, param);
            }
            
        } else {
            
            if (!langMap.ContainsKey(id)) {
                return id;
            }

            switch(CurrentLanguage) {
                case SystemLanguage.ChineseSimplified:
                    return langMap [id].Chinese;
                case SystemLanguage.Japanese:
                    return langMap [id].Japanese;
                default:
                    return langMap[id].English;
                
            }
        }
    }
    
    /// <summary>
    /// Holds the three translations of one id. Loc picks one by CurrentLanguage.
    /// </summary>
    private struct LangSet
    {
        public string English;
        public string Japanese;
        public string Chinese;
    
        public LangSet(string english, string japanese, string chinese)
        {
            this.English = english;
            this.Japanese = japanese;
            this.Chinese = chinese;
        }
    }
}
