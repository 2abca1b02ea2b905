/*
 * Describes a popup: its type, width, text, buttons, an optional close callback, and at most one
 * subview for each SubviewPosition. BaseMessageCentral builds one of these for each queued message
 * and passes its own next delivery as the close callback. Check HasSubview before calling
 * GetSubview, because GetSubview throws KeyNotFoundException for a position that was never added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.MedievalToyWars.Views
{
    public enum PopupType
    {
        SimpleMessage,
        TwoButtons,
        ThreeButtons
    }

    /// <summary>The popup's width, in the background's dimensions.</summary>
    public enum PopupSizes
    {
        /// <summary>
        /// The numeric value is the width itself: the constructor casts it to int, so Tiny gives a
        /// Width of 500.
        /// </summary>
        Tiny = 500,
        Medium = 700
    }

    public enum SubviewPosition
    {
        Top,
        Bottom
    }

    public class PopupDatapack
    {
        private readonly Dictionary<SubviewPosition, Subview> mSubviews = new Dictionary<SubviewPosition, Subview>();

        /// <summary>
        /// Buttons-only overload; it forwards with a null close callback.
        /// </summary>
        public PopupDatapack(PopupType type, PopupSizes size, string text, params ButtonDefinition[] buttons)
            : this(type, size, text, null, buttons)
        {
        }

        /// <param name="onCloseAction">Runs once the popup has gone, however it was closed.</param>
        public PopupDatapack(PopupType type, PopupSizes size, string text, Action onCloseAction, params ButtonDefinition[] buttons)
        {
            PopupType = type;
            Width = (int)size;
            Text = text;
            OnCloseAction = onCloseAction;
            // When no buttons are passed, params makes this an empty array, not null.
            Buttons = buttons;
        }

        public PopupType PopupType { get; private set; }

        public int Width { get; private set; }

        public string Text { get; private set; }

        public Action OnCloseAction { get; private set; }

        public ButtonDefinition[] Buttons { get; private set; }

        public bool HasSubview(SubviewPosition position)
        {
            return mSubviews.ContainsKey(position);
        }

        public Subview GetSubview(SubviewPosition position)
        {
            return mSubviews[position];
        }

        public void AddSubview(GameObject view, SubviewPosition position, float zPosition, float beforeMargin, float afterMargin)
        {
            // Assigning by key replaces a subview already at that position instead of throwing, as
            // Add would.
            mSubviews[position] = new Subview { View = view, ZPosition = zPosition, BeforeMargin = beforeMargin, AfterMargin = afterMargin };
        }

        public class ButtonDefinition
        {
            public ButtonDefinition(string title, Action actionToDo, bool respondsBackButton = false)
            {
                Title = title;
                ActionToDo = actionToDo;
                RespondsBackButton = respondsBackButton;
            }

            public string Title { get; private set; }

            public Action ActionToDo { get; private set; }

            public bool RespondsBackButton { get; private set; }
        }

        public class Subview
        {
            /// <summary>
            /// Public fields, filled through the object initializer in AddSubview.
            /// </summary>
            public GameObject View;
            public float ZPosition, BeforeMargin, AfterMargin;

            public void OnClose()
            {
                // Destroys only the subview's object; its entry stays in the datapack's
                // dictionary.
                UnityEngine.Object.Destroy(View);
            }
        }
    }
}
