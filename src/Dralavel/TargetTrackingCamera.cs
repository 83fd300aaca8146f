/*
 * Camera that usually follows its target through the TargetTracker sync. While approach mode is on
 * and the camera is not far behind, it slowly lerps toward the target instead. If the target then
 * falls below 10% of the viewport height, the camera shakes, notifies the player, drifts toward
 * the target for about a second and triggers GameManager.GameOver. In Start it registers with
 * CameraProvider, turns tracking off on goal, and subscribes to the player's activate and
 * deactivate events.
 */
using UnityEngine;
using System.Collections;

namespace Dralavel
{
    public class TargetTrackingCamera : TargetTracker
    {
        [SerializeField]
        private bool canUseApproach = true;

        private Vector3 diffPos;
        private PlayerProvider playerProvider;

        private bool isGameOver = false;
        private bool isApproach;

        /// <summary>
        /// 接近時のトラッキングを許可するか変更する
        /// </summary>
        public void UpdateUseApproach(bool canUse)
        {
            canUseApproach = canUse;
        }

        protected override void Awake()
        {
            base.Awake();
            // Stores the starting offset to the target; IsFar uses its z part as the reference
            // distance, and Target must already be set by the base Awake.
            diffPos = transform.position - Target.position;
        }

        void Start()
        {
            // Manager側からの取得が必要
            SingletonMonoBehaviour<CameraProvider>.Instance.UpdateTracker(this);

            // goalしたらトラッキングを切る
            SingletonMonoBehaviour<GameManager>.Instance.OnGoal += () =>
            {
                UpdateIsTrack(false);
                canUseApproach = false;
            };

            // The cast requires the GameManager instance to be a ThisGameManager.
            playerProvider = ((ThisGameManager)SingletonMonoBehaviour<GameManager>.Instance).Player;

            playerProvider.onDeactivateAction += (o, r) =>
            {
                // Approach mode ends immediately, while tracking itself stops 0.05 seconds later.
                StartCoroutine(LateAction());
                isApproach = false;
            };

            // 2回目以降なら
            if (0 < SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel)
            {
                playerProvider.onActivateAction += () => { isApproach = true;canUseApproach = true; };
            }
        }

        public void Reactivate()
        {
            // Places the camera at the target, adds basePos for DiffSync, moves it 3 units back in
            // z, and resumes tracking with approach on.
            Vector3 followPos = Target.position;
            if (MyTrackType == TrackType.DiffSync) { followPos += basePos; }
            followPos.z = followPos.z - 3;
            transform.position = followPos;
            isApproach = true;
            isGameOver = false;
            UpdateIsTrack(true);
        }

        /// <summary>
        /// ターゲットに近づく処理を書いたUpdate関数
        /// </summary>
        protected override void Update()
        {
            if (!playTracking){ return; }

            // GameOverが確定したら動かない
            if (isGameOver) { return; }

            // Approaches only when both flags are set and the camera is within 0.2 of its starting
            // z offset; otherwise it syncs like the base tracker. While approaching, it does
            // nothing whenever the player is not Operational.
            if (canUseApproach && isApproach && !IsFar())
            {
                if (playerProvider.MyState != ActorState.State.Operational)
                {
                    return;
                }

                // 接近処理
                UpdateApproach();

                // フレームアウトしていたら
                if (IsFrameOut())
                {
                    GameOver();
                }
            }
            else
            {
                SyncPos();
            }
        }

        IEnumerator LateAction()
        {
            yield return new WaitForSeconds(0.05f);
            UpdateIsTrack(false);
        }

        float GetDistance()
        {
            return transform.position.z - Target.position.z;
        }

        bool IsFar()
        {
            // For example, with diffPos.z at -10, the camera at z 0 and the target at z 10.5, the
            // result is 0 - 10.5 + 10 = -0.5, which counts as far.
            return transform.position.z - Target.position.z - diffPos.z <= -0.2f;
        }

        bool IsFrameOut()
        {
            return SingletonMonoBehaviour<CameraProvider>.Instance.GetViewportPos(Target.position).y < 0.1f;
        }

        void UpdateApproach()
        {
            Vector3 tmpPos = Target.position;
            tmpPos.y += basePos.y;
            // Only the y offset is added, so x and z close in on the target itself; a factor of
            // deltaTime/16 is about 0.001 per frame at 60 fps.
            transform.position = Vector3.Lerp(transform.position, tmpPos, Time.deltaTime / 16);
        }

        void GameOver()
        {
            // Setting the flag first stops Update from moving the camera while the coroutine runs.
            isGameOver = true;
            SingletonMonoBehaviour<CameraProvider>.Instance.PlayAction(CameraFunctionType.SHAKE, new float[] { 0.7f, 0.5f });
            playerProvider.OnFrameOut();

            StartCoroutine(Approach());
        }

        IEnumerator Approach()
        {
            float elapsedTime = 0;
            Vector3 tmpPos = transform.position;
            // Lerps at a rate of deltaTime for about one second of elapsed time, then hands
            // control to GameManager.GameOver.
            while(elapsedTime < 1)
            {
                elapsedTime += Time.deltaTime;
                tmpPos = Target.position;
                tmpPos.y += basePos.y;
                transform.position = Vector3.Lerp(transform.position, tmpPos, Time.deltaTime);
                yield return null;
            }
            SingletonMonoBehaviour<GameManager>.Instance.GameOver();
        }
    }
}
