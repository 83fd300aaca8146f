// The uGUI prefabs under Resources/DralavelPrefabs/uGUI: inactive templates that the score
// observers, the fade and the level-clear coin effect instantiate.
using System;
using Dralavel;
using UnityEngine;

static class UIPrefabs
{
    [Asset("DralavelPrefabs/uGUI/BestScore")]
    static GameObject BestScore() => Prefab("BestScore", typeof(TextParts)).Set("languageKey", "title.best").gameObject;

    [Asset("DralavelPrefabs/uGUI/CurrentScoreText")]
    static GameObject CurrentScoreText() => Prefab("CurrentScoreText", typeof(TextParts)).gameObject;

    [Asset("DralavelPrefabs/uGUI/AddScoreText")]
    static GameObject AddScoreText() => Prefab("AddScoreText", typeof(TextParts)).gameObject;

    [Asset("DralavelPrefabs/uGUI/uGUISpawner")]
    static GameObject UGUISpawner() => Prefab("uGUISpawner", typeof(RectTransform), typeof(Spawner)).gameObject;

    /// <summary>Stretched over the canvas that FadeManager puts it in.</summary>
    [Asset("DralavelPrefabs/uGUI/FadeBackground")]
    static GameObject FadeBackground()
    {
        var rect = (RectTransform)Prefab("FadeBackground", typeof(ImageParts)).transform;
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        return rect.gameObject;
    }

    /// <summary>One coin of the level-clear coin effect (the scene's GetCoinEffect spawns it).</summary>
    [Asset("DralavelPrefabs/uGUI/GetCoin")]
    static GameObject GetCoin() => Prefab("GetCoin", typeof(ImageParts)).gameObject;

    static Component Prefab(string name, params Type[] types)
    {
        var go = MainScene.Obj(name, null, types);
        MainScene.Serialize(go);
        return go.GetComponent(types[types.Length - 1]);
    }
}
