/*
 * Plays a praise effect that follows the player. PlayEffect places it, starts tracking, the
 * billboard and a pop-in phrase text, plays a sound, and schedules a one-second text cleanup. When
 * the particles finish, tracking, text and billboard are switched off and the object deactivates
 * itself.
 */
using UnityEngine;
using System.Collections;
using Dralavel;

/// <summary>
/// 称賛演出
/// </summary>
public class PraiseEffect : BaseEffect
{
    //プレイヤーを追跡する
    private TargetTracker targetTracker;

    //フレーズの表示
    [SerializeField]
    private TextParts phraseText;

    //ビルボード処理
    [SerializeField]
    private Billboard billboard;

    //当てはめる音
    [SerializeField]
    private AudioClip praiseSE;

    //時間差執行
    private Coroutine lateAct;

    protected override void Awake()
    {
        base.Awake();

        targetTracker = GetComponentInChildren<TargetTracker>();
        targetTracker.UpdateTarget(((ThisGameManager)SingletonMonoBehaviour<GameManager>.Instance).Player.transform);
        targetTracker.UpdateBasePos(Vector3.up * 0.5f);
    }

    //演出の再生を行う
    //param => 作成座標
    public override void PlayEffect<T>(T param)
    {
        //位置の更新
        var spawnPos = (Vector3)(object)param;
        this.transform.position = spawnPos;

        //トラッカーをオンにする
        targetTracker.UpdateIsTrack(true);

        Play(() =>
        {
            //追跡をやめさせる
            targetTracker.UpdateIsTrack(false);
            phraseText.Hide();
            billboard.isBillboard = false;

            //終わったら自分を消す
            this.gameObject.SetActive(false);
        });

        //テキストの演出
        if (lateAct != null)
        {
            // Stopping the older timer makes a replay within one second restart the wait, instead
            // of letting the earlier timer clear the new text.
            StopCoroutine(lateAct);
        }
        lateAct = StartCoroutine(LateAction(() =>
        {
            //後始末
            phraseText.Hide();
            billboard.isBillboard = false;

            //テキストを消す
            phraseText.ChangeTextColor(Color.white, new Color(1.0f, 1.0f, 1.0f, 0.0f), 0.6f, () =>
            {
                phraseText.Hide();
            });
        }));

        //ビルボード演出を開始
        billboard.StartBillboard();

        //テキストの演出
        phraseText.Show();
        // The text rises from (0, -1) to (0, 1) over 0.3 seconds while fading in over 0.6 seconds.
        phraseText.MovePosition(Vector2.zero + Vector2.down, Vector2.zero + Vector2.up, 0.3f);
        phraseText.ChangeTextColor(new Color(1.0f, 1.0f, 1.0f, 0.0f),
            Color.white,
            0.6f);
        // The scale overshoots from 0.2 to 1.3 in 0.3 seconds, then settles back to 1 in 0.4
        // seconds.
        phraseText.ChangeScale(Vector3.one * 0.2f, Vector3.one * 1.3f, 0.3f, () =>
        {
            phraseText.ChangeScale(Vector3.one * 1.3f, Vector3.one, 0.4f);
        });

        //SEを再生する
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE,
            praiseSE,
            SoundManager.Space.TwoD,
            0,
            0.6f);
    }

    //時間差で処理を実行する
    private IEnumerator LateAction(System.Action action)
    {
        // The action runs one second after the coroutine starts, unless the coroutine is stopped
        // first.
        yield return new WaitForSeconds(1.0f);

        action();
    }
}
