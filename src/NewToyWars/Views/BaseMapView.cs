using System;
using System.Collections.Generic;
using peldador.MedievalToyWars;
using peldador.MedievalToyWars.InterfaceElements;
using peldador.MedievalToyWars.Map;
using peldador.NewToyWars.Databases;
using peldador.NewToyWars.Levels;
using peldador.NewToyWars.Levels.Identification;
using peldador.NewToyWars.Loading;
using peldador.NewToyWars.Map;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.NewToyWars.Views
{
    /// <summary>
    /// The map: a flag for each unlocked or completed level under the scrolling area, which a drag
    /// scrolls (the camera's centre stays inside BoundsOfMap) and where a tap on a flag opens its level.
    /// It is a layer of its own; its start plays the pending map animations.
    /// </summary>
    public abstract class BaseMapView : IInputReceivable
    {
        /// <summary>Where the first flag stands from the map's top left, and how far each next one is.</summary>
        private static readonly Vector3 FIRST_FLAG_POSITION = new Vector3(-1f, -3f, -0.1f);
        private const float FLAG_SPACING = -2.6f;

        protected readonly List<AnimationPlayer> mLevelAnimationPlayers = new List<AnimationPlayer>();

        private readonly Dictionary<LevelIdentification, LevelShortcut> mShortcuts = new Dictionary<LevelIdentification, LevelShortcut>();
        private Vector3 mLastTouch;
        private bool mDragged;

        protected abstract ScrollingArea RootScrollingArea { get; }

        /// <summary>The range of the camera's centre on the map.</summary>
        protected abstract Bounds BoundsOfMap { get; }

        protected LevelShortcut this[LevelIdentification levelIdentification]
        {
            get { return mShortcuts[levelIdentification]; }
        }

        protected virtual void Awake()
        {
            List<LevelIdentification> levels = ChaptersDatabase.AllLevels;
            for (int i = 0; i < levels.Count; i++)
            {
                if (LevelStateManager.GetLevelState(levels[i]).LevelState != LevelStates.Locked)
                {
                    AddShortcut(levels[i], FIRST_FLAG_POSITION + new Vector3(FLAG_SPACING * i, 0, 0));
                }
            }

            // The camera starts on the map's top left.
            Scroll(Vector3.zero - BoundsOfMap.max);
            LayerManager.Instance.AddLayerOnTop(gameObject, false, null, false, false);
        }

        public override void OnStart()
        {
            PlayAnimations();
        }

        public override bool OnTouch(Vector3 screenPosition, InputManager.TouchPhases touchPhase, int fingerId)
        {
            if (touchPhase == InputManager.TouchPhases.Moved)
            {
                Scroll(camera.ScreenToWorldPoint(screenPosition) - camera.ScreenToWorldPoint(mLastTouch));
                mDragged = true;
            }
            else if (touchPhase == InputManager.TouchPhases.Began)
            {
                mDragged = false;
            }

            mLastTouch = screenPosition;
            if (!mDragged)
            {
                // A touch that ended a drag opens nothing.
                base.OnTouch(screenPosition, touchPhase, fingerId);
            }

            return true;
        }

        /// <summary>Plays each pending flag animation; the finished players are no longer counted when the finish hook runs.</summary>
        protected void PlayAnimations()
        {
            List<LevelIdentification> pending = FlagAnimationSetter.Instance.PendingAnimations;
            FlagAnimationSetter.Instance.ClearPendingAnimations();
            foreach (LevelIdentification level in pending)
            {
                AnimationPlayer player = new AnimationPlayer(this[level].gameObject);
                mLevelAnimationPlayers.Add(player);
                ElementsAnimationPlayerOnStart(typeof(LevelShortcut));
                player.Play(finished =>
                {
                    mLevelAnimationPlayers.Remove(finished);
                    ElementsAnimationPlayerOnFinish(finished, typeof(LevelShortcut));
                });
            }

            DeliverMessagesWhenNoAnimationPlays();
        }

        protected virtual void ElementsAnimationPlayerOnStart(Type elementType)
        {
        }

        protected virtual void ElementsAnimationPlayerOnFinish(AnimationPlayer animationPlayer, Type elementType)
        {
            DeliverMessagesWhenNoAnimationPlays();
        }

        /// <summary>Opens the flag's level; OnAfterLoadingLevel runs once it is loaded.</summary>
        protected virtual void OnLevelShortcutClicked(LevelShortcut levelShortcut)
        {
            LoadingManager.LoadAnotherScene(LevelNameProcessor.GetSceneNameOfLevel(levelShortcut.Identification), OnAfterLoadingLevel);
        }

        protected virtual void OnAfterLoadingLevel()
        {
        }

        protected virtual void OnDestroy()
        {
            MapIndicatorManager.Initialize(null, null);
        }

        private void DeliverMessagesWhenNoAnimationPlays()
        {
            if (mLevelAnimationPlayers.Count == 0 && MapMessageCentral.Instance.HasMessages)
            {
                MapMessageCentral.Instance.DeliverAllMessagesAndClear();
            }
        }

        /// <summary>A flag, hidden while its appearing animation is pending.</summary>
        private void AddShortcut(LevelIdentification level, Vector3 position)
        {
            GameObject flag = Instantiate(Resources.Load<GameObject>("Prefabs/LevelShortcut"));
            flag.name = LevelNameProcessor.GetSceneNameOfLevel(level);
            flag.transform.parent = RootScrollingArea.transform;
            flag.transform.localPosition = position;
            LevelShortcut shortcut = flag.GetComponent<LevelShortcut>();
            shortcut.Identification = level;
            mShortcuts[level] = shortcut;
            flag.SetActive(!FlagAnimationSetter.Instance.PendingAnimations.Contains(level));
            RegisterButtonAction(flag.name, (i) => { }, (i) => { OnLevelShortcutClicked(shortcut); });
        }

        /// <summary>Moves the map with the touch, keeping the camera's centre (the opposite of the area's position) inside the bounds.</summary>
        private void Scroll(Vector3 delta)
        {
            Vector3 centre = Vector3.zero - (RootScrollingArea.transform.localPosition + delta);
            Bounds bounds = BoundsOfMap;
            centre = new Vector3(Mathf.Clamp(centre.x, bounds.min.x, bounds.max.x), Mathf.Clamp(centre.y, bounds.min.y, bounds.max.y), 0);
            RootScrollingArea.transform.localPosition = Vector3.zero - centre;
        }
    }
}
