// Stand-in for DOTween (DG.Tweening): linear tweens that Engine.Step advances.
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public class Tweener
    {
        private readonly Object target;
        private readonly float duration;
        private readonly Func<Action<float>> begin;
        private Action<float> apply;
        private Action onComplete;
        private Action onUpdate;
        private bool independentUpdate;
        private double elapsed;

        internal Tweener(Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            Engine.tweens.Add(this);
        }

        public Tweener OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        public Tweener OnUpdate(Action action)
        {
            onUpdate = action;
            return this;
        }

        public Tweener SetUpdate(bool isIndependentUpdate)
        {
            independentUpdate = isIndependentUpdate;
            return this;
        }

        public YieldInstruction WaitForCompletion()
        {
            return new Completion { tween = this };
        }

        /// <summary>Reads the start value on the first update, then moves linearly to the end value.</summary>
        internal void Advance()
        {
            if (target == null)
            {
                Engine.tweens.Remove(this);
                return;
            }
            apply = apply ?? begin();
            elapsed += independentUpdate ? Engine.unscaledDeltaTime : Time.deltaTime;
            bool end = elapsed >= duration - 1e-6;
            // The fraction is elapsed over duration with no easing, whereas DOTween eases new
            // tweens with OutQuad by default; halfway through, this stub applies 0.5 of the change
            // where DOTween has reached 0.75.
            Engine.Try(() => apply(end ? 1 : (float)(elapsed / duration)));
            Engine.Try(onUpdate);
            if (end)
            {
                Engine.tweens.Remove(this);
                Engine.Try(onComplete);
            }
        }

        private class Completion : YieldInstruction
        {
            internal Tweener tween;

            internal override bool keepWaiting
            {
                get { return Engine.tweens.Contains(tween); }
            }
        }
    }

    public static class ShortcutExtensions
    {
        private static float Lerp(float from, float to, float t)
        {
            return t >= 1 ? to : from + (to - from) * t;
        }

        private static Vector3 Lerp(Vector3 from, Vector3 to, float t)
        {
            return t >= 1 ? to : from + (to - from) * t;
        }

        /// <summary>Turns each Euler axis the short way round.</summary>
        private static Vector3 Turn(Vector3 from, Vector3 to, float t)
        {
            Func<float, float, float> delta = (a, b) => ((b - a) % 360 + 540) % 360 - 180;
            return t >= 1 ? to : from + new Vector3(delta(from.x, to.x), delta(from.y, to.y), delta(from.z, to.z)) * t;
        }

        /// <summary>A tween of one vector, read by get at its start, mixed towards the end and written by set.</summary>
        private static Tweener To(Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, Func<Vector3, Vector3, float, Vector3> mix)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = get();
                return t => set(mix(start, endValue, t));
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.position, v => target.position = v, endValue, Lerp);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.eulerAngles, v => target.eulerAngles = v, endValue, Turn);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, Turn);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), Lerp);
        }

        /// <summary>A tween of one float, read by get at its start and written by set.</summary>
        private static Tweener To(Object target, float duration, Func<float> get, Action<float> set, float endValue)
        {
            return new Tweener(target, duration, () =>
            {
                float start = get();
                return t => set(Lerp(start, endValue, t));
            });
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localScale.y, v => target.localScale.y = v, endValue);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localPosition.x, v => target.localPosition.x = v, endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localPosition.y, v => target.localPosition.y = v, endValue);
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return To(target, duration, () => target.color.a, v => target.color.a = v, endValue);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return To(target, duration, () => target.color.a, v => target.color.a = v, endValue);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return To(target, duration, () => target.fillAmount, v => target.fillAmount = v, endValue);
        }
    }
}
