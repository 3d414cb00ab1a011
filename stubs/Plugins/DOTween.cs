// Stand-in for DOTween (DG.Tweening; not the real plug-in): the transform tweens the game starts run on the
// frame loop, advanced by Time.deltaTime from a hidden runner object: delay, then interpolate with the ease;
// punch and shake end where they began; OnComplete fires once at the end; a tween whose target is destroyed
// is dropped silently.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InOutQuad,
        OutCirc,
        OutExpo,
    }

    public enum RotateMode
    {
        FastBeyond360,
    }

    public delegate void TweenCallback();

    public class Tweener
    {
        internal float delay;
        internal Ease ease = Ease.Linear;
        internal TweenCallback onComplete;
        private readonly Transform _target;
        private readonly float _duration;
        private readonly Action _begin;
        private readonly Action<float> _apply;
        private readonly int _createdFrame;
        private float _elapsed;
        private bool _begun;

        internal Tweener(Transform target, float duration, Action begin, Action<float> apply)
        {
            _target = target;
            _duration = duration;
            _begin = begin;
            _apply = apply;
            _createdFrame = Time.frameCount;
            TweenRunner.Add(this);
        }

        /// <summary>
        /// Steps the tween by dt; true once it is over (finished or its target destroyed).
        /// The start value is read when the delay has passed, as DOTween does.
        /// </summary>
        internal bool Step(float dt)
        {
            if (_target == null)
            {
                return true;
            }
            if (Time.frameCount == _createdFrame)
            {
                return false;
            }
            _elapsed += dt;
            if (_elapsed < delay)
            {
                return false;
            }
            if (!_begun)
            {
                _begun = true;
                _begin();
            }
            float p = _duration > 0f ? Math.Min(1f, (_elapsed - delay) / _duration) : 1f;
            _apply(Evaluate(ease, p));
            if (p < 1f)
            {
                return false;
            }
            if (onComplete != null)
            {
                onComplete();
            }
            return true;
        }

        private static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.OutCirc: return (float)Math.Sqrt(1.0 - (t - 1.0) * (t - 1.0));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
                default: return t;
            }
        }
    }

    /// <summary>
    /// The hidden object whose Update advances every live tween; made again if it was destroyed.
    /// </summary>
    internal sealed class TweenRunner : MonoBehaviour
    {
        private static TweenRunner _instance;
        private static readonly List<Tweener> _tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                _instance = go.AddComponent<TweenRunner>();
            }
            _tweens.Add(tween);
        }

        private void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tweener tween in _tweens.ToArray())
            {
                bool over = true;
                try
                {
                    over = tween.Step(dt);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                if (over)
                {
                    _tweens.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration, () => from = target.position, t => target.position = from + (endValue - from) * t);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration, () => from = target.localScale, t => target.localScale = from + (endValue - from) * t);
        }

        /// <summary>
        /// FastBeyond360 goes to the given angles as they are (+360 is a full turn).
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration, () => from = target.localEulerAngles,
                t => target.localRotation = Quaternion.Euler(from + (endValue - from) * t));
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity = 1)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration, () => from = target.localScale,
                t => target.localScale = t >= 1f ? from : from + punch * Wave(t, vibrato));
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength, int vibrato, float randomness)
        {
            Quaternion fromRotation = Quaternion.identity;
            Vector3 from = Vector3.zero;
            Vector3 direction = Vector3.zero;
            return new Tweener(target, duration, () =>
            {
                fromRotation = target.localRotation;
                from = target.localEulerAngles;
                direction = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
            }, t => target.localRotation = t >= 1f ? fromRotation : Quaternion.Euler(from + direction * (strength * Wave(t, vibrato))));
        }

        /// <summary>
        /// An oscillation that fades out and is back at zero when t reaches 1.
        /// </summary>
        private static float Wave(float t, int vibrato)
        {
            return Mathf.Sin(Mathf.PI * Math.Max(1, vibrato) * t) * (1f - t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tweener
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tweener
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tweener
        {
            t.onComplete = action;
            return t;
        }
    }
}
