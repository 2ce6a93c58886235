// Stand-in for the DOTween package (not the package): tweens end at once, since nothing is drawn.
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        public Tweener SetDelay(float delay)
        {
            return this;
        }

        public Tweener SetUpdate(bool isIndependentUpdate)
        {
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// A shake ends where it started, so the position is left as it is.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            return new Tweener();
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            target.color = new Color(target.color.r, target.color.g, target.color.b, endValue);
            return new Tweener();
        }
    }
}
