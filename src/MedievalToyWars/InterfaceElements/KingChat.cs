/*
 * A chat bubble that types its text one character at a time. Initialize stores the text and clears
 * the display, but typing stays frozen until StartSaying sets a speed. The OK button first
 * completes the text and, once it is complete, runs the callback.
 */
using System;
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.MedievalToyWars.InterfaceElements
{
    public enum KingChatMode
    {
        TypingMachine
    }

    public enum KingChatOkPositions
    {
        BottomRight
    }

    public class KingChat : MonoBehaviour
    {
        private static readonly Vector3 BOTTOM_RIGHT_OK_POSITION = new Vector3(1.5f, -0.6f, -0.01f);

        [SerializeField]
        private tk2dTextMesh _text;

        [SerializeField]
        private GameObject _okButton;

        private string mText = string.Empty;
        private Action mOnOk;
        /// <summary>
        /// This is float.MaxValue until StartSaying, so Update adds next to nothing and no
        /// character appears.
        /// </summary>
        private float mSecondsPerChar;
        /// <summary>
        /// The count is fractional so slow speeds still advance. The shown length is its whole
        /// part.
        /// </summary>
        private float mTypedChars;

        public GameObject OkButton
        {
            get { return _okButton; }
        }

        public bool IsTyping
        {
            get { return mTypedChars < mText.Length; }
        }

        public KingChatOkPositions OkPosition
        {
            set
            {
                if (value == KingChatOkPositions.BottomRight)
                {
                    _okButton.transform.localPosition = BOTTOM_RIGHT_OK_POSITION;
                }
            }
        }

        /// <summary>The text stays empty until StartSaying.</summary>
        public void Initialize(IInputReceivable owner, KingChatMode mode, string text, bool showOkButton, Action onOk)
        {
            mText = text;
            mOnOk = onOk;
            mTypedChars = 0;
            mSecondsPerChar = float.MaxValue;
            _text.text = string.Empty;
            _okButton.SetActive(showOkButton);
        }

        public void StartSaying(float secondsPerChar)
        {
            mSecondsPerChar = secondsPerChar;
        }

        public void CompleteText()
        {
            mTypedChars = mText.Length;
            _text.text = mText;
        }

        public void OnOkClicked()
        {
            if (IsTyping)
            {
                CompleteText();
            }
            else
            {
                // The callback from Initialize is called directly, so it must not be null once OK
                // can be clicked.
                mOnOk();
            }
        }

        private void Update()
        {
            if (IsTyping)
            {
                // At 0.05 seconds a character and a 1/30 s frame, 0.67 is added per frame, so the
                // second frame shows one character. The clamp stops the count at the text's
                // length.
                mTypedChars = Mathf.Clamp(mTypedChars + Time.deltaTime / mSecondsPerChar, 0, mText.Length);
                _text.text = mText.Substring(0, (int)mTypedChars);
            }
        }
    }
}
