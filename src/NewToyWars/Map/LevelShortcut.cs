using System;
using peldador.NewToyWars.Levels.Identification;
using peldador.Utils;
using UnityEngine;

namespace peldador.NewToyWars.Map
{
    /// <summary>A level's flag on the map.</summary>
    public class LevelShortcut : MonoBehaviour
    {
        public LevelIdentification Identification { get; set; }
    }

    /// <summary>Plays one map element's animation: the element appears, and the animation ends after its time.</summary>
    public class AnimationPlayer
    {
        public const float ANIMATION_TIME = 1f;

        private readonly GameObject mElement;

        public AnimationPlayer(GameObject element)
        {
            mElement = element;
        }

        public void Play(Action<AnimationPlayer> onFinished)
        {
            mElement.SetActive(true);
            GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () => onFinished(this), 1, ANIMATION_TIME);
        }
    }
}
