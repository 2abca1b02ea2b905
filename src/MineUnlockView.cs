/*
 * Shows a king chat popup announcing that a mine was unlocked. The datapack fills in the diamond
 * reward, the time between rewards and the king's line for that mine. The close button, the Escape
 * key and the chat's OK all remove the layer the same way. When removal begins, the stored close
 * action runs and the lower-volume lock taken at show time is released. The chat starts typing and
 * the aura appears only after the show effect finishes.
 */
namespace peldador.MedievalToyWars.Views
{
    using System;
    using System.Globalization;
    using peldador.MedievalToyWars.InterfaceElements;
    using peldador.NewToyWars.Attributes;
    using peldador.tk2d;
    using peldador.Utils;
    using peldador.Utils.LayerSystem;
    using peldador.Utils.Text;
    using UnityEngine;

    [RestrictNumberOfUsedCollections(4)]
    public class MineUnlockView : BaseKingChatView
    {
        /// <summary>
        /// Filled with the mine's Id; an Id of 2 gives the key OPENED_MINE_2_TEXT in the KING
        /// table.
        /// </summary>
        private const string MINE_UNLOCK_TEXT_LOCALIZED_KEY_FORMAT = "OPENED_MINE_{0}_TEXT";

        #region Inspector

        [SerializeField]
        private GameObject _closeButton;

        [SerializeField]
        private tk2dTextMesh _diamondQuantity;

        [SerializeField]
        private tk2dTextMesh _unlockedTimeText;

        [SerializeField]
        private GameObject _chatAnchor;
        [SerializeField]
        private OuterAura _outerAura;

        #endregion Inspector

        #region Fields

        private Action mOnCloseAction;

        #endregion Fields

        #region Monobehavior methods

        private void Awake()
        {
            // The press handler is empty, so the popup closes only when the button is released.
            this.RegisterButtonAction(this._closeButton.name, (gameobject) =>
            {
            }, (gameobject) =>
            {
                this.Close();
            });
        }

        #endregion Monobehavior methods

        #region Overridden methods

        public override void OnStart()
        {
        }

        #endregion Overridden methods

        private void Close()
        {
            LayerManager.Instance.RemoveLayer(this.gameObject, false, true);
        }

        #region IInputReceivable Methods

        public override void OnLayerEffectStarted(bool removing)
        {
            // Each AddLowerVolumeLock at show time is paired with a RemoveLowerVolumeLock here at
            // removal. The close action runs first, and only if the datapack supplied one.
            if (removing)
            {
                if (this.mOnCloseAction != null)
                {
                    this.mOnCloseAction();
                }

                SoundController.RemoveLowerVolumeLock();
            }
            else
            {
                SoundController.AddLowerVolumeLock();
            }
        }

        public override void OnLayerEffectFinished(bool removing)
        {
            if (!removing)
            {
                // Typing and the aura wait until the show effect finishes, not when the layer is
                // first added.
                this.KingChat.StartSaying(0.0125f);
                this._outerAura.Show();
            }
        }

        #endregion IInputReceivable

        #region KingChat Methods

        protected override void OnDataPackReceived(object dataPack, KingChat kingChat)
        {
            // The cast throws if the layer was added with any other datapack type.
            MineUnlockDatapack receivedDataPack = (MineUnlockDatapack)dataPack;

            this.mOnCloseAction = receivedDataPack.OnCloseAction;

            this._diamondQuantity.text = receivedDataPack.QuantityToReward.ToString(CultureInfo.InvariantCulture);

            // TimeSpan normalizes the minutes, so 90 minutes becomes 1 hour 30 minutes before the
            // game's hours format is applied.
            TimeSpan unlockSpan = new TimeSpan(0, receivedDataPack.MinutesToUnlock, 0);
            string formattedUnlockSpan = unlockSpan.ToGameHoursStringFormat();
            // The line is built as the EACH word, the formatted span and the HOURS word, then
            // upper-cased and laid out by the template formatter.
            string textToFormat = LocalizationManager.GetText("INTERFACE", "EACH_TEXT") + " " + formattedUnlockSpan + " " + LocalizationManager.GetText("INTERFACE", "HOURS_TEXT");
            TextMeshFormatter.FormatTextMeshFollowingTemplate(new Tk2dTextMeshContainer(this._unlockedTimeText), textToFormat.ToUpperInvariant(), true);

            //Put the king chat in the King's chat anchor gameObject
            kingChat.transform.parent = this._chatAnchor.transform;
            // Reparenting and then zeroing the local position puts the chat exactly on the anchor.
            kingChat.transform.localPosition = Vector3.zero;

            // The chat's OK button also closes the popup, through the same Close as the button and
            // the Escape key.
            kingChat.Initialize(this, KingChatMode.TypingMachine, LocalizationManager.GetText("KING", string.Format(MINE_UNLOCK_TEXT_LOCALIZED_KEY_FORMAT, receivedDataPack.MineIdentification.Id)), true, () =>
            {
                this.Close();
            });

            kingChat.OkPosition = KingChatOkPositions.BottomRight;
        }

        #endregion KingChat methods

        #region Keyboard methods

        protected override void OnEscapeKeyDownWhenNotTyping()
        {
            this.Close();
        }

        #endregion
    }
}
