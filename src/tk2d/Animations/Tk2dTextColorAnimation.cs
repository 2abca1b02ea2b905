/*
 * Blends step by step from firstColor to the first colour, then from each colour to the next, and
 * loops when asked.
 */
using peldador.Utils.Animations;
using UnityEngine;

namespace peldador.tk2d.Animations
{
    /// <summary>Colours text meshes through the colours, one step a colour.</summary>
    public class Tk2dTextColorAnimation : AbstractCodeAnimation
    {
        /// <summary>
        /// Must hold at least as many colours as there are times, since Apply reads mColors[step].
        /// </summary>
        private readonly Color[] mColors;
        private readonly Color mFirstColor;

        public Tk2dTextColorAnimation(float[] times, Color[] colors, Color firstColor, bool loop) : base(times, loop)
        {
            mColors = colors;
            mFirstColor = firstColor;
        }

        protected override void Apply(int step, float progress)
        {
            Color from = step == 0 ? mFirstColor : mColors[step - 1];
            Color to = mColors[step];
            // Every target must be a tk2dTextMesh; the foreach cast throws for anything else.
            foreach (tk2dTextMesh textMesh in Targets)
            {
                // A straight per-channel blend, alpha included: from (1,0,0,1) to (0,0,1,1) at
                // 0.25 gives (0.75,0,0.25,1).
                textMesh.color = new Color(from.r + (to.r - from.r) * progress, from.g + (to.g - from.g) * progress, from.b + (to.b - from.b) * progress, from.a + (to.a - from.a) * progress);
            }
        }
    }
}
