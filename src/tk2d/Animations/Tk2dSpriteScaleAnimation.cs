using peldador.Utils.Animations;
using UnityEngine;

namespace peldador.tk2d.Animations
{
    /// <summary>Scales sprites through the scales, one step a scale.</summary>
    public class Tk2dSpriteScaleAnimation : AbstractCodeAnimation
    {
        private readonly Vector3[] mScales;
        private readonly Vector3 mFirstScale;

        public Tk2dSpriteScaleAnimation(float[] times, Vector3[] scales, Vector3 firstScale) : base(times, false)
        {
            mScales = scales;
            mFirstScale = firstScale;
        }

        protected override void Apply(int step, float progress)
        {
            Vector3 from = step == 0 ? mFirstScale : mScales[step - 1];
            foreach (tk2dBaseSprite sprite in Targets)
            {
                sprite.scale = from + (mScales[step] - from) * progress;
            }
        }
    }
}
