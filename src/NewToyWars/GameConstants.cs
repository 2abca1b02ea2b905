using UnityEngine;

namespace peldador.NewToyWars
{
    public static class GameConstants
    {
        /// <summary>The loading text fades to grey and back to white, once a second.</summary>
        public static readonly TimedValues<Color> LOADING_TEXT_ANIMATION_COLORS = new TimedValues<Color>(
            new[] { 0.5f, 0.5f }, new[] { new Color(0.5f, 0.5f, 0.5f), Color.white }, Color.white);
    }

    /// <summary>An animation's steps: the time to reach each value, and the value it starts from.</summary>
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
}
