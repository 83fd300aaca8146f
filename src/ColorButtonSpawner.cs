/*
 * Builds and updates the row of color buttons for the selected skin. Prepare stores the callback
 * that applies a color. OnSelect hides the old buttons and spawns one for each entry in the save
 * data's unlock list. A tapped usable button sends its color id through OnChangeColor to that
 * callback, which also records the id as CurrentColorId. OnUnlockNewColor brightens the single
 * button for a newly unlocked color.
 */
using System;
using System.Linq;
using UnityEngine;
using Dralavel;

public class ColorButtonSpawner : Spawner
{
    public int CurrentColorId
    {
        get;
        private set;
    }

    //外部で実行する処理
    private Action<int> onChangeColorAction;

    //色を変更する際に行う外部処理を準備
    public void Prepare(Action<int> changeColorAction)
    {
        //現在の色を初期色にリセット
        CurrentColorId = 0;

        this.onChangeColorAction = changeColorAction;
    }

    //ボタン出現
    public void OnSelect(SkinInfo info, SkinDataManager.SkinSaveData skinSaveData)
    {
        //ボタンを全て消しておく
        HideButtons();

        //色の変化アイディーはデフォルトに
        CurrentColorId = 0;

        //色の種類だけ試行する
        var unlockList = skinSaveData.unlockList;

        //解禁されている色がなければ、色変更ボタンはいらないので弾く
        if (unlockList.Count(n => (true == n)) < 1)
        {
            // With no unlocked color at all, no buttons are shown and the old ones stay hidden.
            return;
        }

        var skins = info.skins;

        // Button i takes skin i's color, so skins needs at least as many entries as unlockList.
        for (int i = 0; i < unlockList.Count; i++)
        {
            //スキンの色
            var myColor = Color.gray;

            //ロックの解除状態
            bool isUnlocked = unlockList[i];

            if(isUnlocked)
            {
                //スキンから色情報を取得する
                myColor = skins[i].GetComponent<CarSkin>()
                    .ThemaColor.colorKeys[0].color;
            }
            else
            {
                //スキンから色情報を取得する
                var newColor = skins[i].GetComponent<CarSkin>()
                    .ThemaColor.colorKeys[0].color;

                //暗く見せておく
                myColor = newColor * 0.3f;
                // Multiplying a Color scales alpha too, so alpha is set back to 1; for example
                // (0.8, 0.4, 0.2, 1) becomes (0.24, 0.12, 0.06, 1).
                myColor.a = 1.0f;
            }

            //生成物
            var newButton = Spawn().GetComponent<ColorChangeButton>();

            //ボタンの演出を初期化しておく
            newButton.Prepare(i, myColor, isUnlocked);

            //ボタンを有効化しておく
            newButton.Activate();

            //クリックイベントの登録
            if(newButton.onTapAction.IsNullOrEmpty())
            {
                // A button that already holds a tap handler gets no second one, so OnChangeColor
                // runs once per tap.
                newButton.onTapAction += OnChangeColor;
            }
        }
    }

    //ボタンを全部非表示にしておく
    private void HideButtons()
    {
        if(spawnList.Count <= 0)
        {
            return;
        }

        var buttons = GetCurrentActiveObjList()
            .Select(n => n.GetComponent<ColorChangeButton>())
            .ToList();

        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].Deactivate();
        }
    }

    //色の変更
    private void OnChangeColor(int colorId)
    {
        if(!onChangeColorAction.IsNullOrEmpty())
        {
            // CurrentColorId changes only when a callback is set, and only after the callback has
            // run.
            onChangeColorAction(colorId);

            //現在の色の変化示す鍵を保存しておく
            CurrentColorId = colorId;
        }
    }

    //色を解禁した時に1つだけ演出する
    public void OnUnlockNewColor(SkinInfo info, SkinDataManager.SkinSaveData skinSaveData, int colorId)
    {
        //ボタン取得
        if (spawnList.Count <= 0)
        {
            return;
        }

        var buttons = GetCurrentActiveObjList()
            .Select(n => n.GetComponent<ColorChangeButton>())
            .ToList();

        //スキンから色情報を取得する
        var skins = info.skins;

        //スキンから色情報を取得する
        var myColor = skins[colorId]
            .GetComponent<CarSkin>()
            .ThemaColor
            .colorKeys[0]
            .color;

        for (int i = 0; i < buttons.Count; i++)
        {
            //雛形と色が同じなら
            if (buttons[i].MyColorId == colorId)
            {
                //現在の色のスキンを描き待つ
                CurrentColorId = colorId;

                // Only the first active button with a matching id is redrawn in full color and
                // made usable. CurrentColorId is set without calling the color callback, and it
                // stays unchanged if no button matches.
                buttons[i].Prepare(colorId, myColor, true);
                buttons[i].Activate();
                return;
            }
        }
    }
}
