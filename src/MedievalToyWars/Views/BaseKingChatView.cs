/*
 * A base view with a king chat. The chat is made from its prefab on first use and parented to the
 * view. When a data pack arrives, the subclass sets up the chat before the OK button is wired to
 * it. Escape completes any typing first and only then reaches the subclass, and is always reported
 * as handled.
 */
using peldador.MedievalToyWars.InterfaceElements;
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.MedievalToyWars.Views
{
    public abstract class BaseKingChatView : IInputReceivable
    {
        private KingChat mKingChat;

        protected KingChat KingChat
        {
            get
            {
                if (mKingChat == null)
                {
                    mKingChat = Instantiate(Resources.Load<GameObject>("Prefabs/KingChat")).GetComponent<KingChat>();
                    mKingChat.transform.parent = transform;
                }

                return mKingChat;
            }
        }

        public override void OnDataPackReceived(object dataPack)
        {
            OnDataPackReceived(dataPack, KingChat);
            RegisterButtonAction(KingChat.OkButton.name, i => { }, i => KingChat.OnOkClicked());
        }

        public override bool OnEscapeKeyDown()
        {
            if (KingChat.IsTyping)
            {
                KingChat.CompleteText();
            }
            else
            {
                OnEscapeKeyDownWhenNotTyping();
            }

            return true;
        }

        protected abstract void OnDataPackReceived(object dataPack, KingChat kingChat);

        protected abstract void OnEscapeKeyDownWhenNotTyping();
    }
}
