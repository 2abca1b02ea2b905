/*
 * Shows the king's chat as a layer. The datapack brings the text and a callback, and
 * OnDataPackReceived sets the chat to type that text out. Typing starts only once the layer's
 * entry effect has finished. The chat's own dismiss and the escape key pressed while not typing
 * both run Dismiss, which removes the layer and then calls the stored callback.
 */
using System;
using peldador.MedievalToyWars.InterfaceElements;
using peldador.Utils.LayerSystem;

namespace peldador.MedievalToyWars.Views
{
    public class KingChatDatapack
    {
        public KingChatDatapack(string text, Action onDismissed)
        {
            Text = text;
            OnDismissed = onDismissed;
        }

        public string Text { get; private set; }

        public Action OnDismissed { get; private set; }
    }

    public class KingChatView : BaseKingChatView
    {
        private Action mOnDismissed;

        public override void OnStart()
        {
        }

        public override void OnLayerEffectFinished(bool removing)
        {
            // Runs only on the entry effect, not when the layer is being removed.
            if (!removing)
            {
                KingChat.StartSaying(0.0125f);
            }
        }

        protected override void OnDataPackReceived(object dataPack, KingChat kingChat)
        {
            KingChatDatapack data = (KingChatDatapack)dataPack;
            // Stored because Dismiss runs later, from the chat or from the escape key.
            mOnDismissed = data.OnDismissed;
            kingChat.Initialize(this, KingChatMode.TypingMachine, data.Text, true, Dismiss);
            kingChat.OkPosition = KingChatOkPositions.BottomRight;
        }

        protected override void OnEscapeKeyDownWhenNotTyping()
        {
            Dismiss();
        }

        private void Dismiss()
        {
            // The layer is removed first, so the callback runs after the view is gone.
            LayerManager.Instance.RemoveLayer(gameObject, false);
            mOnDismissed();
        }
    }
}
