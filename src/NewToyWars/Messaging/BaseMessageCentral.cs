/*
 * Queues text messages and shows them one popup at a time. Each popup's close callback is
 * DeliverNext, so closing one popup shows the next, and an empty queue ends delivery and raises
 * the finished event. While popups are showing, mDelivering makes another
 * DeliverAllMessagesAndClear call do nothing.
 */
using System;
using System.Collections.Generic;
using peldador.MedievalToyWars.Views;
using peldador.Utils.LayerSystem;

namespace peldador.NewToyWars.Messaging
{
    public abstract class BaseMessageCentral
    {
        private readonly Queue<string> mMessages = new Queue<string>();
        private bool mDelivering;

        public event Action<BaseMessageCentral> OnStartedDeliveringMessages;

        public event Action<BaseMessageCentral> OnFinishedDeliveringMessages;

        public bool HasMessages
        {
            get { return mMessages.Count > 0; }
        }

        public void QueueMessage(string text)
        {
            // A message queued during delivery is shown in the same run, because DeliverNext reads
            // the queue again at each close.
            mMessages.Enqueue(text);
        }

        public void DeliverAllMessagesAndClear()
        {
            if (mDelivering)
            {
                return;
            }

            mDelivering = true;
            if (OnStartedDeliveringMessages != null)
            {
                OnStartedDeliveringMessages(this);
            }

            DeliverNext();
        }

        private void DeliverNext()
        {
            // If the queue is already empty when delivery starts, the started and finished events
            // fire back to back.
            if (mMessages.Count == 0)
            {
                mDelivering = false;
                if (OnFinishedDeliveringMessages != null)
                {
                    OnFinishedDeliveringMessages(this);
                }

                return;
            }

            LayerManager.Instance.AddLayerOnTop(ViewLoader.Instance.LoadView(ViewsNames.PopupView), true, new PopupDatapack(PopupType.SimpleMessage, PopupSizes.Tiny, mMessages.Dequeue(), DeliverNext));
        }
    }
}
