// Stand-in for HOTween: tweens of a field or property by name, advanced each frame by Time.deltaTime
// from a hidden object, with their delay, ease and callbacks.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Holoville.HOTween.Core
{
    public static class TweenDelegate
    {
        public delegate void TweenCallback();
    }
}

namespace Holoville.HOTween
{
    public enum EaseType { Linear, EaseInSine, EaseInCubic, EaseOutCubic, EaseOutQuad, EaseOutBack }

    public class TweenParms
    {
        internal List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType ease = EaseType.EaseOutQuad;
        internal float delay;
        internal TweenDelegate.TweenCallback onStart;
        internal TweenDelegate.TweenCallback onComplete;

        public TweenParms Prop(string propName, object endValue)
        {
            props.Add(new KeyValuePair<string, object>(propName, endValue));
            return this;
        }

        public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }

        public TweenParms Delay(float delay) { this.delay = delay; return this; }

        public TweenParms OnStart(TweenDelegate.TweenCallback callback) { onStart = callback; return this; }

        public TweenParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
    }

    public class Tweener
    {
        internal object target;
        internal float duration;
        internal TweenParms parms;
        internal float elapsed;
        internal bool started;
        object[] from;
        public bool isComplete;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            this.duration = duration;
            this.parms = parms;
        }

        internal void Advance(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < parms.delay)
                return;
            if (!started)
            {
                started = true;
                from = new object[parms.props.Count];
                for (int i = 0; i < from.Length; i++)
                    from[i] = Get(parms.props[i].Key);
                if (parms.onStart != null)
                    parms.onStart();
            }
            float t = duration <= 0 ? 1 : Math.Min(1, (elapsed - parms.delay) / duration);
            float e = Ease(parms.ease, t);
            for (int i = 0; i < from.Length; i++)
                Set(parms.props[i].Key, Lerp(from[i], parms.props[i].Value, e));
            if (t >= 1)
            {
                isComplete = true;
                if (parms.onComplete != null)
                    parms.onComplete();
            }
        }

        static float Ease(EaseType ease, float t)
        {
            switch (ease)
            {
                case EaseType.Linear: return t;
                case EaseType.EaseInSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case EaseType.EaseInCubic: return t * t * t;
                case EaseType.EaseOutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case EaseType.EaseOutBack:
                    const float c1 = 1.70158f;
                    return 1 + (c1 + 1) * (t - 1) * (t - 1) * (t - 1) + c1 * (t - 1) * (t - 1);
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        /// <summary>
        /// Only Vector2, Vector3, Color and numbers are eased here, and a number is written back as
        /// a float, so an int member or a Quaternion throws. HOTween has plugins that tween ints,
        /// Quaternions and Rects.
        /// </summary>
        static object Lerp(object a, object b, float t)
        {
            if (a is Vector2)
            {
                Vector2 va = (Vector2)a, vb = (Vector2)b;
                return va + (vb - va) * t;
            }
            if (a is Vector3)
            {
                Vector3 va = (Vector3)a, vb = (Vector3)b;
                return va + (vb - va) * t;
            }
            if (a is Color)
            {
                Color ca = (Color)a, cb = (Color)b;
                return new Color(ca.r + (cb.r - ca.r) * t, ca.g + (cb.g - ca.g) * t, ca.b + (cb.b - ca.b) * t, ca.a + (cb.a - ca.a) * t);
            }
            float fa = Convert.ToSingle(a);
            return fa + (Convert.ToSingle(b) - fa) * t;
        }

        object Get(string name)
        {
            FieldInfo field = Field(name);
            return field != null ? field.GetValue(target) : Property(name).GetValue(target);
        }

        void Set(string name, object value)
        {
            FieldInfo field = Field(name);
            if (field != null)
                field.SetValue(target, value);
            else
                Property(name).SetValue(target, value);
        }

        FieldInfo Field(string name) { return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic); }

        PropertyInfo Property(string name) { return target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic); }
    }

    public static class HOTween
    {
        static List<Tweener> tweens = new List<Tweener>();
        static HOTweenRunner runner;

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            if (runner == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("HOTween");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<HOTweenRunner>();
            }
            Tweener tweener = new Tweener(target, duration, parms);
            tweens.Add(tweener);
            return tweener;
        }

        public static int Kill(object target)
        {
            return tweens.RemoveAll(t => t.target == target);
        }

        internal static void Update()
        {
            foreach (Tweener t in tweens.ToArray())
            {
                Object unityObject = t.target as Object;
                if ((object)unityObject != null && unityObject == null)
                    tweens.Remove(t);
                else if (tweens.Contains(t))
                    t.Advance(Time.deltaTime);
            }
            tweens.RemoveAll(t => t.isComplete);
        }
    }

    public class HOTweenRunner : MonoBehaviour
    {
        void Update() { HOTween.Update(); }
    }
}
