/*
 * Scales tk2d sprites through a list of values by writing each blended Vector3 to the sprite's
 * scale; every target must be a tk2dBaseSprite, or the cast throws.
 */
using peldador.Utils.Animations;
using UnityEngine;

namespace peldador.tk2d.Animations
{
    public class Tk2dSpriteScaleAnimation : Vector3CodeAnimation
    {
        public Tk2dSpriteScaleAnimation(float[] times, Vector3[] scales, Vector3 firstScale) : base(times, scales, firstScale)
        {
        }

        protected override void Set(object target, Vector3 value)
        {
            ((tk2dBaseSprite)target).scale = value;
        }
    }
}
