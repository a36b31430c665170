// Stand-in for DOTween (a tween library that can't be had here): tweens that interpolate each frame in scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    /// <summary>
    /// Only Linear and OutQuad exist here, where DOTween offers many more ease types; OutQuad, p *
    /// (2 - p), is the default, as it is in DOTween.
    /// </summary>
    public enum Ease { Linear, OutQuad }
    public enum AxisConstraint { None }
    /// <summary>
    /// Only Fast and LocalAxisAdd exist here; DOTween also has FastBeyond360 and WorldAxisAdd.
    /// </summary>
    public enum RotateMode { Fast, LocalAxisAdd }

    public class Tween
    {
        private readonly object _target;
        private readonly float _duration;
        private readonly Action _begin;
        private readonly Action<float> _apply;
        private TweenCallback _onUpdate, _onComplete;
        private Ease _ease = Ease.OutQuad;
        private int _loops = 1, _loopsDone;
        private float _elapsed;
        private bool _started;

        internal Tween(object target, float duration, Action begin, Action<float> apply)
        {
            _target = target; _duration = duration; _begin = begin; _apply = apply;
            DOTween.Active.Add(this);
        }

        public Tween OnUpdate(TweenCallback action) { _onUpdate = action; return this; }
        public Tween OnComplete(TweenCallback action) { _onComplete = action; return this; }
        public Tween SetEase(Ease ease) { _ease = ease; return this; }
        public Tween SetLoops(int loops) { _loops = loops; return this; }

        internal void Step(float dt)
        {
            // A tween whose target was destroyed stops silently.
            if (_target is UnityEngine.Object o && o == null) { DOTween.Active.Remove(this); return; }
            try
            {
                if (!_started) { _started = true; _begin(); }
                _elapsed += dt;
                if (_elapsed >= _duration && (_loops < 0 || ++_loopsDone < _loops))
                    _elapsed = _duration > 0 ? _elapsed % _duration : 0;
                float p = _duration > 0 ? Math.Min(_elapsed / _duration, 1) : 1;
                _apply(_ease == Ease.Linear ? p : p * (2 - p));
                _onUpdate?.Invoke();
                if (p >= 1 && _loops >= 0) { DOTween.Active.Remove(this); _onComplete?.Invoke(); }
            }
            catch (Exception e)
            {
                // As DOTween's safe mode: an error inside a tween kills it and is logged.
                DOTween.Active.Remove(this);
                UnityEngine.Debug.LogException(e);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(object target, float duration, Action begin, Action<float> apply) : base(target, duration, begin, apply) { }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Active = new List<Tween>();

        static DOTween()
        {
            Engine.Tweens += Step;
            Engine.Resetting += () => Active.Clear();
        }

        // Runs once a frame after LateUpdate; tweens started by callbacks wait for the next frame.
        private static void Step()
        {
            float dt = Time.deltaTime;
            if (dt <= 0) return;
            foreach (Tween t in Active.ToArray()) if (Active.Contains(t)) t.Step(dt);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(null, duration, () => from = getter(), p => setter(from + (endValue - from) * p));
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(target, duration, () => from = target.fillAmount, p => target.fillAmount = from + (endValue - from) * p);
        }

        /// <summary>
        /// The axisConstraint argument is ignored here, whereas DOTween limits the rotation to that
        /// axis; the look direction is fixed when the tween starts.
        /// </summary>
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None)
        {
            Quaternion from = Quaternion.identity, to = Quaternion.identity;
            return new Tweener(target, duration,
                () => { from = target.rotation; to = Quaternion.LookRotation(towards - target.position); },
                p => target.rotation = Quaternion.Slerp(from, to, p));
        }

        // Fast: to the absolute euler angles; LocalAxisAdd: adds the angles about the local axes.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion from = Quaternion.identity;
            if (mode == RotateMode.LocalAxisAdd)
                return new Tweener(target, duration, () => from = target.localRotation, p => target.localRotation = from * Quaternion.Euler(endValue * p));
            return new Tweener(target, duration, () => from = target.rotation, p => target.rotation = Quaternion.Slerp(from, Quaternion.Euler(endValue), p));
        }
    }
}
