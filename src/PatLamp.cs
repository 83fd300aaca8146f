/*
 * Drives a police car's lamps. Activate hides all lamp sprites, restarts the blink coroutine and
 * turns on billboarding, while Deactivate stops the coroutine and hides the lamps again. While
 * billboarding is on, Update turns every lamp toward the camera each frame, and the coroutine
 * alternates the first two lamps at a fixed interval.
 */
using System.Collections;
using Dralavel;
using UnityEngine;

/// <summary>
///     パトカーのランプ処理を行う
/// </summary>
public class PatLamp : MonoBehaviour
{
    [SerializeField] float lampInterval = 0.25f;
    SpriteMapObject[] lamps;
    Coroutine cor;

    /// <summary>
    /// Fetched lazily in Activate. Update reads it only after Activate has set isBillBoard, so it
    /// is assigned by then.
    /// </summary>
    CameraProvider provider = null;
    bool isBillBoard;

    #region life cycle

    /// <summary>
    ///     一度だけ実行
    /// </summary>
    void Awake()
    {
        lamps = GetComponentsInChildren<SpriteMapObject>();
    }

    /// <summary>
    ///     ランプを全て非表示状態にする
    /// </summary>
    void Init()
    {
        for (int i = 0; i < lamps.Length; i++)
        {
            lamps[i].Hide();
        }
    }

    #endregion

    #region lamp methods

    /// <summary>
    ///     コルーチンでランプの処理を実行させる
    /// </summary>
    public void Activate()
    {
        Init();
        if (cor != null)
        {
            StopCoroutine(cor);
        }

        cor = StartCoroutine(Play());
        if (provider == null)
        {
            provider = CameraProvider.Instance;
        }

        isBillBoard = true;
    }

    /// <summary>
    ///     コルーチンを停止させてランプの動きを止める
    /// </summary>
    public void Deactivate()
    {
        if (cor != null)
        {
            StopCoroutine(cor);
        }

        isBillBoard = false;
        Init();
    }

    /// <summary>
    ///     ランプが点滅する間隔を更新する
    /// </summary>
    /// <param name="interval">点滅間隔</param>
    public void UpdateFrashInterval(float interval)
    {
        lampInterval = interval;
    }

    #endregion

    #region planet

    /// <summary>
    ///     1フレームに1回だけ実行
    /// </summary>
    void Update()
    {
        if (!isBillBoard)
        {
            return;
        }

        Vector3 dest = provider.transform.position;
        // Using this object's x keeps the target level with the car sideways, so the lamps follow
        // the camera's height and depth but not its sideways offset.
        dest.x = transform.position.x;

        for (int i = 0; i < lamps.Length; i++)
        {
            lamps[i].transform.LookAt(dest);
        }
    }

    #endregion

    #region coroutine methods

    /// <summary>
    ///     実際にランプを動かす処理
    /// </summary>
    /// <returns>実行順</returns>
    IEnumerator Play()
    {
        // The wait is built once per run, so an interval set through UpdateFrashInterval applies
        // only from the next Activate. The loop indexes lamps 0 and 1, so at least two lamp
        // sprites are required; any further lamps stay shown.
        WaitForSeconds wait = new WaitForSeconds(lampInterval);
        for (int i = 0; i < lamps.Length; i++)
        {
            lamps[i].Show();
        }

        while (true)
        {
            lamps[0].Show();
            lamps[1].Hide();
            yield return wait;
            lamps[1].Show();
            lamps[0].Hide();
            yield return wait;
        }
    }

    #endregion
}
