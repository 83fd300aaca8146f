using System;
using System.Collections;
using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// キャンバス内に配置されているテキストを含む、画像などのアイコンを表してます。
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class uGUIParts : MonoBehaviour
    {
        /// <summary>
        /// 幅
        /// </summary>
        [HideInInspector]
        public float Width { get; private set; }

        /// <summary>
        /// 長さ
        /// </summary>
        [HideInInspector]
        public float Height { get; private set; }

        /// <summary>
        /// Activeかどうか。
        /// ParentのActiveの値は反映されないので注意。この値は、ChildのActiveの値から反映されます
        /// </summary>
        /// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
        public bool IsActive { get; private set; }

        /// <summary>
        /// Local position and anchored position can differ; the MovePosition overloads do not all
        /// use the same space.
        /// </summary>
        public Vector3 MyPos => rectTrans.localPosition;

        public Vector2 MyAnchoredPos => rectTrans.anchoredPosition;

        public Vector3 LocalScale => rectTrans.localScale;

        /// <summary>
        /// Awake時に非表示にしたい場合はtrueにしておく。
        /// </summary>
        [SerializeField]
        protected bool hideOnAwake = false;

        /// <summary>
        /// 移動に使用するデフォルトの補間方法
        /// </summary>
        [SerializeField]
        protected AnimationCurve movementCurve = null;

        /// <summary>
        /// サイズ変更に使用するデフォルトの補間方法
        /// </summary>
        [SerializeField]
        protected AnimationCurve scaleCurve = null;

        /// <summary>
        /// 傾きを変更する際に使用するデフォルトの補間方法
        /// </summary>
        [SerializeField]
        protected AnimationCurve rotationCurve = null;

        /// <summary>
        /// 自身のRectTransform。
        /// </summary>
        protected RectTransform rectTrans = default;

        /// <summary>
        /// 座標変更の開始・終了座標と、現在再生中の座標変更のコルーチン
        /// </summary>
        private Vector2 startPos = default;

        /// <summary>
        /// Start and end points of the tween, which the per-frame MovePosition reads.
        /// </summary>
        private Vector2 endPos = default;
        private Coroutine movementCor = default;

        /// <summary>
        /// スケール変更の開始・終了スケールと、現在再生中のスケール変更のコルーチン
        /// </summary>
        private Vector3 startScale = default;

        /// <summary>
        /// Start and end scales of the scale tween, read each frame.
        /// </summary>
        private Vector3 endScale = default;
        private Coroutine scaleCor = default;

        /// <summary>
        /// 角度変更の開始・終了角度と、現在再生中の角度変更のコルーチン
        /// </summary>
        private Vector3 startAngle = default;

        /// <summary>
        /// Euler endpoints; Rotate changes only z between them.
        /// </summary>
        private Vector3 endAngle = default;
        private Coroutine rotationCor = default;

        /// <summary>
        /// Subclasses that cache components should do so before calling base.Awake, because Hide
        /// may be called here.
        /// </summary>
        protected virtual void Awake()
        {
            // 参照を設定する
            rectTrans = GetComponent<RectTransform>();

            // サイズ情報を取得する
            Vector2 size = rectTrans.sizeDelta;
            // Width and Height are copied only here and in ChangeSize, so they do not follow
            // layout-driven size changes.
            Width = size.x;
            Height = size.y;
            // IsActive starts true whatever the GameObject state, and changes only through
            // OnActivate and OnDeactivate.
            IsActive = true;

            // Awake時に非表示にしていたら、非表示にします
            if (hideOnAwake)
            {
                Hide();
            }
        }

        /// <summary>
        /// 表示させる時の処理を記述してください
        /// </summary>
        public virtual void Show() { }

        /// <summary>
        /// 非表示させる時の処理を記述してください
        /// </summary>
        public virtual void Hide() { }

        /// <summary>
        /// UIの大きさを強制的に変更する
        /// </summary>
        /// <param name="newSize">新しいサイズ（x,y）</param>
		public void ChangeSize(Vector2 newSize)
        {
            Width = newSize.x;
            Height = newSize.y;
            rectTrans.sizeDelta = newSize;
        }

        #region 移動系

        /// <summary>
        /// 座標情報を、カーブに従って変更する。
        /// </summary>
        /// <param name="animationCurve">補間方法</param>
        /// <param name="currentRate">現在のレートを0~1で。</param>
        private void MovePosition(AnimationCurve animationCurve, float currentRate)
        {
            float coeffi = animationCurve.Evaluate(currentRate);
            // Works in anchored space, unlike MovePosition(Vector2), which sets world position.
            rectTrans.anchoredPosition = Vector2.Lerp(startPos, endPos, coeffi);
        }

        /// <summary>
        /// 座標情報を、カーブに従って変更する
        /// ※座標はanchoredPositionを使用しているので、表示オブジェクト上での位置がずれることがあります。
        /// オブジェクトのRectTransformのAnchorを中央寄せにしていれば、中央から生えているオブジェクトとしてずれずに表示されます
        /// ※＝現在動してるコルーチンを変数に取っておいてあるので、再度呼ぶと前の移動は停止します
        /// </summary>
        /// <param name="startPos">開始座標</param>
        /// <param name="idealPos">到着座標</param>
        /// <param name="duration">移動時間</param>
        public void MovePosition(Vector2 startPos,
                                Vector2 idealPos,
                                float duration,
                                Action onFinish = null)
        {
            // 座標を一旦運ぶ
            MovePositionOnAnchor(startPos);

            // AnimationCurveを元に座標情報を変更する
            MovePosition(movementCurve, idealPos, duration, onFinish);
        }

        /// <summary>
        /// 座標情報を、カーブに従って変更する。
        /// ※座標はanchoredPositionを使用しているので、表示オブジェクト上での位置がずれることがあります。
        /// オブジェクトのRectTransformのAnchorを中央寄せにしていれば、中央から生えているオブジェクトとしてずれずに表示されます
        /// ※＝現在動してるコルーチンを変数に取っておいてあるので、再度呼ぶと前の移動は停止します
        /// </summary>
        /// <param name="animationCurve">座標情報を変更するAnimationCurve。</param>
        /// <param name="idealPos">理想の座標情報</param>
        /// <param name="duration">変更して感覚</param>
        public void MovePosition(AnimationCurve animationCurve,
                                Vector2 idealPos,
                                float duration,
                                Action onFinish = null)
        {
            // 現在の座標をキャッシュする
            startPos = rectTrans.anchoredPosition;

            // 目標座標を代入する
            endPos = idealPos;

            // 0で割ったりしてたらバグるので、もし0だったら0.001秒にする。
            if (duration <= 0) { duration = 0.001f; }

            // すでに動いていたら停止する
            if (movementCor != null)
            {
                StopCoroutine(movementCor);
            }

            // The method group resolves to the private (curve, rate) overload; starting a new move
            // stops the previous one, and its onFinish never runs.
            movementCor = StartCoroutine(DoCoroutine(duration, animationCurve, MovePosition, onFinish));
        }

        /// <summary>
        /// ワールド座標を直接変更する。
        /// </summary>
        /// <param name="idealPos">決定する座標</param>
        public void MovePosition(Vector2 idealPos)
        {
            // Sets world position, not anchored or local position, so the result depends on the
            // canvas scale.
            transform.position = idealPos;
        }

        /// <summary>
        /// Anchorに沿った、UI座標を修正します。ContentSizeFitter等でサイズが動的に変更されるものに対し、
        /// Anchorに沿ったUI座標を設定したいと思うことがあったので追加したメソッドです。
        /// </summary>
        /// <param name="idealPos">Anchorを基準にしたときの目標座標を入力します。</param>
        public void MovePositionOnAnchor(Vector2 idealPos)
        {
            rectTrans.anchoredPosition = idealPos;
        }

        #endregion 移動系

        #region サイズ変更系

        /// <summary>
        /// スケール情報を、カーブに従って変更する
        /// </summary>
        /// <param name="animationCurve">スケール情報を変更するAnimationCurve。</param>
        /// <param name="currentRate">現在のレート。</param>
        private void ChangeScale(AnimationCurve animationCurve, float currentRate)
        {
            float coeffi = animationCurve.Evaluate(currentRate);
            // Lerp is not clamped to the ends, so a curve value outside 0..1 overshoots past
            // startScale or endScale.
            rectTrans.localScale = Vector3.Lerp(startScale, endScale, coeffi);
        }

        /// <summary>
        /// カーブに従って、現在のスケール情報から理想のスケール情報に変更する
        /// </summary>
        /// <param name="idealScale">理想のスケール情報</param>
        /// <param name="duration">変更して感覚</param>
        public void ChangeScale(Vector3 idealScale,
                                float duration,
                                Action onFinish = null)
        {
            ChangeScale(rectTrans.localScale, idealScale, duration, onFinish);
        }

        /// <summary>
        /// 二つのスケール情報を挟んで、カーブに従ってスケール情報を変更する。
        /// </summary>
        /// <param name="_startScale">開始サイズ。</param>
        /// <param name="_endScale">理想のスケール情報</param>
        /// <param name="duration">変更して感覚</param>
        public void ChangeScale(Vector3 _startScale,
                                Vector3 _endScale,
                                float duration,
                                Action onFinish = null)
        {
            // 開始スケールをキャッシュする
            startScale = _startScale;

            // 目標スケールを代入する
            endScale = _endScale;

            // 0で割ったりしてたらバグるので、もし0だったら0.001秒にする。
            if (duration <= 0) { duration = 0.001f; }

            // すでに動いていたら停止する
            if (scaleCor != null)
            {
                StopCoroutine(scaleCor);
            }

            // Always uses scaleCurve, so an unassigned scaleCurve throws on the first frame.
            scaleCor = StartCoroutine(DoCoroutine(duration, scaleCurve, ChangeScale, onFinish));
        }

        /// <summary>
        /// スケール情報を、理想のスケール情報に即座に変更する。
        /// </summary>
        /// <param name="idealScale">理想のスケール情報</param>
        public void ChangeScale(Vector3 idealScale)
        {
            rectTrans.localScale = idealScale;
        }

        #endregion サイズ変更系

        #region 回転系

        /// <summary>
        /// 角度情報を、カーブに従って変更する
        /// </summary>
        /// <param name="animationCurve">角度情報を変更するAnimationCurve。</param>
        /// <param name="currentRate">現在のレート。</param>
        private void Rotate(AnimationCurve animationCurve, float currentRate)
        {
            float coeffi = animationCurve.Evaluate(currentRate);
            // Euler angles are interpolated directly; Rotate sets the end z within 180 degrees of
            // the start, so 350 to 10 degrees turns by 20 and not the long way through 180.
            rectTrans.localRotation = Quaternion.Euler(Vector3.Lerp(startAngle, endAngle, coeffi));
        }

        /// <summary>
        /// カーブに従って、現在の角度情報からZ軸の理想の角度情報に変更する。
        /// ※＝現在動してるコルーチンを変数に取っておいてあるので、再度呼ぶと前の回転は停止します
        /// </summary>
        /// <param name="animationCurve">角度情報を変更するAnimationCurve。</param>
        /// <param name="idealDeg">理想の角度情報</param>
        /// <param name="duration">変更して感覚</param>
        public void Rotate(AnimationCurve animationCurve,
                            float idealDeg,
                            float duration,
                            Action onFinish = null)
        {
            // 現在の角度をキャッシュする
            startAngle = rectTrans.localEulerAngles;

            // 目標角度を代入する
            endAngle = rectTrans.localEulerAngles;
            // Only z is changed; x and y keep their current values. It turns the short way.
            endAngle.z = startAngle.z + Mathf.DeltaAngle(startAngle.z, idealDeg);

            // 0で割ったりしてたらバグるので、もし0だったら0.001秒にする。
            if (duration <= 0) { duration = 0.001f; }

            // すでに動いていたら停止する
            if (rotationCor != null)
            {
                StopCoroutine(rotationCor);
            }

            rotationCor = StartCoroutine(DoCoroutine(duration, animationCurve, Rotate, onFinish));
        }

        /// <summary>
        /// 角度情報を、理想の角度情報に即座に変更する。
        /// </summary>
        /// <param name="idealAngle">理想の角度情報</param>
        public void Rotate(Vector3 idealAngle)
        {
            rectTrans.localRotation = Quaternion.Euler(idealAngle);
        }

        #endregion 回転系

        /// <summary>
        /// 色情報を変更する
        /// </summary>
        public virtual void ChangeColor(Color color)
        {
            // 特になし
        }

        /// <summary>
        /// 親情報を変更する。
        /// </summary>
        /// <param name="parent">親の情報</param>
		public void SetParent(Transform parent)
        {
            // 元の親子関係を解除
            if (transform.parent != null)
            {
                // Unparenting first means the object is re-parented from world space, so SetParent
                // keeps its world position.
                transform.parent = null;
            }

            // トランスフォームを変更する。
            transform.SetParent(parent);
        }

        /// <summary>
        /// このゲームオブジェクトを有効化する
        /// </summary>
        public virtual void Activate()
        {
            // When CanActivate returns false, neither SetActive nor OnActivate runs.
            if (CanActivate())
            {
                // 有効化する
                gameObject.SetActive(true);

                // 有効化処理をコール
                OnActivate();
            }
        }

        /// <summary>
        /// 有効化できるかどうかの条件判定。
        /// trueを返すと、自動的に有効化されます。
        /// </summary>
        /// <returns><c>true</c>, if activate was caned, <c>false</c> otherwise.</returns>
        protected virtual bool CanActivate()
        {
            // Override this to block activation; returning false is all it takes.
            return true;
        }

        /// <summary>
        /// このゲームオブジェクトを無効化する
        /// </summary>
        public virtual void Deactivate()
        {
            // 無効化処理をコール
            OnDeactivate();

            // 無効化する
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 有効化したときに呼ばれる関数。
        /// Activate関数を上書きすると正常に動作しません。こちらを上書きしてください。
        /// </summary>
        protected virtual void OnActivate()
        {
            // Derived classes must call base.OnActivate to keep IsActive in step.
            IsActive = true;
        }

        /// <summary>
        /// 無効化したときに呼ばれる関数。
        /// UnityはSetActiveの値よりも、親のActiveの値に引っ張られます。親が消えたら子は消えます。
        /// Deactivate関数を上書きすると正常に動作しません。こちらを上書きしてください。
        /// </summary>
        protected virtual void OnDeactivate()
        {
            // Runs before SetActive(false), while coroutines on this object can still be stopped.
            IsActive = false;
        }

        /// <summary>
        /// コルーチンの雛形。
        /// </summary>
        /// <returns>雛形</returns>
        /// <param name="duration">変更して感覚</param>
        /// <param name="animationCurve">補間に使用するAnimationCurve。</param>
        /// <param name="action">この毎フレーム処理する関数。</param>
        /// <param name="onFinish">終了後処理。預けるものがない場合はnull</param>
        protected IEnumerator DoCoroutine(float duration, AnimationCurve animationCurve, Action<AnimationCurve, float> action, Action onFinish)
        {
            // 現在の時間
            float currentTime = 0f;

            // 現在の比率
            float currentRate = 0f;

            // 繰り返し
            while (currentRate < 1.0f)
            {
                // Time加算
                currentTime += Time.deltaTime;

                // レートを計算する
                currentRate = Mathf.Clamp01(currentTime / duration);

                // 毎フレームの処理を実行する
                action(animationCurve, currentRate);

                // Advances once per frame with unscaled-independent deltaTime, so the tween slows
                // with timeScale and stalls at 0.
                yield return null;
            }

            // 処理が渡されていたら、処理を実行する
            if (onFinish != null)
            {
                // Runs only if the loop reaches rate 1; a stopped coroutine never calls onFinish.
                onFinish();
            }
        }
    }
}
