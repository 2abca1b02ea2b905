/*
 * Shows the end-of-level screen for a won or lost level and drives its intro, button and exit
 * sequences. OnDataPackReceived sets up stars or skull, textures, skip button and layout, and may
 * hide the advance buttons. OnLayerEffectFinished then starts the star or skull animation.
 * StarsOrSkullAnimationEnded chains one star animation after another, then delivers pending
 * messages, shows an interstitial or reveals the buttons. Skipping waits until both the layer exit
 * and the skull's upward flight have finished, and only then charges or uses the skip package and
 * destroys the view.
 */
#region using

using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using peldador.Utils.LayerSystem;
using peldador.Utils.Animations;
using peldador.Utils.Text;
using peldador.Utils;

using peldador.MedievalToyWars.InterfaceElements;
using peldador.MedievalToyWars.Analytics;
using peldador.MedievalToyWars.Messaging;
using peldador.MedievalToyWars.Finance.Shopping;
using peldador.MedievalToyWars.ChapterDecoration;
using peldador.MedievalToyWars.Ads.Videos;

using peldador.NewToyWars;
using peldador.NewToyWars.Levels;
using peldador.NewToyWars.Finance;
using peldador.NewToyWars.Finance.Shopping;
using peldador.NewToyWars.Loading;
using peldador.NewToyWars.Messaging;
using peldador.NewToyWars.Destroyer;
using peldador.NewToyWars.Attributes;
using peldador.Ads;
using peldador.NewToyWars.Levels.Identification;
using peldador.NewToyWars.Databases;

using peldador.tk2d;
using peldador.tk2d.Animations;


#endregion

namespace peldador.MedievalToyWars.Views
{
	[PoolElementDescriptor("Prefabs/Views/LevelEndedView")]
	[RestrictNumberOfUsedCollections(2)]
	public class LevelEndedView : IInputReceivable
	{
		#region Constants

		/// <summary>
		/// Height given to the red flag background when the skip button is shown; otherwise the
		/// height captured in Awake is used.
		/// </summary>
		private const float RED_FLAG_BACKGROUND_SKIP_HEIGHT = 220f;

		#endregion
		
		#region Serializable Fields

		#region Buttons

		[SerializeField]
		private GameObject _retryButton;
		[SerializeField]
		private GameObject _mapButton;
		[SerializeField]
		private tk2dBaseSprite _mapSprite;
		[SerializeField]
		private GameObject _nextLevelButton;
		[SerializeField]
		private tk2dBaseSprite _skipDiamond;
		[SerializeField]
		private tk2dTextMesh _skipPriceText;
		[SerializeField]
		private tk2dBaseSprite _skipVideoIcon;
		[SerializeField]
		private GameObject _skipButton;

		#endregion

		#region Backgrounds

		[SerializeField]
		private GameObject _blueFlagBackground;
		[SerializeField]
		private tk2dSlicedSprite _redFlagBackground;

		[SerializeField]
		private tk2dSlicedSprite _auraBackground;

		#endregion

		#region Icons

		[SerializeField]
		private tk2dBaseSprite _middleStar;
		[SerializeField]
		private tk2dBaseSprite _leftStar;
		[SerializeField]
		private tk2dBaseSprite _rightStar;
		[SerializeField]
		private tk2dBaseSprite _skull;

		[SerializeField]
		private tk2dTextMesh _levelIdentifierTextMesh;

		[SerializeField]
		private tk2dBaseSprite _mark;

		[SerializeField]
		private tk2dTextMesh _numberOfStarsTextMesh;

		[SerializeField]
		private MultiplePositionsSetter _starsPositionSetter;
		[SerializeField]
		private MultiplePositionsSetter _buttonsPositionSetter;
		[SerializeField]
		private MultiplePositionsSetter _flagContainerPositionSetter;
		[SerializeField]
		private MultiplePositionsSetter _skullPositionSetter;

		[SerializeField]
		private tk2dBaseSprite _coinBackground;

		[SerializeField]
		private ShinningCoin _shinningCoin;

		#endregion

		#endregion

		#region Private Fields

		/// <summary>
		/// Advance buttons hidden by OnDataPackReceived; ShowHiddenAdvanceButtons reactivates and
		/// scales in exactly this list.
		/// </summary>
		private List<GameObject> mButtons = new List<GameObject>();

		private bool mHasWon;
		private bool mNeedsToShowReward;
		private bool mNeedsToShowInterstitial;
		/// <summary>
		/// True while the buttons in mButtons are inactive; it blocks the escape key and makes
		/// ShowHiddenAdvanceButtons run only once.
		/// </summary>
		private bool mAdvanceButtonsHidden;
		/// <summary>
		/// Set by the skip action and consumed in EvaluateExit, so the skip is charged only after
		/// the exit sequence ends.
		/// </summary>
		private bool mWillSkip;
		/// <summary>
		/// Together with mLayerExited, EvaluateExit needs both to be true before it destroys the
		/// view.
		/// </summary>
		private bool mSkullExited;
		private bool mLayerExited;
		private bool mShowedSkipButton;

		private LevelIdentification mCurrentLevelIdentification;

		/// <summary>
		/// Stars still waiting for their scale animation; RunScaleAnimationForFirstStar removes one
		/// from the front on each call.
		/// </summary>
		private List<tk2dBaseSprite> mStars;

		/// <summary>
		/// Star count at setup, kept so the sound index can be worked out as stars are consumed.
		/// </summary>
		private int mTotalNumberOfStars;

		private Vector3 mTopSkullPosition;
		private Vector3 mBottomSkullPosition;

		private LevelIdentification mNextLevelIdentification;

		private BaseObjectDestroyMethod mDestroyMethod;

		private tk2dSpriteCollectionData mGuiElementsSpriteCollection;

		/// <summary>
		/// Captured once in Awake, before any skip-height change, so the height can be restored
		/// when no skip button is shown.
		/// </summary>
		private float mRedFlagBackgroundOriginalHeight;

		private SkipButtonMode mSkipMode;

		#endregion
		
		#region Properties

		public bool HasWon
		{
			get { return mHasWon; }
		}

		#endregion
		
		#region Logic

		#region Initializers

		private void Awake()
		{
			// The first callback of each registration is left empty; the second holds the action.
			// On retry, a win clears all retry counters, a loss counts one more retry for this
			// level, and the current scene reloads.
			RegisterButtonAction(_retryButton.name, (button) => { }, (button) =>
			{
				Close(false);
				
				if (mHasWon)
				{
					RetryCounters.LevelRetryCounter.ClearAllCounters();
				}
				else
				{
					RetryCounters.CountOnLevelRetry(mCurrentLevelIdentification);
				}

				LoadingManager.LoadAnotherScene(Application.loadedLevelName);
			});

			RegisterButtonAction(_mapButton.name, (button) => { }, (button) =>
			{
				GoToMap();
			});

			RegisterButtonAction(_nextLevelButton.name, (button) => { }, (button) =>
			{
				RetryCounters.LevelRetryCounter.ClearAllCounters();
				Close(false);
				PlayNextLevel();
			});
			
			RegisterButtonAction(_skipButton.name, (button) => { }, (button) => 
			{
				SkipOnClick();
			});
			
			// Kept from the prefab's aura sprite before SetChapterDependentTextures can swap the
			// aura to a chapter collection, so won_mark and gradiente_gameover can still be looked
			// up there.
			mGuiElementsSpriteCollection = _auraBackground.Collection;
			
			mDestroyMethod = GetComponent<BaseObjectDestroyMethod>();

			// Unsubscribed in OnDestroy; when queued messages finish, the hidden buttons appear.
			LevelEndedMessageCentral.Instance.OnFinishedDeliveringMessages += OnFinishedDeliveringMessages;

			mRedFlagBackgroundOriginalHeight = _redFlagBackground.dimensions.y;
			
			// The diamond price is rounded to a whole number for display, e.g. 4.6 becomes 5, and
			// written once into the skip price text.
			int diamondPriceAmount = Mathf.RoundToInt(ShoppingManagerExtensions.GetPriceInDiamonds(ShopPackages.Skip.ToString()).Amount);
			new Tk2dTextMeshContainer(_skipPriceText).FormatTextMeshFollowingTemplate(diamondPriceAmount.ToString(), true);
		}

		public override void OnStart()
		{
		}

		#endregion
		
		#region Event Receivers

		private void GoToMap()
		{
			RetryCounters.LevelRetryCounter.ClearAllCounters();
			Close(false);
			LoadingManager.LoadAnotherScene(Scenes.Map.ToString());
		}

		private void OnFinishedDeliveringMessages(BaseMessageCentral messageCentral)
		{
			ShowHiddenAdvanceButtons();
		}

		#endregion

		#region Auxiliar Methods

		/// <summary>
		/// Diamonds mode checks only affordability here, and the purchase happens later in Skip.
		/// Video mode skips only when the video result reports success, and any other result leaves
		/// the screen unchanged.
		/// </summary>
		private void SkipOnClick()
		{
			Action skipAction = () =>
			{
				mWillSkip = true;
				Close(true);
			};

			if (mSkipMode == SkipButtonMode.Diamonds)
			{
				var packageName = ShopPackages.Skip.ToString();
				var canBuy = ShoppingManager.CanBuy(packageName, TypeOfCurrencies.Diamonds.ToString());
				if (canBuy)
				{
					skipAction.Invoke();
				}
				else
				{
					ShoppingManagerExtensions.ShowDefaultCantBuyMessage();
				}
			}
			else if (mSkipMode == SkipButtonMode.Video)
			{
				AdsManager.TryShowVideo(VideoScenario.Skip, (result, provider) =>
				{
					if (result.Success)
					{
						skipAction.Invoke();
					}
				});
			}
		}

		/// <summary>
		/// Called from EvaluateExit after the view is destroyed. It buys the skip package with
		/// diamonds, or uses it in video mode, then logs that the level was skipped.
		/// </summary>
		private void Skip()
		{
			var packageName = ShopPackages.Skip.ToString();
			switch (mSkipMode)
			{
				case SkipButtonMode.Diamonds:
					ShoppingManager.Buy(packageName, TypeOfCurrencies.Diamonds.ToString());
					break;
				case SkipButtonMode.Video:
					ShoppingManager.Use(packageName);
					break;
			}
			
			AnalyticsController.LogEventWithParameters(Events.ShowedSkipLevelButton.CreateFromSkippedLevel(mCurrentLevelIdentification, mSkipMode));
		}

		/// <summary>
		/// Skipping removes the layer without a fade and flies the skull up; EvaluateExit finishes
		/// once both are done. Otherwise the layer goes instantly and the view is destroyed, and a
		/// shown but unused skip button is logged.
		/// </summary>
		private void Close(bool skipping)
		{
			if (skipping)
			{
				LayerManager.Instance.RemoveLayer(gameObject, showFade: false);
				RunSkullAnimation(true);
			}
			else
			{
				LayerManager.Instance.RemoveLayerInstantly(gameObject);
				mDestroyMethod.Destroy();
				
				if (mShowedSkipButton)
				{
					AnalyticsController.LogEventWithParameters(Events.ShowedSkipLevelButton.CreateWithoutSkip(mCurrentLevelIdentification));
				}
			}
		}

		private void SetNumberOfStarsCollected()
		{
			ChapterCurrencyType ccy = CurrencyManager.Instance.GetCurrencyFromChapter(mCurrentLevelIdentification);			
			// Shows the chapter currency as value/limit, e.g. "7/30".
			_numberOfStarsTextMesh.text = string.Format("{0}/{1}", ccy.GetValue(), ccy.Limit);
		}

		/// <summary>
		/// Re-points stars, skull and red flag to the chapter's gameplay collection, keeping their
		/// current sprite names. Aura and mark take opposite collections: on a win the aura uses
		/// the chapter collection and the mark the GUI collection, and on a loss the reverse.
		/// </summary>
		private void SetChapterDependentTextures()
		{
			_coinBackground.SetSprite(ChapterDataRetriever.GetCoinBackgroundName(mCurrentLevelIdentification));

			_shinningCoin.ChapterId = mCurrentLevelIdentification;
			
			tk2dSpriteCollectionData collection = GameplayTextureLoader.GetGameplayTextureCollection(mCurrentLevelIdentification);

			_middleStar.SetSprite(collection, _middleStar.CurrentSprite.name);
			_leftStar.SetSprite(collection, _leftStar.CurrentSprite.name);
			_rightStar.SetSprite(collection, _rightStar.CurrentSprite.name);
			_skull.SetSprite(collection, _skull.CurrentSprite.name);

			_redFlagBackground.SetSprite(collection, _redFlagBackground.CurrentSprite.name);
			Bounds redFlagBackgroundBounds = _redFlagBackground.GetRealBounds();
			// The width follows the real bounds of the newly set sprite, while the height stays as
			// OnDataPackReceived set it.
			_redFlagBackground.dimensions = new Vector2(redFlagBackgroundBounds.size.x, _redFlagBackground.dimensions.y);
			
			_auraBackground.SetSprite(mHasWon ? collection : mGuiElementsSpriteCollection, mHasWon ? "gradiente_gamwin" : "gradiente_gameover");
		
			_mark.SetSprite(mHasWon ? mGuiElementsSpriteCollection : collection, mHasWon ? "won_mark" : "lost_mark");
		}
		
		private void PlayNextLevel()
		{
			LoadingManager.LoadAnotherScene(LevelNameProcessor.GetSceneNameOfLevel(mNextLevelIdentification), () => 
			{
				SoundController.PlayGameStart();
			});
		}    
		
		private void RunScaleAnimationForFirstStar()
		{
			Tk2dSpriteScaleAnimation starAni = new Tk2dSpriteScaleAnimation(GameConstants.TIME_AND_SCALE_FOR_STARS_IN_GAME_OVER.GetTimes(),
				GameConstants.TIME_AND_SCALE_FOR_STARS_IN_GAME_OVER.GetScales(), 
				GameConstants.TIME_AND_SCALE_FOR_STARS_IN_GAME_OVER.GetFirstScale());
			
			starAni.AnimationEnded += StarsOrSkullAnimationEnded;
			
			tk2dBaseSprite star = mStars.First();
		
			// The sound index counts up from 1: with three stars, Count is 3, 2 and 1 on
			// successive calls, giving 1, 2 and 3.
			SoundController.PlayStarSound(mTotalNumberOfStars - mStars.Count + 1);
			
			// Removing the star before starting the animation means Count is already lower when
			// the end callback checks for more stars.
			mStars.RemoveAt(0);
			
			CodeAnimationManager.Instance.ActivateAnimation(starAni, new[] { star });
		}
		
		/// <summary>
		/// Entering from the top uses times 0.3 and 0.4: the skull dips 0.03 below its resting
		/// place, then settles back. Removing uses a single 0.4 step from the bottom up to the top
		/// position, so times and positions always have matching lengths.
		/// </summary>
		private void RunSkullAnimation(bool removing)
		{
			List<float> times = new List<float>();
			
			if (!removing)
			{
				times.Add(0.3f);
			}
			
			times.Add(0.4f);
			
			List<ValueType> positions = new List<ValueType>();
			
			if (removing)
			{
				positions.Add(mTopSkullPosition);
			}
			else
			{
				positions.Add(new Vector3(mBottomSkullPosition.x, mBottomSkullPosition.y - 0.03f, mBottomSkullPosition.z));
				positions.Add(mBottomSkullPosition);
			}
			
			Vector3 firstPosition = removing ? mBottomSkullPosition : mTopSkullPosition;
			
			var skullAnimation = new GameobjectLocalPositionAnimation(times.ToArray(),
				positions.ToArray(),
				firstPosition);
			skullAnimation.AnimationEnded += StarsOrSkullAnimationEnded;
			CodeAnimationManager.Instance.ActivateAnimation(skullAnimation, _skull.gameObject);
		}

		/// <summary>
		/// Unsubscribing first stops a reused animation object from calling this twice. While
		/// skipping, the skull's arrival marks its exit. On a win, the next star is animated until
		/// the list is empty, after which messages, interstitial or buttons follow.
		/// </summary>
		private void StarsOrSkullAnimationEnded(object sender, AbstractCodeAnimation.AnimationEndedEventArgs e)
		{
			e.Animation.AnimationEnded -= StarsOrSkullAnimationEnded;
			
			if (mWillSkip)
			{
				mSkullExited = true;
				EvaluateExit();
			}
			
			if (mHasWon)
			{
				if (mStars.Count > 0)
				{
					RunScaleAnimationForFirstStar();
				}
				else
				{
					TryDeliverAllEndgameMessagesOrShowReward();
				}
			}
			else
			{
				TryDeliverAllEndgameMessagesOrShowReward();
			}
		}

		/// <summary>
		/// Messages take priority; their end triggers OnFinishedDeliveringMessages. Without
		/// messages, a planned interstitial is shown once, and the flag is cleared first so it
		/// can't repeat.
		/// </summary>
		private void TryDeliverAllEndgameMessagesOrShowReward()
		{
			if (LevelEndedMessageCentral.Instance.HasMessages)
			{
				LevelEndedMessageCentral.Instance.DeliverAllMessagesAndClear();
			}
			else if (mNeedsToShowInterstitial)
			{
				// The planned interstitial shows first; the buttons appear when it closes.
				mNeedsToShowInterstitial = false;
				AdsManager.ShowInterstitial(ShowHiddenAdvanceButtons);
			}
			else
			{
				ShowHiddenAdvanceButtons();
			}
		}
		
		private void ShowHiddenAdvanceButtons()
		{
			if(mAdvanceButtonsHidden)
			{
				mButtons.ForEach(button => button.SetActive(true));
				
				var appearAnimation = new GameobjectAbsoluteScaleAnimation(GameConstants.TIME_AND_SCALE_FOR_BUTTONS_IN_GAME_OVER.GetTimes(), 
				GameConstants.TIME_AND_SCALE_FOR_BUTTONS_IN_GAME_OVER.GetScales(), 
				GameConstants.TIME_AND_SCALE_FOR_BUTTONS_IN_GAME_OVER.GetFirstScale());
				CodeAnimationManager.Instance.ActivateAnimation(appearAnimation, mButtons.ToArray());
				mAdvanceButtonsHidden = false;
			}
		}

		/// <summary>
		/// Runs from both the layer-exit and skull-exit paths, and acts only on whichever call
		/// comes second. The skull returns to its resting spot, and mWillSkip is cleared before
		/// Skip so the charge happens once.
		/// </summary>
		private void EvaluateExit()
		{
			if (mLayerExited && mSkullExited)
			{
				_skull.transform.localPosition = mBottomSkullPosition;
				mDestroyMethod.Destroy();
				
				if (mWillSkip)
				{
					mWillSkip = false;
					Skip();
				}
			}
		}
		
		#endregion

		#region Listenable Implementation

		public override void OnDataPackReceived(object dataPack)
		{
            // Resets the per-showing flags before anything reads them.
            var levelEndedDatapack = (LevelEndedDatapack) dataPack;
			mLayerExited = false;
			mWillSkip = false;
			mHasWon = levelEndedDatapack.Won;
			mCurrentLevelIdentification = levelEndedDatapack.LevelIdentification;

			var state = LevelStateManager.GetLevelState(mCurrentLevelIdentification);
			
			// The skip button needs a loss on a level below Completed and a reached skip counter.
			// This check passes consumeAdvance: false, while the interstitial check below uses the
			// default.
			mShowedSkipButton = !mHasWon && state.LevelState < LevelStates.Completed
				&& RetryCounters.LevelRetryCounter.IsCounterReached("SKIP_COUNTER", consumeAdvance: false);

			_skullPositionSetter.SetPositionsOfGroup((mShowedSkipButton ? FlagContainerPositions.WithSkipButton : FlagContainerPositions.WithoutSkipButton).ToString());
			_flagContainerPositionSetter.SetPositionsOfGroup((mShowedSkipButton ? FlagContainerPositions.WithSkipButton : FlagContainerPositions.WithoutSkipButton).ToString());

			_skipButton.SetActive(mShowedSkipButton);
			if (mShowedSkipButton)
			{
				// Diamonds is always chosen here, so the diamond icon and price show and the video
				// icon is hidden.
				mSkipMode = SkipButtonMode.Diamonds;
				_skipDiamond.gameObject.SetActive(mSkipMode == SkipButtonMode.Diamonds);
				_skipPriceText.gameObject.SetActive(mSkipMode == SkipButtonMode.Diamonds);
				_skipVideoIcon.gameObject.SetActive(mSkipMode == SkipButtonMode.Video);
			}
			
			if (!mHasWon)
			{
				_redFlagBackground.dimensions = new Vector2(_redFlagBackground.dimensions.x, mShowedSkipButton ? RED_FLAG_BACKGROUND_SKIP_HEIGHT : mRedFlagBackgroundOriginalHeight);
			}
			
			SetChapterDependentTextures();
			
			mNextLevelIdentification = levelEndedDatapack.NextLevelToGo;
			
			var chapter = ChaptersDatabase.GetChapter(mCurrentLevelIdentification);
			// The level's label number is its index in the chapter list plus one, e.g. index 2
			// shows as level 3.
			int idx = chapter.GetAllLevels().IndexOf(mCurrentLevelIdentification);
			
			_levelIdentifierTextMesh.text = LocalizationManager.GetText("INTERFACE", "LEVEL_NAME_TEXT").ToUpperInvariant() + " " + (idx + 1);
				
			if (mHasWon)
			{
				_levelIdentifierTextMesh.color = GameConstants.WON_LEVEL_MARK_COLOR;
			}
			else
			{
				// Loss colours are indexed by the chapter id.
				_levelIdentifierTextMesh.color = GameConstants.LOST_LEVEL_MARK_COLORS[mCurrentLevelIdentification.ChapterId];
			}
			
			SetNumberOfStarsCollected();

			_blueFlagBackground.SetActive(mHasWon);
			_redFlagBackground.gameObject.SetActive(!mHasWon);
			_skull.gameObject.SetActive(!mHasWon);
			_leftStar.gameObject.SetActive(false);
			_rightStar.gameObject.SetActive(false);
			_middleStar.gameObject.SetActive(false);
			
			mNeedsToShowInterstitial = false;
			mNeedsToShowReward = false;
			// Interstitial and reward are planned only when no messages are queued. The
			// interstitial also needs a loss and a reached counter. Availability CanShow plans it,
			// NoInterstitialCached only logs an event, and any other result does nothing.
			if (!LevelEndedMessageCentral.Instance.HasMessages)
			{
				if (!mHasWon && RetryCounters.LevelRetryCounter.IsCounterReached("INTERSTITIAL_COUNTER"))
				{
					InterstitialVerificationResult result = AdsManager.IsInterstitialAndInternetAvailable();
					if (result == InterstitialVerificationResult.CanShow)
					{
						mNeedsToShowInterstitial = true;
					}
					else if (result == InterstitialVerificationResult.NoInterstitialCached)
					{
						AnalyticsController.LogEventWithParameters(new Events.TimeToShowInterstitial());
					}
				}
				
				mNeedsToShowReward = mHasWon && VideoRewardManager.CanShow();
			}
			
			
			// Setup stars for victory
			
			if (mHasWon)
			{
				mStars = new List<tk2dBaseSprite>();
				// Three stars are queued left, right, then middle, which is the order they
				// animate. Every queued star starts at zero scale and grows in its animation.
				switch (levelEndedDatapack.NumberOfStars)
				{
					case NumberOfStars.One:
						_middleStar.gameObject.SetActive(true);
						mStars.Add(_middleStar.GetComponent<tk2dBaseSprite>());
						_starsPositionSetter.SetPositionsOfGroup(StarsPositionsGroups._1StarWin.ToString());
						break;
					case NumberOfStars.Two:
						_leftStar.gameObject.SetActive(true);
						_rightStar.gameObject.SetActive(true);
						mStars.Add(_leftStar.GetComponent<tk2dBaseSprite>());
						mStars.Add(_rightStar.GetComponent<tk2dBaseSprite>());

						_starsPositionSetter.SetPositionsOfGroup(StarsPositionsGroups._2StarsWin.ToString());
						break;
					case NumberOfStars.Three:
						_leftStar.gameObject.SetActive(true);
						_middleStar.gameObject.SetActive(true);
						_rightStar.gameObject.SetActive(true);
						mStars.Add(_leftStar.GetComponent<tk2dBaseSprite>());
						mStars.Add(_rightStar.GetComponent<tk2dBaseSprite>());
						mStars.Add(_middleStar.GetComponent<tk2dBaseSprite>());
						
						_starsPositionSetter.SetPositionsOfGroup(StarsPositionsGroups._3StarsWin.ToString());
						break;
				}
				
				foreach (var star in mStars)
				{
					star.scale = Vector3.zero;
				}
				
				mTotalNumberOfStars = mStars.Count;
			}
			else
			{
				Vector3 screenSize = camera.GetOrtographicDrawingSize();
				Vector3 skullSize = _skull.gameObject.GetSize();
				
				mBottomSkullPosition = _skull.transform.localPosition;
				// The top position is half the orthographic drawing height plus half the skull
				// height, keeping x and z. For example, a drawing height of 10 and a skull height
				// of 2 give y 6. The skull is moved there now, ready to drop in.
				mTopSkullPosition = new Vector3(_skull.transform.localPosition.x, screenSize.y/2 + (skullSize.y / 2), _skull.transform.localPosition.z);
				
				mSkullExited = false;

				_skull.transform.localPosition = mTopSkullPosition;
			}
			
            // Next level is offered only when a next level exists and no unlock is pending.
            _nextLevelButton.SetActive(mNextLevelIdentification != null && !UnlockAdvisor.IsPending);

			// && binds tighter than ||: the warning sprite shows when an unlock is pending, or
			// when the level is won and there is no next level.
			_mapSprite.SetSprite((int)(UnlockAdvisor.IsPending || mHasWon && mNextLevelIdentification == null ? MapButtonSpriteKeys.UnlockWarning : MapButtonSpriteKeys.Normal));
			
			GameOverButtonsPositionsGroups buttonPositionsGroup = GameOverButtonsPositionsGroups.CanGoToNextLevel;

			// The layout follows the visible buttons: CanGoToNextLevel when next is active,
			// BlockNextLevel when the map shows the warning, otherwise Failed.
			if (_nextLevelButton.activeSelf)
			{
				buttonPositionsGroup = GameOverButtonsPositionsGroups.CanGoToNextLevel;
			}
			else if(_mapSprite.spriteId == (int)MapButtonSpriteKeys.UnlockWarning)
			{
				buttonPositionsGroup = GameOverButtonsPositionsGroups.BlockNextLevel;
			}
			else
			{
				buttonPositionsGroup = GameOverButtonsPositionsGroups.Failed;
			}
			
			_buttonsPositionSetter.SetPositionsOfGroup(buttonPositionsGroup.ToString());
			
			mButtons.Clear();
			
			// The buttons stay hidden while a reward, interstitial or messages are pending. The
			// skip and next buttons join the list only when they are shown, so revealing them
			// later can't activate a button that should stay off.
			mAdvanceButtonsHidden = mNeedsToShowReward || mNeedsToShowInterstitial || LevelEndedMessageCentral.Instance.HasMessages;
			
			if (mAdvanceButtonsHidden)
			{
				if (mShowedSkipButton)
				{
					mButtons.Add(_skipButton);
				}
				mButtons.Add(_retryButton);
				mButtons.Add(_mapButton);
			
				if (_nextLevelButton.activeSelf)
				{
					mButtons.Add(_nextLevelButton);
				}
				
				mButtons.ForEach(button => button.SetActive(false));
			}
			
			SoundController.PlayGameEndedSound(mHasWon);
		}

		/// <summary>
		/// Escape goes to the map only once the buttons are visible, and it is reported as handled
		/// in either case.
		/// </summary>
		public override bool OnEscapeKeyDown()
		{
			if (!mAdvanceButtonsHidden)
			{
				GoToMap();
			}

			return true;
		}

		/// <summary>
		/// The entering effect starts the first star on a win or drops the skull on a loss. The
		/// removing effect marks the layer as exited for EvaluateExit.
		/// </summary>
		public override void OnLayerEffectFinished(bool removing)
		{
			if (removing)
			{
				mLayerExited = true;
				EvaluateExit();
			}
			else
			{
				if (mHasWon)
				{
					RunScaleAnimationForFirstStar();
				}
				else
				{
					RunSkullAnimation(false);
				}
			}
		}

		private void OnDestroy()
		{
			LevelEndedMessageCentral.Instance.OnFinishedDeliveringMessages -= OnFinishedDeliveringMessages;
		}

		#endregion
		
		#endregion
	}
}
