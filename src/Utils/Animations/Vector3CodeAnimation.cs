/*
 * Animates a Vector3 through a list of values, one value per step, and never loops. Apply blends
 * from the value before the step (firstValue for step 0) to the step's value and writes the result
 * to every target through Set, which each subclass maps to a GameObject's local position, a
 * GameObject's local scale or a sprite's scale.
 */
using UnityEngine;

namespace peldador.Utils.Animations
{
    public abstract class Vector3CodeAnimation : AbstractCodeAnimation
    {
        /// <summary>
        /// Must hold at least as many entries as times, since Apply reads mValues[step] for any
        /// step that Advance picks.
        /// </summary>
        private readonly Vector3[] mValues;
        private readonly Vector3 mFirstValue;

        protected Vector3CodeAnimation(float[] times, Vector3[] values, Vector3 firstValue) : base(times, false)
        {
            mValues = values;
            mFirstValue = firstValue;
        }

        protected override void Apply(int step, float progress)
        {
            // Example: first value (0,0,0) and values [(2,0,0),(4,0,0)]; step 1 at progress 0.5
            // gives (3,0,0).
            Vector3 value = Vector3.Lerp(step == 0 ? mFirstValue : mValues[step - 1], mValues[step], progress);
            foreach (object target in Targets)
            {
                Set(target, value);
            }
        }

        protected abstract void Set(object target, Vector3 value);
    }

    public class GameobjectLocalPositionAnimation : Vector3CodeAnimation
    {
        /// <summary>
        /// Each position must be a boxed Vector3; the cast throws InvalidCastException for any
        /// other value type.
        /// </summary>
        public GameobjectLocalPositionAnimation(float[] times, System.ValueType[] positions, Vector3 firstPosition)
            : base(times, System.Array.ConvertAll(positions, p => (Vector3)p), firstPosition)
        {
        }

        protected override void Set(object target, Vector3 value)
        {
            ((GameObject)target).transform.localPosition = value;
        }
    }

    public class GameobjectAbsoluteScaleAnimation : Vector3CodeAnimation
    {
        public GameobjectAbsoluteScaleAnimation(float[] times, Vector3[] scales, Vector3 firstScale) : base(times, scales, firstScale)
        {
        }

        protected override void Set(object target, Vector3 value)
        {
            ((GameObject)target).transform.localScale = value;
        }
    }
}
