/*
 * Base for map objects that are switched on and off. It tweens position, scale and rotation with
 * animation curves and gives subclasses hooks for show/hide, activation and collisions. Each tween
 * overload either snaps to a start value or goes straight to the curve overload. That overload
 * records the current value as the start, stores the target and runs DoCoroutine with a private
 * per-frame setter. Movement, scale and rotation each keep one coroutine handle, so a new tween of
 * the same kind stops the old one, whose onFinish is then never called. MyTrans is cached in
 * Awake, and every transform accessor needs it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    public class MapObject : MonoBehaviour
    {
        [SerializeField] MapObjType mapObjType;
        public MapObjType MyMapObjType => mapObjType;
        /// <summary>
        /// Set by Activate(SpawnerType) before the object is enabled, so OnActivate can read it.
        /// </summary>
        [SerializeField, ReadOnly] protected SpawnerType mySpawnerType;

        public SpawnerType MySpawnerType
        {
            get => mySpawnerType;
            set => mySpawnerType = value;
        }

        public Transform MyTrans { get; private set; }
        public Vector3 Forward => MyTrans.forward;

        #region Movement

        [SerializeField] protected AnimationCurve movementCurve;
        /// <summary>
        /// startPos and endPos are shared by world and local moves, which also share movementCor; a
        /// local move started during a world move stops it.
        /// </summary>
        Vector3 startPos;
        Vector3 endPos;
        Coroutine movementCor;

        #endregion

        #region Scaling

        [SerializeField] protected AnimationCurve scaleCurve;
        Vector3 startScale;
        Vector3 endScale;
        Coroutine scaleCor;

        #endregion

        #region Rotation

        [SerializeField] protected AnimationCurve rotationCurve;
        /// <summary>
        /// Shared by the world and local rotation tweens, as is rotationCor.
        /// </summary>
        Vector3 startRotation;
        Vector3 endRotation;
        Coroutine rotationCor;

        #endregion

        /// <summary>
        /// When set, Awake calls the virtual Hide, which does nothing here and only has an effect
        /// in subclasses that override it.
        /// </summary>
        [SerializeField] protected bool hideOnAwake;

        protected virtual void Awake()
        {
            MyTrans = transform;

            if (hideOnAwake)
            {
                Hide();
            }
        }

        #region Movement

        public Vector3 MyWorldPos
        {
            get => MyTrans.position;
            protected set => MyTrans.position = value;
        }

        void MoveWorldPos(AnimationCurve animationCurve, float currentRate)
        {
            // Vector3.Lerp clamps the curve's output to 0..1, so a curve that overshoots stops at
            // endPos rather than passing it.
            var rate = animationCurve.Evaluate(currentRate);
            MyWorldPos = Vector3.Lerp(startPos, endPos, rate);
        }

        public void MoveWorldPos(Vector3 idealPos)
        {
            MyWorldPos = idealPos;
        }

        public void MoveWorldPos(Vector3 idealPos, float duration,
            Action onFinish = null)
        {
            // Passes the current position as the start, so the snap in the next overload changes
            // nothing and the tween starts from where the object is.
            MoveWorldPos(MyWorldPos, idealPos, duration, onFinish);
        }

        public void MoveWorldPos(Vector3 startPos, Vector3 idealPos,
            float duration, Action onFinish = null)
        {
            // Snaps to startPos first, and the curve overload then reads that position as its
            // start.
            MoveWorldPos(startPos);
            MoveWorldPos(movementCurve, idealPos, duration, onFinish);
        }

        public void MoveWorldPos(AnimationCurve animationCurve,
            Vector3 idealPos, float duration, Action onFinish = null)
        {
            startPos = MyWorldPos;
            endPos = idealPos;

            // A zero or negative duration becomes 0.001 seconds, which avoids dividing by zero and
            // finishes the tween on its first step.
            if (duration <= 0)
            {
                duration = 0.001f;
            }

            if (movementCor != null)
            {
                StopCoroutine(movementCor);
            }

            movementCor = StartCoroutine(DoCoroutine(duration, animationCurve,
                MoveWorldPos, onFinish));
        }

        public void Rotate(Vector3 angle, Space space)
        {
            MyTrans.Rotate(angle, space);
        }

        public Vector3 MyLocalPos
        {
            get => MyTrans.localPosition;
            protected set => MyTrans.localPosition = value;
        }

        void MoveLocalPos(AnimationCurve animationCurve, float currentRate)
        {
            var rate = animationCurve.Evaluate(currentRate);
            MyLocalPos = Vector3.Lerp(startPos, endPos, rate);
        }

        public void MoveLocalPos(Vector3 idealPos)
        {
            MyLocalPos = idealPos;
        }

        public void MoveLocalPos(Vector3 startPos, Vector3 idealPos,
            float duration, Action onFinish = null)
        {
            MoveLocalPos(startPos);
            MoveLocalPos(movementCurve, idealPos, duration, onFinish);
        }

        public void MoveLocalPos(AnimationCurve animationCurve,
            Vector3 idealPos, float duration, Action onFinish = null)
        {
            startPos = MyLocalPos;
            endPos = idealPos;

            if (duration <= 0)
            {
                duration = 0.001f;
            }

            if (movementCor != null)
            {
                StopCoroutine(movementCor);
            }

            movementCor = StartCoroutine(DoCoroutine(duration, animationCurve,
                MoveLocalPos, onFinish));
        }

        #endregion

        #region Scale

        public Vector3 MyScale
        {
            get => MyTrans.localScale;
            protected set => MyTrans.localScale = value;
        }

        void ChangeScale(AnimationCurve animationCurve, float currentRate)
        {
            var rate = animationCurve.Evaluate(currentRate);
            MyScale = Vector3.Lerp(startScale, endScale, rate);
        }

        public void ChangeScale(Vector3 idealScale)
        {
            MyScale = idealScale;
        }

        public void ChangeScale(Vector3 idealScale, float duration,
            Action onFinish = null)
        {
            // Unlike the matching move overload, this goes straight to the curve overload, which
            // reads the current scale as its start.
            ChangeScale(scaleCurve, idealScale, duration, onFinish);
        }

        public void ChangeScale(Vector3 startScale, Vector3 idealScale,
            float duration, Action onFinish = null)
        {
            ChangeScale(startScale);
            ChangeScale(scaleCurve, idealScale, duration, onFinish);
        }

        public void ChangeScale(AnimationCurve animationCurve,
            Vector3 idealScale, float duration, Action onFinish = null)
        {
            startScale = MyScale;
            endScale = idealScale;

            if (duration <= 0)
            {
                duration = 0.001f;
            }

            if (scaleCor != null)
            {
                StopCoroutine(scaleCor);
            }

            scaleCor = StartCoroutine(DoCoroutine(duration, animationCurve,
                ChangeScale, onFinish));
        }

        #endregion

        #region Rotation

        public Vector3 MyWorldRotation
        {
            get => MyTrans.eulerAngles;
            // Setting goes through Quaternion.Euler, and reading returns Unity's normalized
            // angles, so a value set as -10 reads back as 350.
            protected set => MyTrans.rotation = Quaternion.Euler(value);
        }

        void UpdateWorldRotation(AnimationCurve animationCurve,
            float currentRate)
        {
            var rate = animationCurve.Evaluate(currentRate);
            // Euler angles are blended per component, so going from 350 to 10 on y sweeps 340
            // degrees back through 180 rather than 20 degrees forward.
            MyWorldRotation = Vector3.Lerp(startRotation, endRotation, rate);
        }

        public void UpdateWorldRotation(Vector3 idealRotation)
        {
            MyWorldRotation = idealRotation;
        }

        public void UpdateWorldRotation(Vector3 startRotation,
            Vector3 idealRotation, float duration, Action onFinish = null)
        {
            UpdateWorldRotation(startRotation);
            UpdateWorldRotation(rotationCurve, idealRotation, duration,
                onFinish);
        }

        public void UpdateWorldRotation(AnimationCurve animationCurve,
            Vector3 idealRotation, float duration, Action onFinish = null)
        {
            startRotation = MyWorldRotation;
            endRotation = idealRotation;

            if (duration <= 0)
            {
                duration = 0.001f;
            }

            if (rotationCor != null)
            {
                StopCoroutine(rotationCor);
            }

            rotationCor = StartCoroutine(DoCoroutine(duration, animationCurve,
                UpdateWorldRotation, onFinish));
        }

        public Vector3 MyLocalRotation
        {
            get => MyTrans.localEulerAngles;
            protected set => MyTrans.localRotation = Quaternion.Euler(value);
        }

        void UpdateLocalRotation(AnimationCurve animationCurve,
            float currentRate)
        {
            var rate = animationCurve.Evaluate(currentRate);
            MyLocalRotation = Vector3.Lerp(startRotation, endRotation, rate);
        }

        public void UpdateLocalRotation(Vector3 idealRotation)
        {
            MyLocalRotation = idealRotation;
        }

        public void UpdateLocalRotation(Vector3 startRotation,
            Vector3 idealRotation, float duration, Action onFinish = null)
        {
            UpdateLocalRotation(startRotation);
            UpdateLocalRotation(rotationCurve, idealRotation, duration,
                onFinish);
        }

        public void UpdateLocalRotation(AnimationCurve animationCurve,
            Vector3 idealRotation, float duration, Action onFinish = null)
        {
            startRotation = MyLocalRotation;
            // localEulerAngles reports 0..360, and an x above 180 is mapped to its negative form.
            // For example, 350 becomes 350 - 360 = -10, so a tween to 0 turns 10 degrees. y and z
            // are not remapped.
            if (180 < startRotation.x)
            {
                startRotation.x = (startRotation.x % 360) - 360;
            }

            endRotation = idealRotation;

            if (duration <= 0)
            {
                duration = 0.001f;
            }

            if (rotationCor != null)
            {
                StopCoroutine(rotationCor);
            }

            rotationCor = StartCoroutine(DoCoroutine(duration, animationCurve,
                UpdateLocalRotation, onFinish));
        }

        public void Look(Vector3 vec)
        {
            transform.forward = vec;
        }

        public void Look(Transform target)
        {
            transform.LookAt(target);
        }

        #endregion

        public virtual void Show()
        {
        }

        public virtual void Hide()
        {
        }

        public void Activate()
        {
            // A subclass can veto activation; the object then stays as it is and OnActivate does
            // not run.
            if (!CanActivate())
            {
                return;
            }

            gameObject.SetActive(true);
            OnActivate();
        }

        public void Activate(SpawnerType type)
        {
            if (!CanActivate())
            {
                return;
            }

            MySpawnerType = type;
            gameObject.SetActive(true);
            OnActivate();
        }

        protected virtual bool CanActivate()
        {
            return true;
        }

        protected virtual void OnActivate()
        {
        }

        public virtual void Deactivate()
        {
            // The hook runs while the object is still active. Disabling the object afterwards also
            // stops its running coroutines, so pending tween callbacks are dropped.
            OnDeactivate();
            gameObject.SetActive(false);
        }

        protected virtual void OnDeactivate()
        {
        }

        #region Hit　Method

        public void OnCollidedEnter(Collision coll)
        {
            // The 3D and 2D collision overloads both reduce to the other object's transform, so
            // subclasses handle one protected hook; OnHittedEnter does the same for colliders.
            OnCollidedEnter(coll.transform);
        }

        public void OnCollidedEnter(Collision2D coll)
        {
            OnCollidedEnter(coll.transform);
        }

        protected virtual void OnCollidedEnter(Transform coll)
        {
        }

        public void OnHittedEnter(Collider coll)
        {
            OnHittedEnter(coll.transform);
        }

        public void OnHittedEnter(Collider2D coll)
        {
            OnHittedEnter(coll.transform);
        }

        protected virtual void OnHittedEnter(Transform coll)
        {
        }

        #endregion

        protected IEnumerator DoCoroutine(float duration,
            AnimationCurve animationCurve,
            Action<AnimationCurve, float> action, Action onFinish)
        {
            var t = 0f;
            var rate = 0f;
            // The first step runs as soon as the coroutine starts, with t already at one frame's
            // deltaTime. For example, a duration of 0.5 at 0.1 s frames gives rates 0.2, 0.4, 0.6,
            // 0.8 and 1.0, and onFinish then runs on the following frame.
            do
            {
                t += Time.deltaTime;
                // Clamping makes the last rate exactly 1, which ends the loop; the value set then
                // is whatever the curve gives at 1.
                rate = Mathf.Clamp01(t / duration);
                action(animationCurve, rate);
                yield return null;
            } while (rate < 1);

            onFinish?.Invoke();
        }

        public virtual void Lanch()
        {
        }

        /// <summary>
        /// Compares only z. It is true when the player is between 50 behind and 3 ahead of this
        /// object along z; x and y are ignored.
        /// </summary>
        protected bool IsNearPlayer()
        {
            float dist;
            Vector3 playerPos =
                ((ThisGameManager) GameManager.Instance).Player.transform.position;

            // For example, this object at z 100 and the player at z 60 gives -40, which counts as
            // near; a player at z 104 gives 4, which does not.
            dist = playerPos.z - transform.position.z;

            return -50 < dist && dist < 3;
        }
    }
}
