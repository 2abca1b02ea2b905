/*
 * Fixed animation settings and level-mark colors, mostly held in TimedValues. A TimedValues holds
 * step durations, the value reached at the end of each step, paired by index, and the value the
 * animation starts from. TimedScales only renames the getters for Vector3 scales.
 */
using UnityEngine;

namespace peldador.NewToyWars
{
    public static class GameConstants
    {
        /// <summary>
        /// Starts white, reaches grey after 0.5 and returns to white after another 0.5.
        /// </summary>
        public static readonly TimedValues<Color> LOADING_TEXT_ANIMATION_COLORS = new TimedValues<Color>(
            new[] { 0.5f, 0.5f }, new[] { new Color(0.5f, 0.5f, 0.5f), Color.white }, Color.white);

        /// <summary>
        /// Stars start at zero x and y scale, overshoot to 1.2 in 0.2 and settle at 1 in 0.1; z
        /// stays at 1 throughout.
        /// </summary>
        public static readonly TimedScales TIME_AND_SCALE_FOR_STARS_IN_GAME_OVER = new TimedScales(
            new[] { 0.2f, 0.1f }, new[] { new Vector3(1.2f, 1.2f, 1), Vector3.one }, new Vector3(0, 0, 1));

        /// <summary>
        /// Buttons grow from zero to full size in a single 0.2 step.
        /// </summary>
        public static readonly TimedScales TIME_AND_SCALE_FOR_BUTTONS_IN_GAME_OVER = new TimedScales(
            new[] { 0.2f }, new[] { Vector3.one }, new Vector3(0, 0, 1));

        public static readonly Color WON_LEVEL_MARK_COLOR = new Color(0.2f, 0.4f, 1f);

        /// <summary>One a chapter.</summary>
        public static readonly Color[] LOST_LEVEL_MARK_COLORS = { new Color(0.8f, 0.1f, 0.1f), new Color(0.6f, 0.1f, 0.4f) };
    }

    /// <summary>The time to reach each value, and the value the animation starts from.</summary>
    public class TimedValues<T>
    {
        private readonly float[] mTimes;
        private readonly T[] mValues;
        private readonly T mFirstValue;

        public TimedValues(float[] times, T[] values, T firstValue)
        {
            mTimes = times;
            mValues = values;
            mFirstValue = firstValue;
        }

        public float[] GetTimes()
        {
            return mTimes;
        }

        public T[] GetValues()
        {
            return mValues;
        }

        public T GetFirstValue()
        {
            return mFirstValue;
        }
    }

    public class TimedScales : TimedValues<Vector3>
    {
        public TimedScales(float[] times, Vector3[] scales, Vector3 firstScale) : base(times, scales, firstScale)
        {
        }

        public Vector3[] GetScales()
        {
            return GetValues();
        }

        public Vector3 GetFirstScale()
        {
            return GetFirstValue();
        }
    }
}
