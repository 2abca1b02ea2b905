/*
 * Runs code animations each frame on one persistent object. ActivateAnimation starts an animation
 * over and lists it, Update advances every listed one by the frame time, and an animation that
 * reports its end is dropped and then raises AnimationEnded.
 */
using System.Collections.Generic;
using System.Linq;
using peldador.Utils.Animations;
using UnityEngine;

namespace peldador.Utils
{
    public class CodeAnimationManager : MonoSingleton<CodeAnimationManager>
    {
        private readonly List<AbstractCodeAnimation> mRunning = new List<AbstractCodeAnimation>();

        public bool HasRunningAnimations
        {
            get { return mRunning.Count > 0; }
        }

        /// <summary>Starts the animation over; each element is one target.</summary>
        public void ActivateAnimation(AbstractCodeAnimation animation, params object[] targets)
        {
            // Removing first means an animation started again is listed only once and begins from
            // zero.
            mRunning.Remove(animation);
            mRunning.Add(animation);
            animation.Begin(targets);
        }

        public void StopAndRemoveAnimation(AbstractCodeAnimation animation)
        {
            mRunning.Remove(animation);
        }

        private void Update()
        {
            // Iterates over a copy, and because Where is evaluated lazily, the Contains check
            // skips an animation that an earlier AnimationEnded handler stopped in this same
            // frame.
            foreach (AbstractCodeAnimation animation in mRunning.ToList().Where(a => mRunning.Contains(a) && a.Advance(Time.deltaTime)))
            {
                mRunning.Remove(animation);
                animation.RaiseAnimationEnded();
            }
        }
    }
}
