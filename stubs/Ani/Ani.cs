// Stand-in for the Ani tween library: the enums and easing functions that the game's quad GUI uses.
using UnityEngine;

namespace Ani
{
    public enum AnimationEasingType { LinearEasing, SinusoidalEasing }

    public enum EasingType { In, Out, InOut }

    public enum Animate { OneShot }

    public static class Easing
    {
        /// <summary>The eased share (0 to 1) of a step at the time share t (0 to 1).</summary>
        public static float Ease(AnimationEasingType type, EasingType direction, float t)
        {
            t = Mathf.Clamp01(t);
            if (type == AnimationEasingType.LinearEasing) return t;
            switch (direction)
            {
                case EasingType.In: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case EasingType.Out: return Mathf.Sin(t * Mathf.PI / 2f);
                default: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
            }
        }
    }
}
