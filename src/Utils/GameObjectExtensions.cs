using UnityEngine;

namespace peldador.Utils
{
    public static class GameObjectExtensions
    {
        /// <summary>The world size of what the object shows (its sprites and texts), with its children's when asked.</summary>
        public static Vector3 GetSize(this GameObject gameObject, bool includeChildren = false)
        {
            Bounds? total = null;
            foreach (Component part in includeChildren ? gameObject.GetComponentsInChildren<Component>() : gameObject.GetComponents<Component>())
            {
                tk2dBaseSprite sprite = part as tk2dBaseSprite;
                tk2dTextMesh text = part as tk2dTextMesh;
                if (sprite == null && text == null)
                {
                    continue;
                }

                Bounds bounds = sprite != null ? sprite.GetBounds() : text.GetBounds();
                bounds.center = bounds.center + part.transform.position;
                if (total.HasValue)
                {
                    bounds.Encapsulate(total.Value);
                }

                total = bounds;
            }

            return total.HasValue ? total.Value.size : Vector3.zero;
        }
    }
}
