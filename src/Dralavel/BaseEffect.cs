/*
 * Wraps the ParticleSystem on the same object with calls to play, stop, burst and recolour it, and
 * with a callback for when it finishes. Play(Action) starts the system and a LateAction coroutine
 * that polls isPlaying and calls the callback once playback ends. lateCor holds that watcher, so a
 * new request cancels the old one. MyEffect is cached in Awake, so every call except Stop needs
 * Awake to have run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    [RequireComponent(typeof(ParticleSystem))]
    public class BaseEffect : MonoBehaviour
    {
        public ParticleSystem MyEffect { get; protected set; }
        Coroutine lateCor;

        protected virtual void Awake()
        {
            MyEffect = GetComponent<ParticleSystem>();
        }

        public void Init()
        {
            // Resets the transform relative to its parent, so an effect reused under a new parent
            // sits exactly on it.
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        public void Play()
        {
            MyEffect.Play();
        }

        public void Stop()
        {
            if (MyEffect != null)
            {
                MyEffect.Stop();
            }
        }

        public void Emit(int count = 1)
        {
            MyEffect.Emit(count);
        }

        public virtual void PlayEffect()
        {
            
        }

        public virtual void PlayEffect<T>(T param)
        {
            
        }
        
        public virtual void PlayEffect(Vector3 pos, int count)
        {
            transform.position = pos;

            // Zero plays the system normally; any other count emits that many particles at once,
            // e.g. 5 emits five particles at pos.
            if (count == 0)
            {
                MyEffect.Play();
            }
            else
            {
                MyEffect.Emit(count);
            }
        }

        public void Play(Action onFinish)
        {
            Play();
            
            // A watcher that is already running is stopped, so its callback never fires and only
            // the latest onFinish is called.
            if (lateCor != null)
            {
                StopCoroutine(lateCor);
            }
            
            lateCor = StartCoroutine(LateAction(onFinish));
        }
        
        public void Play(Action onFinish, Vector3 pos)
        {
            transform.position = pos;
            Play(onFinish);
        }

        IEnumerator LateAction(Action act)
        {
            // Waits one frame before the first isPlaying check; after that the callback fires on
            // the first frame the system reports that it is not playing.
            yield return null;

            while (MyEffect.isPlaying)
            {
                yield return null;
            }

            act?.Invoke();
        }
        
        public void UpdateColor(Color newColor)
        {
            // A constant-colour gradient; only particles emitted after this call take the new
            // start colour.
            var colorGradient = new ParticleSystem.MinMaxGradient
            {
                mode = ParticleSystemGradientMode.Color,
                color = newColor
            };
            
            var main = MyEffect.main;
            main.startColor = colorGradient;
        }
    }
}
