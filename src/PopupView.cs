/*
 * Shows a modal message popup that grows its sliced background to fit the text and any subviews,
 * places up to three buttons along its bottom edge, puts the close button at the top-right corner
 * and sets the king sprite against the left side. OnDataPackReceived does the full layout from a
 * PopupDatapack. SetText later redoes only the height and uses mUsedButtons to keep each button
 * the same distance below the bottom edge. Physics is paused in OnStart and resumed once removal
 * starts; when removal finishes, the close callback runs and then each added subview's OnClose.
 * The close button can be revealed after a delay through GameTimeScheduler, and that pending
 * reveal is cancelled when the button is shown directly or the object is destroyed.
 */
using peldador.tk2d;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Pause;
using peldador.Utils.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace peldador.MedievalToyWars.Views
{
    public class PopupView : IInputReceivable
    {
        [SerializeField]
        private GameObject _closeButton;

        [SerializeField]
        private tk2dTextMesh _text;

        [SerializeField]
        private tk2dSlicedSprite _popupBackground;

        [SerializeField]
        private tk2dBaseSprite _king;

        [SerializeField]
        private PopupButton[] _buttons;

        /// <summary>
        /// Filled only by AddSubview; each entry gets OnClose after the layer's removal effect
        /// finishes.
        /// </summary>
        private readonly List<PopupDatapack.Subview> mAddedSubviews = new List<PopupDatapack.Subview>();

        /// <summary>
        /// Stays null until a two- or three-button datapack is laid out, so SetText moves no
        /// buttons for simple messages.
        /// </summary>
        private PopupButton[] mUsedButtons;
        private Action mOnCloseAction;
        /// <summary>
        /// Taken from the button definition flagged RespondsBackButton; if several are flagged, the
        /// highest index wins because the loop runs upward. When set, Escape runs it instead of
        /// closing.
        /// </summary>
        private Action mBackButtonAction;

        public string Text
        {
            get
            {
                return _text.text;
            }
            set
            {
                SetText(value);
            }
        }

        private void Awake()
        {
            // Only the second callback does anything; it closes the popup.
            RegisterButtonAction(_closeButton.name, (i) => { }, (i) => { Close(); });
        }

        public override void OnStart()
        {
            PhysicsPauseManager.Instance.Pause();
        }

        /// <summary>
        /// Showing the button cancels any timed reveal still pending. Hiding it leaves a scheduled
        /// reveal in place, so the button can still appear later.
        /// </summary>
        public void SetCloseButtonVisibility(bool isVisible)
        {
            if (isVisible)
            {
                GameTimeScheduler.RemoveAll(ShowCloseButton);
            }

            _closeButton.SetActive(isVisible);
        }

        /// <summary>
        /// Existing reveals are cleared before scheduling, so calling this again replaces the
        /// earlier timeout instead of adding another.
        /// </summary>
        public void SetCloseButtonTimeout(float time)
        {
            GameTimeScheduler.RemoveAll(ShowCloseButton);
            GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, ShowCloseButton, 1, time);
        }

        private void ShowCloseButton()
        {
            SetCloseButtonVisibility(true);
        }

        /// <summary>
        /// Keeps the vertical padding around the text constant. The old background height minus the
        /// old text height, which also includes any subview space, is added to the new text height.
        /// Example: background 2.0, text 1.2 gives padding 0.8; new text 1.5 gives background 2.3.
        /// </summary>
        private void SetText(string text)
        {
            Vector3 textSizeBefore = _text.gameObject.GetSize();
            Vector3 backgroundSizeBefore = _popupBackground.gameObject.GetSize();

            _text.text = text;
            // The mesh can then hold the whole string, however long it is.
            _text.maxChars = text.Length;
            // Committing first is needed so the GetSize call below measures the new text and not
            // the old one.
            _text.Commit();

            Vector3 textSizeAfter = _text.gameObject.GetSize();

            float offset = backgroundSizeBefore.y - textSizeBefore.y;
            // Converts the world height to sliced-sprite dimension units by dividing by the
            // sprite's texel height and by the sprite scale.
            float backgroundYDimensionSize = (textSizeAfter.y + offset) / _popupBackground.GetCurrentSpriteDef().texelSize.y / _popupBackground.scale.y;
            _popupBackground.dimensions = new Vector2(_popupBackground.dimensions.x, backgroundYDimensionSize);
            Vector3 backgroundSizeAfter = _popupBackground.gameObject.GetSize();

            // Half the new width and height put the button at the background's top-right corner.
            _closeButton.transform.localPosition = new Vector3(backgroundSizeAfter.x / 2, backgroundSizeAfter.y / 2, _closeButton.transform.localPosition.z);

            if (mUsedButtons != null)
            {
                foreach (PopupButton button in mUsedButtons)
                {
                    // Measures how far the button sits below the old bottom edge (background y
                    // minus half the old height), then applies the same gap below the new edge.
                    // Example: background at 0, old height 2 gives an edge of -1; a button at -1.3
                    // is 0.3 below it; with a new height of 3 the button moves to -1.8.
                    float buttonDistanceToEdge = _popupBackground.transform.localPosition.y - backgroundSizeBefore.y / 2 - button.transform.localPosition.y;
                    float newButtonPosition = _popupBackground.transform.localPosition.y - backgroundSizeAfter.y / 2 - buttonDistanceToEdge;
                    button.transform.localPosition = new Vector3(button.transform.localPosition.x, newButtonPosition, button.transform.localPosition.z);
                }
            }

            UpdateKingPosition(backgroundSizeAfter);
        }

        /// <summary>
        /// Puts the king's centre half its own width past the background's left edge, so the two
        /// edges meet, then moves it 0.12 to the right. The king is also centred vertically.
        /// </summary>
        private void UpdateKingPosition(Vector2 backgroundSize)
        {
            Vector2 kingSize = _king.gameObject.GetSize();
            _king.transform.localPosition = new Vector3(-backgroundSize.x / 2 - kingSize.x / 2 + 0.12f, 0, _king.transform.localPosition.z);
        }

        /// <summary>
        /// The layer callbacks below then resume physics and run the close actions.
        /// </summary>
        private void Close()
        {
            LayerManager.Instance.RemoveLayer(gameObject);
        }

        /// <summary>
        /// Stacks the text and the subview in one column measured upward from its bottom, then
        /// moves both down by half the total so the column is centred on 0. Top puts the text
        /// lowest with the subview above it, and there BeforeMargin only counts toward the total.
        /// Bottom stacks BeforeMargin, the subview, AfterMargin and then the text. Returns the
        /// height added. Example (Top, text 1.0, view 0.5, margins -0.04 and 0.03): the total is
        /// 1.49, the text sits at -0.245, the view at 0.535, and 0.49 is returned.
        /// </summary>
        private float AddSubview(PopupDatapack.Subview subViewData, SubviewPosition position, float textHeight)
        {
            GameObject subView = subViewData.View;
            Vector3 backgroundSizeBefore = subView.GetSize(true);
            // Reparenting makes the local positions below relative to the background.
            subView.transform.parent = _popupBackground.transform;

            float subViewYSize = backgroundSizeBefore.y;

            float viewYPosition = 0f;
            float textYPosition = 0f;
            switch (position)
            {
                case SubviewPosition.Top:
                    textYPosition = textHeight / 2f;
                    viewYPosition = textHeight + subViewData.AfterMargin + subViewYSize / 2f;
                    break;
                case SubviewPosition.Bottom:
                    viewYPosition = subViewData.BeforeMargin + subViewYSize / 2f;
                    textYPosition = subViewData.BeforeMargin + subViewYSize + subViewData.AfterMargin + textHeight / 2f;
                    break;
            }

            float totalYSize = textHeight + subViewYSize + subViewData.BeforeMargin + subViewData.AfterMargin;

            subView.transform.localPosition = new Vector3(0, viewYPosition - totalYSize / 2, subViewData.ZPosition);
            _text.transform.localPosition = new Vector3(_text.transform.localPosition.x, textYPosition - totalYSize / 2, _text.transform.localPosition.z);

            mAddedSubviews.Add(subViewData);

            return subViewYSize + subViewData.BeforeMargin + subViewData.AfterMargin;
        }

        public override void OnDataPackReceived(object dataPack)
        {
            PopupDatapack popupData = (PopupDatapack)dataPack;

            mOnCloseAction = popupData.OnCloseAction;

            Vector3 textSizeBefore = _text.gameObject.GetSize();
            Vector3 backgroundSizeBefore = _popupBackground.gameObject.GetSize();

            var textWidth = popupData.Width;
            // Derives the wrap width from the requested width. Example: dimensions.x 400 and
            // wordWrapWidth 300 give 400 - 150 = 250; Width 350 gives an increment of 100 and a
            // wrap width of 200. The int cast drops any fraction.
            var increment = textWidth - (int)(_popupBackground.dimensions.x - _text.wordWrapWidth / 2);
            var wordWrapWidth = increment * 2;
            var text = popupData.Text;
            
            _text.wordWrapWidth = wordWrapWidth;  
            _text.text = text;
            _text.maxChars = text.Length;
            _text.Commit();

            Vector3 textSizeAfter = _text.gameObject.GetSize();
            
            float backgroundSizeOffset = backgroundSizeBefore.y - textSizeBefore.y;
            float newHeight = textSizeAfter.y + backgroundSizeOffset;
            // Each subview adds its height and margins to the background height worked out from
            // the text padding.
            if (popupData.HasSubview(SubviewPosition.Top))
            {
                float subviewOffset = AddSubview(popupData.GetSubview(SubviewPosition.Top), SubviewPosition.Top, textSizeAfter.y);
                newHeight += subviewOffset;
            }

            if (popupData.HasSubview(SubviewPosition.Bottom))
            {
                float subviewOffset = AddSubview(popupData.GetSubview(SubviewPosition.Bottom), SubviewPosition.Bottom, textSizeAfter.y);
                newHeight += subviewOffset;
            }

            float backgroundYDimensionSize = newHeight / _popupBackground.GetCurrentSpriteDef().texelSize.y / _popupBackground.scale.y;
            // The width is given in dimension units directly; only the height needs converting.
            _popupBackground.dimensions = new Vector2(popupData.Width, backgroundYDimensionSize);

            Vector3 backgroundSizeAfter = _popupBackground.gameObject.GetSize();

            _closeButton.transform.localPosition = new Vector3(backgroundSizeAfter.x / 2, backgroundSizeAfter.y / 2, _closeButton.transform.localPosition.z);

            var popupType = popupData.PopupType;

            // TwoButtons hides only the last button, ThreeButtons hides none, and every other type
            // hides them all. Example: with three buttons, TwoButtons runs the loop only for i =
            // 2.
            if (popupType != PopupType.ThreeButtons)
            {
                for (int i = _buttons.Length - 1; i >= (popupType == PopupType.TwoButtons ? _buttons.Length - 1 : 0); i--)
                {
                    _buttons[i].gameObject.SetActive(false);
                }
            }

            if (popupType == PopupType.TwoButtons || popupType == PopupType.ThreeButtons)
            {
                List<PopupButton> usedButtons = new List<PopupButton>();
                // The first two or three buttons are used, so popupData.Buttons must have at least
                // that many entries.
                for (int i = 0; i < (popupType == PopupType.TwoButtons ? 2 : 3); i++)
                {
                    var button = _buttons[i];
                    usedButtons.Add(button);

                    PopupDatapack.ButtonDefinition buttonDefinition = popupData.Buttons[i];
                    TextMeshFormatter.FormatTextMeshFollowingTemplate(new Tk2dTextMeshContainer(button.TextMesh), buttonDefinition.Title, true);
                    // buttonDefinition is declared inside the loop, so each lambda keeps its own
                    // definition.
                    RegisterButtonAction(button.gameObject.name, (t) => { }, (t) => { buttonDefinition.ActionToDo(); });

                    if (buttonDefinition.RespondsBackButton)
                    {
                        mBackButtonAction = buttonDefinition.ActionToDo;
                    }

                    BoxCollider buttonCollider = button.GetComponent<BoxCollider>();

                    float buttonDistanceToEdge = _popupBackground.transform.localPosition.y - backgroundSizeBefore.y / 2 - button.transform.localPosition.y;
                    float newButtonPosition = _popupBackground.transform.localPosition.y - backgroundSizeAfter.y / 2 - buttonDistanceToEdge;

                    float newButtonHorizontalPosition = 0f;
                    if (popupType == PopupType.TwoButtons)
                    {
                        // Two buttons sit either side of the centre, each half a collider width
                        // plus 0.01 away, with index 0 on the left. Example: a collider 1.0 wide
                        // gives -0.51 and 0.51.
                        newButtonHorizontalPosition = (buttonCollider.size.x / 2 + 0.01f) * (i == 0 ? -1 : 1);
                    }
                    else if (popupType == PopupType.ThreeButtons)
                    {
                        if (i == 1)
                        {
                            newButtonHorizontalPosition = 0;
                        }
                        else
                        {
                            // With three buttons the middle one stays at 0 and the outer ones sit
                            // a full collider width plus 0.01 to each side.
                            newButtonHorizontalPosition = (buttonCollider.size.x + 0.01f) * (i == 0 ? -1 : 1);
                        }
                    }

                    button.transform.localPosition = new Vector3(newButtonHorizontalPosition, newButtonPosition, button.transform.localPosition.z);
                }

                mUsedButtons = usedButtons.ToArray();
            }

            UpdateKingPosition(backgroundSizeAfter);

            // The close button shows only for SimpleMessage; other types stay without it unless a
            // caller shows it or sets a timeout.
            SetCloseButtonVisibility(popupData.PopupType == PopupType.SimpleMessage);
        }

        public override void OnLayerEffectStarted(bool removing)
        {
            // This matches the Pause in OnStart, so physics resumes as soon as the closing effect
            // begins.
            if (removing)
            {
                PhysicsPauseManager.Instance.Resume();
            }
        }

        public override void OnLayerEffectFinished(bool removing)
        {
            if (removing)
            {
                // The close callback runs before the subviews' OnClose calls.
                if (mOnCloseAction != null)
                {
                    mOnCloseAction();
                }

                foreach (PopupDatapack.Subview subview in mAddedSubviews)
                {
                    subview.OnClose();
                }
            }
        }

        /// <summary>
        /// A back-button action takes priority. Otherwise the popup closes only if the close button
        /// is currently active. The method returns true in every case.
        /// </summary>
        public override bool OnEscapeKeyDown()
        {
            if (mBackButtonAction != null)
            {
                mBackButtonAction();
            }
            else if (_closeButton.activeSelf)
            {
                Close();
            }

            return true;
        }

        #region Unity Callbacks

        private void OnDestroy()
        {
            // Cancels a pending timed reveal so it cannot run after the popup is destroyed.
            GameTimeScheduler.RemoveAll(ShowCloseButton);
        }

        #endregion
    }
}
