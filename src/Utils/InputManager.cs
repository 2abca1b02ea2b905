/*
 * Turns the first touch of each frame into Began, Moved or Ended, with Canceled counted as Ended
 * and Stationary as Moved, and forwards it, along with the Escape key, to LayerManager.
 */
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.Utils
{
    /// <summary>Reads the engine's input each frame and hands touches and the back key to the layers.</summary>
    public class InputManager : MonoBehaviour
    {
        public enum TouchPhases
        {
            Began,
            Moved,
            Ended
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                LayerManager.Instance.OnEscapeKeyDown();
            }

            if (Input.touchCount > 0)
            {
                // Only the first touch is read; other fingers are ignored.
                Touch touch = Input.GetTouch(0);
                TouchPhases phase = touch.phase == TouchPhase.Began ? TouchPhases.Began
                    : touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled ? TouchPhases.Ended : TouchPhases.Moved;
                LayerManager.Instance.OnTouch(touch.position, phase, touch.fingerId);
            }
        }
    }
}
