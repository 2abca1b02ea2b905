/*
 * Shows the map screen and controls when its HUD (the GUI map layer plus the map indicator layer)
 * can be seen and touched. Awake loads both layers hidden, works out the map's scroll bounds from
 * the tile map and camera sizes, and subscribes to store, settings and map message events. The HUD
 * is hidden whenever element animations start or map messages begin delivering. It comes back
 * through ReleaseInteractivity once animations and messages are done. OnStart may first show a
 * one-time king introduction chat and delay the base start until that chat calls back. Every event
 * subscribed in Awake is removed again in OnDestroy.
 */
namespace peldador.MedievalToyWars.Views
{
    using System;
    using peldador.MedievalToyWars.Analytics;
    using peldador.MedievalToyWars.InterfaceElements;
    using peldador.MedievalToyWars.Map;
    using peldador.NewToyWars.Attributes;
    using peldador.NewToyWars.Levels;
    using peldador.NewToyWars.Levels.Identification;
    using peldador.NewToyWars.Loading;
    using peldador.NewToyWars.Map;
    using peldador.NewToyWars.Messaging;
    using peldador.NewToyWars.Views;
    using peldador.tk2d;
    using peldador.Utils;
    using peldador.Utils.LayerSystem;
    using peldador.Utils.Pause;
    using UnityEngine;

    [RestrictNumberOfUsedCollections(4)]
    public class MapView : BaseMapView
    {
        #region Inspector

        [SerializeField]
        private ScrollingArea _mapRoot;
        [SerializeField]
        private tk2dTileMap _tileMap;

        #endregion Inspector
        #region Fields

        private GameObject mGuiMapViewLayer;
        private DynamicInputReceivable mMapIndicatorsLayer;
        private bool mIsHudVisible;

        #endregion Fields
        #region Properties

        protected override ScrollingArea RootScrollingArea
        {
            get
            {
                return this._mapRoot;
            }
        }

        private Bounds mBoundsOfMap;

        /// <summary>
        /// The bounds of the map;
        /// </summary>
        protected override Bounds BoundsOfMap
        {
            get
            {
                return this.mBoundsOfMap;
            }
        }

        #endregion Properties
        #region MonoBehaviour methods

        protected override void Awake()
        {
            // The GUI layer is only loaded and deactivated here; SetVisibilityOfHud is what adds
            // it to or removes it from the layer stack.
            this.mGuiMapViewLayer = ViewLoader.Instance.LoadView(ViewsNames.GuiMapView);
            this.mGuiMapViewLayer.SetActive(false);

            //The center of the map (0, 0) is the top left corner of the map

            Vector3 mapSize = this._tileMap.GetSize();
            // All three sizes are in world units and are combined below to place the two corners
            // of the bounds.
            Vector3 cameraSize = this.camera.GetOrtographicDrawingSize();
            Vector3 tileSize = this._tileMap.GetScaledTileSize();

            // With the map origin at its top left, the map extends into negative x and y, and each
            // corner is shifted inward by half a camera size and outward by half a tile. For
            // example, mapSize (20,12), cameraSize (8,6) and tileSize (1,1) give this corner
            // (-20+4+0.5, -12+3+0.5) = (-15.5, -8.5).
            Vector2 trueBottomRight = new Vector2(-mapSize.x + cameraSize.x / 2.0f + tileSize.x / 2.0f, -mapSize.y + cameraSize.y / 2.0f + tileSize.y / 2.0f);
            // With the same numbers this corner is (-4+0.5, -3+0.5) = (-3.5, -2.5), so trueSize
            // below becomes (12, 6).
            Vector2 trueTopLeft = new Vector2(-cameraSize.x / 2.0f + tileSize.x / 2.0f, -cameraSize.y / 2.0f + tileSize.y / 2.0f);

            Vector2 trueSize = trueTopLeft - trueBottomRight;

            // Bounds takes a center and a size, so the center is the corner plus half the size:
            // (-15.5+6, -8.5+3) = (-9.5, -5.5) in the example. The Vector2 values convert to
            // Vector3 with z of 0.
            this.mBoundsOfMap = new Bounds(trueBottomRight + new Vector2(trueSize.x / 2.0f, trueSize.y / 2.0f), trueSize);

            // Closing the store always replays the map animations, but closing the settings
            // replays them only when purchases were restored.
            StoreView.OnCloseStore += this.OnCloseStore;
            SettingsView.OnCloseSettings += this.OnCloseSettings;

            // The indicator layer is stacked on top and then matches mIsHudVisible, which is still
            // false at this point, so it starts inactive.
            this.mMapIndicatorsLayer = DynamicInputReceivable.Create("MapIndicatorsView");
            LayerManager.Instance.AddLayerOnTop(this.mMapIndicatorsLayer.gameObject, false, null, false, false);
            MapIndicatorManager.Initialize(this.mMapIndicatorsLayer, this);
            this.mMapIndicatorsLayer.gameObject.SetActive(this.mIsHudVisible);

            MapMessageCentral.Instance.OnStartedDeliveringMessages += this.OnStartedDeliveringMessages;
            MapMessageCentral.Instance.OnFinishedDeliveringMessages += this.OnFinishedDeliveringMessages;

            base.Awake();
        }

        private void OnCloseSettings(bool restoredPurchases)
        {
            if (restoredPurchases)
            {
                this.PlayAnimations();
            }
        }

        private void OnCloseStore()
        {
            this.PlayAnimations();
        }

        #endregion MonoBehaviour methods
        #region Implemented methods

        public override void OnStart()
        {
            // The HUD is released right away only when no flag animation, element animation or map
            // message is pending. Otherwise it stays hidden until ElementsAnimationPlayerOnFinish
            // or OnFinishedDeliveringMessages releases it.
            if (!FlagAnimationSetter.Instance.HasAnyAnimationPending() && !MapElementAnimationSetter.Instance.HasAnyAnimationPending() && !MapMessageCentral.Instance.HasMessages)
            {
                this.ReleaseInteractivity();
            }

            SoundController.PlayMapMusic();

            // On the first visit the base start is deferred. It runs from the chat callback, after
            // the introduction flag is saved, so the introduction is not shown again.
            if (!SaveManagerAdditions.ShowedIntroduction())
            {
                GameObject kingChatView = ViewLoader.Instance.LoadView(ViewsNames.KingChatView);

                KingChatDatapack datapack = new KingChatDatapack(LocalizationManager.GetText("KING", "FIRST_INTRODUCTION"), () =>
                    {
                        SaveManagerAdditions.SetShowedIntroduction(true);
                        base.OnStart();
                    });

                LayerManager.Instance.AddLayerOnTop(kingChatView, true, datapack, false, false);
            }
            else
            {
                base.OnStart();
            }
        }

        public override bool OnTouch(Vector3 screenPosition, InputManager.TouchPhases touchPhase, int fingerId)
        {
            // While the HUD is hidden, touches return true without reaching the base handler, so
            // the map does not react during animations or message delivery.
            if (this.mIsHudVisible)
            {
                return base.OnTouch(screenPosition, touchPhase, fingerId);
            }

            return true;
        }

        #endregion Implemented methods

        /// <summary>
        /// Can run many times, from OnStart, animation ends and message ends. Each step it calls
        /// guards against repeats.
        /// </summary>
        private void ReleaseInteractivity()
        {
            this.SetVisibilityOfHud(true);

            this.TryToAddFirstSessionClosedTheGameOrOpenedFirstLevelListener();
        }

        private void SetVisibilityOfHud(bool isVisible)
        {
            // The guard makes repeated calls with the same value do nothing, so the GUI layer is
            // never added twice or removed when absent.
            if (this.mIsHudVisible != isVisible)
            {
                this.mIsHudVisible = isVisible;

                // Only the GUI layer is null-checked; the indicator layer is always created in
                // Awake.
                if (this.mGuiMapViewLayer != null)
                {
                    this.mGuiMapViewLayer.SetActive(isVisible);
                    if (isVisible)
                    {
                        LayerManager.Instance.AddLayerOnTop(this.mGuiMapViewLayer, false, null, false, false);
                    }
                    else
                    {
                        LayerManager.Instance.RemoveLayer(this.mGuiMapViewLayer, false, false);
                    }
                }
                this.mMapIndicatorsLayer.gameObject.SetActive(isVisible);
            }
        }

        private void TryToAddFirstSessionClosedTheGameOrOpenedFirstLevelListener()
        {
            // A listener is created only if the broadcast has not happened yet and no listener
            // already exists in the scene. This keeps repeated releases from creating duplicates.
            if (!SaveManagerAdditions.BroadcastedFirstSessionClosedTheGameOrOpenedLevel())
            {
                if (UnityEngine.Object.FindObjectOfType<FirstSessionClosedTheGameOrOpenedFirstLevelListener>() == null)
                {
                    FirstSessionClosedTheGameOrOpenedFirstLevelListener.Create();
                }
            }
        }

        protected override void ElementsAnimationPlayerOnStart(Type elementType)
        {
            this.SetVisibilityOfHud(false);
        }

        protected override void ElementsAnimationPlayerOnFinish(AnimationPlayer animationPlayer, Type elementType)
        {
            // The HUD comes back only after the last level animation ends and no message is
            // pending; the finished player is no longer counted here.
            if (this.mLevelAnimationPlayers.Count == 0 && !MapMessageCentral.Instance.HasMessages)
            {
                this.ReleaseInteractivity();
            }

            // The base handler runs after the visibility check above.
            base.ElementsAnimationPlayerOnFinish(animationPlayer, elementType);
        }

        /// <summary>
        /// Message delivery hides the HUD, and its end releases it without checking whether
        /// animations are still playing.
        /// </summary>
        private void OnStartedDeliveringMessages(BaseMessageCentral messageCentral)
        {
            this.SetVisibilityOfHud(false);
        }

        private void OnFinishedDeliveringMessages(BaseMessageCentral messageCentral)
        {
            this.ReleaseInteractivity();
        }

        protected override void OnLevelShortcutClicked(LevelShortcut levelShortcut)
        {
            SoundController.PlayFlagClick();
            this.OpenLevel(levelShortcut.Identification);
        }

        /// <summary>
        /// The indexer looks up the shortcut again from its identification before it is handed to
        /// the base handler.
        /// </summary>
        private void OpenLevel(LevelIdentification levelIdentification)
        {
            LevelShortcut levelShortcut = this[levelIdentification];

            // The instruct flag is cleared at most once; later level opens leave it alone.
            if (SaveManagerAdditions.NeedsToInstructFlag())
            {
                SaveManagerAdditions.SetNeedsToInstructFlag(false);
            }

            base.OnLevelShortcutClicked(levelShortcut);

            // The advertising logic and the clearing of retry counters run after the base handler,
            // each time a level is opened.
            ConsumableAdvertisingManager.InitiateAdvertisingLogic();

            RetryCounters.LevelRetryCounter.ClearAllCounters();
        }

        protected override void OnAfterLoadingLevel()
        {
            SoundController.PlayGameStart();
        }
        /// <summary>
        /// The static store and settings events and the message central singleton would otherwise
        /// keep calling into this destroyed view.
        /// </summary>
        protected override void OnDestroy()
        {
            StoreView.OnCloseStore -= this.OnCloseStore;
            SettingsView.OnCloseSettings -= this.OnCloseSettings;

            MapMessageCentral.Instance.OnStartedDeliveringMessages -= this.OnStartedDeliveringMessages;
            MapMessageCentral.Instance.OnFinishedDeliveringMessages -= this.OnFinishedDeliveringMessages;

            base.OnDestroy();
        }
    }
}
