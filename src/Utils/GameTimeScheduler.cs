/*
 * Runs an action a set number of times, once per interval of game time, through a hidden
 * persistent runner whose Update steps every entry by the frame time. RemoveAll matches entries by
 * the action delegate alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils
{
    public static class GameTimeScheduler
    {
        public enum ScheduleType
        {
            Normal
        }

        public static void Schedule(ScheduleType type, Action action, int times, float interval)
        {
            // The schedule type is not stored. A count of zero or less still runs once, since the
            // count is only tested after it drops.
            Runner.Instance.Entries.Add(new Entry { Action = action, TimesLeft = times, Interval = interval });
        }

        public static void RemoveAll(Action action)
        {
            Runner.Instance.Entries.RemoveAll(entry => entry.Action == action);
        }

        private class Entry
        {
            public Action Action;
            public int TimesLeft;
            public float Interval, Elapsed;
        }

        private class Runner : MonoSingleton<Runner>
        {
            public readonly List<Entry> Entries = new List<Entry>();

            private void Update()
            {
                // Loops over a copy, so actions may add or remove entries; an entry removed by an
                // earlier action in this loop still runs if its time is due.
                foreach (Entry entry in Entries.ToArray())
                {
                    entry.Elapsed += Time.deltaTime;
                    if (entry.Elapsed >= entry.Interval)
                    {
                        // Each entry runs at most once per frame and keeps the surplus: with
                        // interval 1 and a 2.5 s frame, it runs once and 1.5 carries over to the
                        // next frame.
                        entry.Elapsed -= entry.Interval;
                        if (--entry.TimesLeft <= 0)
                        {
                            // The entry is removed before the call, so the action may schedule
                            // itself again.
                            Entries.Remove(entry);
                        }

                        entry.Action();
                    }
                }
            }
        }
    }
}
