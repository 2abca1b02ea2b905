using System;
using System.Linq;

namespace peldador.Utils.Animations
{
    /// <summary>
    /// Steps: times[i] is the time to reach value i from the one before (the first value before step 0). A looping
    /// animation starts over; another raises AnimationEnded once. It can start again after it ended or was stopped.
    /// </summary>
    public abstract class AbstractCodeAnimation
    {
        private readonly float[] mTimes;
        private readonly bool mLoop;
        private float mElapsed;

        protected AbstractCodeAnimation(float[] times, bool loop)
        {
            mTimes = times;
            mLoop = loop;
        }

        public event EventHandler<AnimationEndedEventArgs> AnimationEnded;

        protected object[] Targets { get; private set; }

        internal void Begin(object[] targets)
        {
            Targets = targets;
            mElapsed = 0;
            Apply(0, 0f);
        }

        /// <summary>Returns whether the animation has ended.</summary>
        internal bool Advance(float seconds)
        {
            float total = mTimes.Sum();
            mElapsed = mLoop && total > 0 ? (mElapsed + seconds) % total : Math.Min(mElapsed + seconds, total);
            float start = 0;
            int step = 0;
            while (step < mTimes.Length - 1 && mElapsed > start + mTimes[step])
            {
                start += mTimes[step++];
            }

            Apply(step, mTimes[step] > 0 ? Math.Min(1f, (mElapsed - start) / mTimes[step]) : 1f);
            return !mLoop && mElapsed >= total;
        }

        internal void RaiseAnimationEnded()
        {
            AnimationEnded?.Invoke(this, new AnimationEndedEventArgs(this));
        }

        /// <summary>progress: 0 to 1, from the value before the step to the step's value.</summary>
        protected abstract void Apply(int step, float progress);

        public class AnimationEndedEventArgs : EventArgs
        {
            public AnimationEndedEventArgs(AbstractCodeAnimation animation)
            {
                Animation = animation;
            }

            public AbstractCodeAnimation Animation { get; private set; }
        }
    }
}
