/*
 * Shows one tappable color swatch with a shadow 0.3 darker in each RGB channel. Prepare sets its
 * id, color, position and whether it may be used, and a tap on a usable swatch passes the id to
 * onTapAction and vibrates.
 */
using UnityEngine;
using System;
using Dralavel;

public class ColorChangeButton : ButtonParts
{
    //影の表示
    [SerializeField]
    private ImageParts shadow;

    //タップされた時に伴う処理
    public Action<int> onTapAction;

    //色のIDを教える
    public int MyColorId
    {
        get
        {
            return colorId;
        }
    }

    //変更する色のIdとボタンの色情報
    private int colorId;

    //使って良いのかどうか
    private bool canUse;

    //情報をセットします
    public void Prepare(int cId, Color myColor, bool _canUse = false)
    {
        //使って良いのかどうか
        canUse = _canUse;

        //変更アイディーをセットする
        colorId = cId;

        //スケールはデフォルトから開始する
        ChangeScale(Vector3.one);

        //決められた箇所に配置しておく
        Vector3 pos = MyPos;
        pos.z = 0.0f;
        transform.localPosition = pos;

        //角度を元に戻しておく
        Rotate(Vector3.zero);

        //色を変えておく
        ChangeColor(myColor);

        //影の色も変えておく
        shadow.ChangeColor(myColor - new Color(0.3f, 0.3f, 0.3f, 0.0f));
    }

    //色をボタンで変える
    protected override void OnClick()
    {
        //使っていいならボタンの処理を実行する
        if(canUse)
        {
            // Swatches prepared without a flag default to unusable and ignore taps.
            onTapAction(colorId);
            SingletonMonoBehaviour<DralavelVibration>.Instance.LightVibrate();
        }
    }
}
