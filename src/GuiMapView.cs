/*
 * Drives the map screen's buttons. Awake wires the settings, store and review buttons (plus an
 * optional extra one) to handlers, decides from saved review state whether the review button and
 * its badge are shown, and moves the diamonds counter's anchor. Settings and the escape-key exit
 * prompt are pushed as layers on the layer manager, and the store opens on its hats tab. Opening
 * the review clears the badge, and choosing Sure hides the review button.
 */
using System;
using peldador.MedievalToyWars;
using peldador.MedievalToyWars.Analytics;
using peldador.MedievalToyWars.InterfaceElements;
using peldador.MedievalToyWars.Views;
using peldador.NewToyWars.Finance;
using peldador.NewToyWars.Finance.Currencies;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Review;
using UnityEngine;

namespace peldador.MedievalToyWars.Views
{
	public class GuiMapView : IInputReceivable
	{
		/// <summary>
		/// Horizontal offset given to the diamonds counter's anchor in Awake; only x is replaced,
		/// and the anchor's current y is kept.
		/// </summary>
		private const float X_ANCHOR_FOR_DIAMONDS_INDICATOR = 0.185f;

		[SerializeField] private GameObject _settingsButton;
		[SerializeField] private AnchoredPositioningBehaviour _diamondsAnchor;
		[SerializeField] private CurrencyCounter _diamondsCurrencyCounter;
		[SerializeField] private GameObject _moreDiamondsButton;
		[SerializeField] private GameObject _storeButton;
		[SerializeField] private GameObject _reviewButton;
		[SerializeField] private NotificationIcon _reviewNotificationIcon;
		[SerializeField] private GameObject _diamondIcon;
		[SerializeField] private GameObject _cheatButton;

		public CurrencyCounter DiamondsCurrencyCounter
		{
			get { return _diamondsCurrencyCounter; }
		}

		private void Awake()
		{
			// Each handler is registered under the button's GameObject name; the first delegate is
			// empty, so only the second one does work.
			RegisterButtonAction(_settingsButton.name, delegate { }, delegate { ShowSettings(); });

			_moreDiamondsButton.SetActive(false);

			RegisterButtonAction(_storeButton.name, delegate { }, delegate { OpenStore(OpenStoreIntent.FromMapCartButton, StoreTabs.Hats); });

			RegisterButtonAction(_reviewButton.name, delegate { }, delegate { OpenReview(); });
			// Shown only when a review method exists, saved state asks for the button, and the
			// player has not opted out for good.
			_reviewButton.SetActive(ReviewManager.HasReviewMethod && SaveManagerAdditions.NeedsToShowReviewButton() && !SaveManagerAdditions.ShouldNeverOfferReview());
			// Reads the activeSelf set on the line above, so the badge can show only with a
			// visible review button.
			_reviewNotificationIcon.gameObject.SetActive(_reviewButton.activeSelf && SaveManagerAdditions.NeedsToInstructReviewButton());

			if (_cheatButton != null)
			{
				RegisterButtonAction(_cheatButton.name, delegate { }, delegate
				{
					CurrencyManager.Instance.GetCurrency<MonetaryCurrencyType>(TypeOfCurrencies.Diamonds.ToString()).AddValue(1000);
				});
				_cheatButton.SetActive(false);
			}

			// Offset is written before Commit so that the committed anchor uses the new x.
			_diamondsAnchor.Offset = new Vector2(X_ANCHOR_FOR_DIAMONDS_INDICATOR, _diamondsAnchor.Offset.y);
			_diamondsAnchor.Commit();
		}

		public override void OnStart() { }

		private void ShowSettings()
		{
			GameObject settingsView = ViewLoader.Instance.LoadView(ViewsNames.SettingsView);
			LayerManager.Instance.AddLayerOnTop(settingsView);
		}

		private void OpenStore(OpenStoreIntent openStoreIntent, StoreTabs tab)
		{
			StoreView.BeginShowing(new StoreDatapack(tab, openStoreIntent));
		}

		private void OpenReview()
		{
			// remove notification when opened the first time
			if (SaveManagerAdditions.NeedsToInstructReviewButton())
			{
				// The saved flag and the badge are cleared together, so the next Awake also leaves
				// the badge hidden.
				SaveManagerAdditions.SetNeedsToInstructReviewButton(false);
				_reviewNotificationIcon.gameObject.SetActive(false);
			}

			ReviewDialogCreator.ShowReviewDialog(delegate(ReviewChoice? reviewChoice)
			{
				// A null choice or any other answer leaves the button visible for a later try.
				if (reviewChoice == ReviewChoice.Sure)
				{
					_reviewButton.SetActive(false);
				}
			});
		}

		public override bool OnEscapeKeyDown()
		{
			// Escape pushes an exit confirmation popup: No removes only that popup layer, Yes
			// quits the application, and the method returns true once the popup is shown.
			GameObject popupView = ViewLoader.Instance.LoadView(ViewsNames.PopupView);
			LayerManager.Instance.AddLayerOnTop(
					popupView,
					true,
					new PopupDatapack(PopupType.TwoButtons, PopupSizes.Tiny, LocalizationManager.GetText("INTERFACE", "EXIT_CONFIRMATION_MESSAGE"),
							new PopupDatapack.ButtonDefinition(LocalizationManager.GetText("INTERFACE", "NO_TEXT").ToUpperInvariant(), delegate
							{
								LayerManager.Instance.RemoveLayer(popupView);
							}, true),
							new PopupDatapack.ButtonDefinition(LocalizationManager.GetText("INTERFACE", "YES_TEXT").ToUpperInvariant(), delegate
							{
								Application.Quit();
							})
					)
			);
			return true;
		}
	}
}
