/*
 * Shows a timed barrier whose collider is live only while the effect plays. PlayEffect moves it,
 * starts the particles and enables the collider, and Show turns both off again after 20 seconds.
 * Each Obstacle-tagged collider that enters it has its obstacle's OnCrashBarrier run with the
 * barrier's position.
 */
using Dralavel;
using UnityEngine;

/// <summary>
/// バリア演出
/// </summary>
[RequireComponent(typeof(Collider))]
public class BarrierEffect : BaseEffect
{
    //当たり判定
    private Collider myColl;

    //時限式のコルーチン
    private Coroutine cor;

    protected override void Awake()
    {
        base.Awake();
        myColl = GetComponent<Collider>();

        // Starts with the collider off so nothing is hit before the first PlayEffect.
        myColl.enabled = false;

        Stop();
    }

    //演出の再生を行う
    //param => 作成座標
    public override void PlayEffect<T>(T param)
    {
        //位置の更新
        var spawnPos = (Vector3)(object)param;
        this.transform.position = spawnPos;

        //再生する
        Play();
        myColl.enabled = true;

        // Restarting the timer makes a replay during an active barrier last a full 20 seconds from
        // now.
        if (cor != null)
        {
            StopCoroutine(cor);
        }

        cor = StartCoroutine(Show());
    }

    //ぶつかった時に発動
    void OnTriggerEnter(Collider coll)
    {
        //指定されたタグまでは弾く
        if (!coll.CompareTag("Obstacle"))
        {
            return;
        }

        //当たった相手の情報を取得する
        var hitObstacle = (Obstacle)coll.GetComponent<MapModel>().MapObj;

        //当たった相手に障害物を消させる
        hitObstacle.OnCrashBarrier(this.transform.position);
    }

    //時限式のコルーチン
    private System.Collections.IEnumerator Show()
    {
        yield return new WaitForSeconds(20.0f);

        Stop();

        myColl.enabled = false;
    }
}
