/*
 * Builds the world map: one flag per level that is not locked, set in a row under the scrolling
 * area, each with a button action that loads the level's scene. Awake makes the flags, moves the
 * area to its start, then pushes the view as a layer without an effect, so LayerManager calls
 * OnStart, and with it PlayAnimations, before Awake returns. PlayAnimations runs the pending flag
 * animations, and map messages are delivered only once no animation player is left in the list. A
 * drag scrolls the area inside BoundsOfMap, and a touch without a drag goes to the buttons.
 */
using System;
using System.Collections.Generic;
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
    public abstract class BaseMapView : IInputReceivable
    {
        /// <summary>
        /// Flag i sits at x = -1 + (-2.6 × i), where i is the level's index among all levels,
        /// locked ones included, so a locked level leaves an empty slot; the third level (i = 2)
        /// sits at x = -6.2.
        /// </summary>
        private static readonly Vector3 FIRST_FLAG_POSITION = new Vector3(-1f, -3f, -0.1f);
        private const float FLAG_SPACING = -2.6f;

        /// <summary>
        /// Players still running; PlayAnimations adds them, each one's end callback removes it, and
        /// messages wait while any is left.
        /// </summary>
        protected readonly List<AnimationPlayer> mLevelAnimationPlayers = new List<AnimationPlayer>();

        /// <summary>
        /// Filled only by AddShortcut, so it holds just the levels that were not locked when Awake
        /// ran.
        /// </summary>
        private readonly Dictionary<LevelIdentification, LevelShortcut> mShortcuts = new Dictionary<LevelIdentification, LevelShortcut>();
        /// <summary>
        /// Screen position of the previous touch event; a Moved event scrolls by the world distance
        /// from it.
        /// </summary>
        private Vector3 mLastTouch;
        /// <summary>
        /// Set by any Moved event, however short, and cleared by Began; while it is set, no event
        /// reaches the buttons.
        /// </summary>
        private bool mDragged;

        protected abstract ScrollingArea RootScrollingArea { get; }

        /// <summary>The range of the camera's centre.</summary>
        protected abstract Bounds BoundsOfMap { get; }

        protected LevelShortcut this[LevelIdentification levelIdentification]
        {
            // Throws KeyNotFoundException for a level without a flag, such as a locked one.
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
            // Pushed without fade, effect or input block; with no effect, LayerManager calls
            // OnStart and so PlayAnimations right here, after the flags exist, which the indexer
            // in PlayAnimations needs.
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
                // World distance between this touch and the last one, so the map follows the
                // finger; Scroll then clamps the camera centre.
                Scroll(camera.ScreenToWorldPoint(screenPosition) - camera.ScreenToWorldPoint(mLastTouch));
                mDragged = true;
            }
            else if (touchPhase == InputManager.TouchPhases.Began)
            {
                mDragged = false;
            }

            // Stored for every phase so the next Moved measures from the latest position.
            mLastTouch = screenPosition;
            if (!mDragged)
            {
                // A touch that ended a drag opens nothing.
                base.OnTouch(screenPosition, touchPhase, fingerId);
            }

            // Always consumed, so LayerManager never passes a map touch on to a layer below.
            return true;
        }

        protected void PlayAnimations()
        {
            List<LevelIdentification> pending = FlagAnimationSetter.Instance.PendingAnimations;
            FlagAnimationSetter.Instance.ClearPendingAnimations();
            foreach (LevelIdentification level in pending)
            {
                // Every pending level must have a flag, or the indexer throws.
                AnimationPlayer player = new AnimationPlayer(this[level].gameObject);
                mLevelAnimationPlayers.Add(player);
                ElementsAnimationPlayerOnStart(typeof(LevelShortcut));
                player.Play(finished =>
                {
                    // The player leaves the list before the finish hook, so after the last one the
                    // base hook sees an empty list and delivers the messages.
                    mLevelAnimationPlayers.Remove(finished);
                    ElementsAnimationPlayerOnFinish(finished, typeof(LevelShortcut));
                });
            }

            // Delivers at once when nothing was pending; otherwise the last player to finish does
            // it.
            DeliverMessagesWhenNoAnimationPlays();
        }

        protected virtual void ElementsAnimationPlayerOnStart(Type elementType)
        {
        }

        protected virtual void ElementsAnimationPlayerOnFinish(AnimationPlayer animationPlayer, Type elementType)
        {
            // An override that skips this call leaves the messages undelivered after the
            // animations end.
            DeliverMessagesWhenNoAnimationPlays();
        }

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

        private void AddShortcut(LevelIdentification level, Vector3 position)
        {
            GameObject flag = Instantiate(Resources.Load<GameObject>("Prefabs/LevelShortcut"));
            // The scene name doubles as the button key, which IInputReceivable matches against the
            // names of BoxCollider objects under the layer.
            flag.name = LevelNameProcessor.GetSceneNameOfLevel(level);
            flag.transform.parent = RootScrollingArea.transform;
            flag.transform.localPosition = position;
            LevelShortcut shortcut = mShortcuts[level] = flag.GetComponent<LevelShortcut>();
            shortcut.Identification = level;
            // A flag with a pending animation starts inactive; GetComponentsInChildren skips
            // inactive objects by default, so that flag is not clickable until something activates
            // it.
            flag.SetActive(!FlagAnimationSetter.Instance.PendingAnimations.Contains(level));
            // Press does nothing; the click, which comes on Ended, loads the level.
            RegisterButtonAction(flag.name, i => { }, i => OnLevelShortcutClicked(shortcut));
        }

        /// <summary>Keeps the camera's centre (the area's position negated) inside the bounds.</summary>
        private void Scroll(Vector3 delta)
        {
            // Example: with bounds from (-5,-3) to (5,3), position (0,0) and delta (-8,0), the
            // centre (8,0) clamps to (5,0) and the area moves to (-5,0).
            Vector3 centre = Vector3.zero - (RootScrollingArea.transform.localPosition + delta);
            Bounds bounds = BoundsOfMap;
            centre = new Vector3(Mathf.Clamp(centre.x, bounds.min.x, bounds.max.x), Mathf.Clamp(centre.y, bounds.min.y, bounds.max.y), 0);
            RootScrollingArea.transform.localPosition = Vector3.zero - centre;
        }
    }
}
