/*
 * Builds a two-button popup asking the player to review the game, with a five-star prefab placed
 * above the text. The choice and the view are kept in static fields so the button callbacks and
 * the close callback can reach them. The choice stays null unless a button is pressed. The private
 * OnCloseAction is passed in the datapack, and PopupView runs it when removal finishes, handing
 * the caller's callback whatever choice was recorded.
 */
using peldador.MedievalToyWars.Analytics;
using peldador.MedievalToyWars.Analytics.Events;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Review;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.MedievalToyWars.Views
{
    /// <summary>
    /// https://developer.apple.com/ios/human-interface-guidelines/interaction/app-ratings-and-reviews/
    /// </summary>
    public static class ReviewDialogCreator
    {
        #region Constants
        
        private const float STARS_Z_POSITION = -0.01f;
        /// <summary>
        /// With Top placement, BeforeMargin only counts toward the column's total height, so this
        /// negative value shrinks the popup by 0.04 and shifts the centring rather than moving the
        /// stars.
        /// </summary>
        private const float STARS_BEFORE_MARGIN = -0.04f;
        private const float STARS_AFTER_MARGIN = 0.03f;

        private const string FIVE_STARS_PREFAB_PATH = "Prefabs/5Stars";

        #endregion

        #region Private Fields

        /// <summary>
        /// Static, so only one dialog is tracked; a second ShowReviewDialog call overwrites these
        /// fields.
        /// </summary>
        private static GameObject sReviewView;
        private static Action<ReviewChoice?> sOnCloseAction;
        private static ReviewChoice? sReviewChoice;
        #endregion

        #region Public Methods

        public static void ShowReviewDialog(Action<ReviewChoice?> onCloseAction)
        {
            sOnCloseAction = onCloseAction;
            // Reset so a choice from an earlier dialog is not reported if this one is closed
            // without a button.
            sReviewChoice = null;

            sReviewView = ViewLoader.Instance.LoadView(ViewsNames.PopupView);
            PopupView view = sReviewView.GetComponent<PopupView>();

            List<PopupDatapack.ButtonDefinition> buttons = new List<PopupDatapack.ButtonDefinition>();
            buttons.Add(new PopupDatapack.ButtonDefinition(LocalizationManager.GetText("INTERFACE", "LATER_TEXT").ToUpperInvariant(), OnLaterClick));
            buttons.Add(new PopupDatapack.ButtonDefinition(LocalizationManager.GetText("INTERFACE", "SURE_TEXT").ToUpperInvariant(), OnYesClick));

            // Passes the private wrapper below, not the caller's callback, so the recorded choice
            // can be added when the popup closes.
            PopupDatapack data = new PopupDatapack(PopupType.TwoButtons, PopupSizes.Medium, ReviewTextProvider.GetReviewText(), OnCloseAction, buttons.ToArray());
            GameObject starsGameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(FIVE_STARS_PREFAB_PATH));
            data.AddSubview(starsGameObject, SubviewPosition.Top, STARS_Z_POSITION, STARS_BEFORE_MARGIN, STARS_AFTER_MARGIN);

            LayerManager.Instance.AddLayerOnTop(sReviewView, true, data);
            // PopupView's two-button layout hides the close button, so the review dialog turns it
            // back on, letting the player dismiss it with a null choice.
            view.SetCloseButtonVisibility(true);
        }

        #endregion

        #region Callbacks

        private static void OnLaterClick()
        {
            sReviewChoice = ReviewChoice.Later;
            BroadcastClickedReviewButtonEvent(ReviewChoice.Later);
            CloseView();
        }

        private static void OnYesClick()
        {
            // The choice is recorded before CloseView, so the close callback that runs after
            // removal sees Sure.
            sReviewChoice = ReviewChoice.Sure;
            ReviewManager.OpenIntent();
            SaveManagerAdditions.SetShouldNeverOfferReview(true);
            BroadcastClickedReviewButtonEvent(ReviewChoice.Sure);
            CloseView();
        }

        private static void OnCloseAction()
        {
            if (sOnCloseAction != null)
            {
                sOnCloseAction(sReviewChoice);
            }
        }

        #endregion

        #region Private Methods

        private static void BroadcastClickedReviewButtonEvent(ReviewChoice choice)
        {
            ClickedReviewButton eventToBroadcast = new ClickedReviewButton(LoadingManagerAdditions.HigherLevelPlayed, choice);
            AnalyticsController.LogEventWithParameters(eventToBroadcast);
        }

        private static void CloseView()
        {
            LayerManager.Instance.RemoveLayer(sReviewView, false, true);
            sReviewView = null;
        }

        #endregion
    }
}
