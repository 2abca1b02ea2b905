/*
 * Plays effects and map music through two AudioSources on one speaker object. The mute flag is
 * kept in player prefs and read on each play, so effects are skipped while muted, and the music
 * source's own mute is set alongside it. Lower-volume locks are a counter: any count above zero
 * sets the music to 0.3, and zero brings back full volume.
 */
using peldador.MedievalToyWars.Store;
using peldador.Utils;
using UnityEngine;

namespace peldador.MedievalToyWars
{
    /// <summary>
    /// The game's sounds and music. Muting is saved; a muted game plays nothing. The music plays lower
    /// while any lower-volume lock is held; a new scene starts with none.
    /// </summary>
    public static class SoundController
    {
        private const string MUTED_KEY = "SoundMuted";
        private const float LOWER_VOLUME = 0.3f;

        public static bool IsMuted
        {
            get
            {
                // Nothing saved reads as 0, so a new player starts unmuted.
                return PlayerPrefs.GetInt(MUTED_KEY) == 1;
            }
            set
            {
                PlayerPrefs.SetInt(MUTED_KEY, value ? 1 : 0);
                Speakers.Instance.Music.mute = value;
            }
        }

        public static void PlayMapMusic()
        {
            Speakers.Instance.Music.clip = Resources.Load<AudioClip>("Sounds/MapMusic");
            if (!IsMuted)
            {
                Speakers.Instance.Music.Play();
            }
        }

        public static void PlayFlagClick()
        {
            Play("FlagClick");
        }

        public static void PlayGameStart()
        {
            Play("GameStart");
        }

        /// <summary>The star sounds count from 1.</summary>
        public static void PlayStarSound(int index)
        {
            // PlayStarSound(1) plays Sounds/Star1.
            Play("Star" + index);
        }

        public static void PlayGameEndedSound(bool won)
        {
            Play(won ? "Win" : "Lose");
        }

        public static void PlayEquipSound(SkinStoreItem item)
        {
            // Every skin plays the same Equip clip; item is not read.
            Play("Equip");
        }

        public static void PlaySlideEffect(bool forward)
        {
            Play(forward ? "SlideForward" : "SlideBack");
        }

        public static void AddLowerVolumeLock()
        {
            Speakers.Instance.SetLocks(Speakers.Instance.Locks + 1);
        }

        public static void RemoveLowerVolumeLock()
        {
            // Removing more locks than were added takes the count below zero, which still gives
            // full volume.
            Speakers.Instance.SetLocks(Speakers.Instance.Locks - 1);
        }

        private static void Play(string clipName)
        {
            if (!IsMuted)
            {
                // The clip is loaded by name from Resources under Sounds on each play.
                Speakers.Instance.Effects.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + clipName));
            }
        }

        private class Speakers : MonoSingleton<Speakers>
        {
            public AudioSource Music;
            public AudioSource Effects;
            public int Locks;

            public void SetLocks(int locks)
            {
                Locks = locks;
                Music.volume = locks > 0 ? LOWER_VOLUME : 1f;
            }

            private void Awake()
            {
                Music = gameObject.AddComponent<AudioSource>();
                Music.loop = true;
                Music.mute = IsMuted;
                Effects = gameObject.AddComponent<AudioSource>();
            }

            private void OnLevelWasLoaded()
            {
                // Every scene load resets the count to zero, so locks held over a load are
                // dropped.
                SetLocks(0);
            }
        }
    }
}
