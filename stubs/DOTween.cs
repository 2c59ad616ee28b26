// Small working replacement for DOTween: tweens move their transform over their duration as the
// UnityPlayer's frames run, after their delay and with their ease.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        /// <summary>
        /// Only two of DOTween's eases exist here.
        /// </summary>
        OutQuad,
        InOutCubic,
    }

    public class Tween
    {
        internal float delay;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        float elapsed;

        internal Tween()
        {
            DOTween.tweens.Add(this);
        }

        /// <summary>Advances the tween by dt; true once it has completed and its callback has run.</summary>
        internal bool Update(float dt)
        {
            elapsed += dt;
            if (elapsed < delay || !Run(System.Math.Min(dt, elapsed - delay)))
            {
                return false;
            }
            onComplete?.Invoke();
            return true;
        }

        /// <summary>Plays dt more of the tween once its delay is over; true when it has ended.</summary>
        internal virtual bool Run(float dt) => true;
    }

    public class Tweener : Tween
    {
        readonly Transform target;
        readonly Vector3 end;
        readonly bool moveX, moveY, moveZ;
        readonly float duration;
        Vector3 start;
        float time = -1f;

        internal Tweener(Transform target, Vector3 end, float duration, bool moveX, bool moveY, bool moveZ)
        {
            this.target = target;
            this.end = end;
            this.duration = duration;
            this.moveX = moveX;
            this.moveY = moveY;
            this.moveZ = moveZ;
        }

        internal override bool Run(float dt)
        {
            if (time < 0f)
            {
                // The tween starts from wherever its target is when its delay ends.
                start = target.position;
                time = 0f;
            }
            time += dt;
            float t = duration > 0f ? System.Math.Min(time / duration, 1f) : 1f;
            float e = ease == Ease.InOutCubic
                ? (t < 0.5f ? 4f * t * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) * (2f - 2f * t) / 2f)
                : 1f - (1f - t) * (1f - t);
            var position = target.position;
            if (moveX) position.x = start.x + (end.x - start.x) * e;
            if (moveY) position.y = start.y + (end.y - start.y) * e;
            if (moveZ) position.z = start.z + (end.z - start.z) * e;
            target.position = position;
            return t >= 1f;
        }
    }

    /// <summary>Plays its tweens one after another, after its own delay.</summary>
    public class Sequence : Tween
    {
        readonly List<Tween> tweens = new List<Tween>();

        public Sequence Append(Tween tween)
        {
            // An appended tween plays as part of the sequence only.
            DOTween.tweens.Remove(tween);
            tweens.Add(tween);
            return this;
        }

        internal override bool Run(float dt)
        {
            while (tweens.Count > 0 && tweens[0].Update(dt))
            {
                tweens.RemoveAt(0);
                // Time left over in the frame a member finishes is not passed on, so the next
                // member starts on the following frame; in DOTween the sequence's timeline carries
                // that time on.
                dt = 0f;
            }
            return tweens.Count == 0;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence() => new DG.Tweening.Sequence();

        internal static void Update(float dt)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (tween.Update(dt))
                {
                    tweens.Remove(tween);
                }
            }
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback) => new Tween { delay = delay, onComplete = callback };
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) => new Tweener(target, endValue, duration, true, true, true);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) => new Tweener(target, new Vector3(endValue, 0f), duration, true, false, false);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) => new Tweener(target, new Vector3(0f, endValue), duration, false, true, false);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }
}
