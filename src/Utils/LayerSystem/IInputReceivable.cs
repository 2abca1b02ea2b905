/*
 * Base class for layers. A layer registers actions under button names, and OnTouch tests the world
 * point of a touch against each BoxCollider below the layer whose object carries a registered
 * name. The first hit consumes the touch: Began runs the press action, Ended the click action, and
 * Moved runs nothing but still consumes. The other virtual hooks are the calls LayerManager makes
 * while adding and removing the layer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    /// <summary>A layer: a touch on a button (a BoxCollider) runs its press action as it begins, its click action as it ends.</summary>
    public abstract class IInputReceivable : MonoBehaviour
    {
        /// <summary>
        /// Index 0 is the press action and index 1 the click action; registering a name again
        /// replaces both.
        /// </summary>
        private readonly Dictionary<string, Action<GameObject>[]> mButtonActions = new Dictionary<string, Action<GameObject>[]>();

        public abstract void OnStart();

        public virtual bool OnEscapeKeyDown()
        {
            // False means the key was not handled; LayerManager ignores the result.
            return false;
        }

        public virtual void OnDataPackReceived(object dataPack)
        {
        }

        public virtual void OnLayerEffectStarted(bool removing)
        {
        }

        public virtual void OnLayerEffectFinished(bool removing)
        {
        }

        /// <summary>Consumed when it hits one of this layer's buttons.</summary>
        public virtual bool OnTouch(Vector3 screenPosition, InputManager.TouchPhases touchPhase, int fingerId)
        {
            // By default only active objects are searched, and the first matching collider in
            // hierarchy order wins when buttons overlap.
            foreach (BoxCollider button in GetComponentsInChildren<BoxCollider>())
            {
                Action<GameObject>[] actions;
                // The screen point is converted through the camera on this layer's object and
                // tested against the collider's axis-aligned world bounds.
                if (mButtonActions.TryGetValue(button.name, out actions) && button.bounds.Contains(camera.ScreenToWorldPoint(screenPosition)))
                {
                    if (touchPhase != InputManager.TouchPhases.Moved)
                    {
                        // Press and click are not linked: an Ended over a button clicks it even if
                        // the touch began elsewhere.
                        actions[touchPhase == InputManager.TouchPhases.Began ? 0 : 1](button.gameObject);
                    }

                    return true;
                }
            }

            return false;
        }

        protected void RegisterButtonAction(string buttonName, Action<GameObject> onPress, Action<GameObject> onClick)
        {
            mButtonActions[buttonName] = new[] { onPress, onClick };
        }
    }
}
