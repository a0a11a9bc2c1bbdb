// Stand-ins for three outside assets, with only what the game's scripts call: DOTween
// (DG.Tweening; DOMoveX really moves the transform over the frames), the Standard Assets' AutoCam
// (follows its target) and Easy Touch Controls' ETCButton (its sprites and flags).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static void Init() { }
        public static Sequence Sequence() => new Sequence();
    }

    /// <summary>step(deltaTime) moves it on and tells whether it still runs.</summary>
    public class Tween { internal Func<float, bool> step; }

    public class Sequence
    {
        readonly Queue<Tween> tweens = new();
        public Sequence Append(Tween t) { tweens.Enqueue(t); return this; }
        public Sequence Play()
        {
            Engine.tweens.Add(() =>
            {
                while (tweens.Count > 0 && !tweens.Peek().step(Engine.dt)) tweens.Dequeue();
                return tweens.Count > 0;
            });
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMoveX(this Transform target, float endValue, float duration)
        {
            float? from = null;
            float time = 0;
            return new Tween
            {
                step = dt =>
                {
                    if (!target) return false;
                    from ??= target.position.x;
                    time += dt;
                    var p = target.position;
                    p.x = from.Value + (endValue - from.Value) * Math.Min(1, time / duration);
                    target.position = p;
                    return time < duration;
                }
            };
        }
    }
}

namespace UnityStandardAssets.Cameras
{
    public class AutoCam : MonoBehaviour
    {
        public Transform m_Target;
        public Rigidbody targetRigidbody;

        void LateUpdate()
        {
            if (m_Target == null) return;
            transform.position = m_Target.position;
            transform.rotation = m_Target.rotation;
        }
    }
}

public class ETCButton : MonoBehaviour
{
    public Sprite normalSprite;
    public Sprite pressedSprite;
    public bool activated;
    public bool visible;
}
