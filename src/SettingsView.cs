using peldador.MedievalToyWars.GamingSocialNetwork;
using peldador.MedievalToyWars.InterfaceElements;
using peldador.NewToyWars.Attributes;
using peldador.NewToyWars.PersistenceBridge;
using peldador.Purchasing;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using System;
using System.Linq;
using UnityEngine;

namespace peldador.MedievalToyWars.Views
{
    [RestrictNumberOfUsedCollections]
    public class SettingsView : IInputReceivable
    {
        #region Constants

        /// <summary>
        /// Each anchored button is placed this far below the one before it, starting from Mute.
        /// </summary>
        private const float OFFSET_DECREMENT = 0.34f;
        private const int SOCIAL_NETWORK_SPRITE_ID = 93;

        #endregion

        #region Public Variables

        #region UI

        [SerializeField]
        private GameObject _settingsButton;

        [SerializeField]
        private MuteButton _muteButton;
        [SerializeField]
        private AnchoredPositioningBehaviour _muteAnchor;

        [SerializeField]
        private NotificationButton _notificationButton;

        [SerializeField]
        private GameObject _gameCenterButton;
        [SerializeField]
        private tk2dBaseSprite _gameCenterSprite;

        [SerializeField]
        private GameObject _lorriTecButton;

        [SerializeField]
        private GameObject _cleanDataButton;

        [SerializeField]
        private GameObject _restorePurchasesButton;

        #endregion

        #endregion

        #region Private Variables

        private bool mPurchasesRestored;

        #endregion

        #region Events

        public static event Action<bool> OnCloseSettings;

        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            RegisterButtonAction(_settingsButton.name, (i) => { }, (i) => { Close(); });
            RegisterButtonAction(_muteButton.name, (i) => { }, (i) => { _muteButton.EvaluateMute(); });
            RegisterButtonAction(_notificationButton.name, (i) => { }, (i) => { _notificationButton.EvaluateMute(); });
            RegisterButtonAction(_lorriTecButton.name, (i) => { }, (i) => { Application.OpenURL("http://publisher.example/other-games"); });
            // The other-games button is always shown; the restore and clear-data buttons are
            // hidden below.
            _lorriTecButton.SetActive(true);

            RegisterButtonAction(_gameCenterButton.name, (i) => { }, (i) => { SocialNetwork.ShowAchievementsDialog(); });
            _gameCenterSprite.SetSprite(SOCIAL_NETWORK_SPRITE_ID);

            RegisterButtonAction(_cleanDataButton.name, (i) => { }, (i) => {
                                                                                // All saved data is deleted and the app quits, so
                                                                                // nothing in memory can write old state back.
                                                                                PersistenceManager.DeleteAll();
                                                                                Application.Quit();
                                                                            });

            RegisterButtonAction(_restorePurchasesButton.name, (i) => { }, (i) => { InternalPurchaseManager.BeginRestoringAllPurchases(); });
            _restorePurchasesButton.SetActive(false);
            // Subscribed in Awake and removed in OnDestroy, so a restore finished while the panel
            // is open is reported on close.
            PurchaseManager.PurchasesRestored += OnPurchasesRestored;

            _cleanDataButton.SetActive(false);

            // Runs after the buttons are hidden; hidden anchored buttons still get positions.
            PlaceAnchors();
        }

        public override void OnStart()
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Buttons with an AnchoredPositioningBehaviour have to be placed after the Mute anchor.
        /// Buttons are sorted by their current position (so they are all sorted, not just the unanchored ones).
        /// This is done to avoid the ones with AnchoredPositioningBehaviour to overflow the ones at the end, when it's not necessary to place them right after Mute.
        /// </summary>
        private void PlaceAnchors()
        {
            //Getting all AnchoredPositioningBehaviour and ordering them by the Y axis. They must start in descending order. Also, we reverse them at the end.
            var anchors = _muteButton.transform.parent.GetComponentsInChildren<AnchoredPositioningBehaviour>()
                                                      .Where((AnchoredPositioningBehaviour anchor) => anchor != _muteAnchor)
                                                      .OrderBy((AnchoredPositioningBehaviour anchor) => anchor.Offset.y)
                                                      .Reverse()
                                                      .ToArray();

            //Then we itirate from the Mute to the last.
            //We copy the position and decrement it
            //We then set this copy back to the Offset.
            //This avoids to manually specify that the y axis is being decrement.
            float lastPositionCopy = _muteAnchor.Offset.y;
            foreach (var anchor in anchors)
            {
                lastPositionCopy -= OFFSET_DECREMENT;
                // E.g. Mute at 1.0 gives 0.66, 0.32, -0.02 for the next three anchors.
                anchor.Offset.y = lastPositionCopy;
            }
        }

        #endregion

        #region Callbacks

        private void OnPurchasesRestored(bool success)
        {
            if (success)
            {
                // A failed restore never clears an earlier success.
                mPurchasesRestored = true;
            }
        }

        #endregion

        #region IInputReceivable

        public override void OnLayerEffectStarted(bool removing)
        {
            // The slide sound plays forward on opening and backward on closing.
            SoundController.PlaySlideEffect(!removing);

            if (removing)
            {
                // Each add on opening is matched by a remove on closing, so the volume lock
                // balances.
                SoundController.RemoveLowerVolumeLock();
            }
            else
            {
                SoundController.AddLowerVolumeLock();
            }
        }

        public override bool OnEscapeKeyDown()
        {
            Close();
            return true;
        }

        #endregion

        #region Private Methods

        private void Close()
        {
            LayerManager.Instance.RemoveLayer(gameObject);
        }

        #endregion

        #region Unity Callbacks

        private void OnDestroy()
        {
            PurchaseManager.PurchasesRestored -= OnPurchasesRestored;

            if (OnCloseSettings != null)
            {
                // Reported on destroy, so listeners get the result even if the panel was removed
                // some way other than Close.
                OnCloseSettings(mPurchasesRestored);
            }
        }

        #endregion
    }
}
