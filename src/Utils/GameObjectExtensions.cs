/*
 * Measures a GameObject by joining the bounds of its tk2d sprites and text meshes, on the object
 * alone or with its children too, and returns the size of the joined box, or zero when it has
 * neither.
 */
using UnityEngine;

namespace peldador.Utils
{
    public static class GameObjectExtensions
    {
        /// <summary>The world size of its sprites and texts.</summary>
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
                // Each part's bounds are moved by the part's world position so all parts share one
                // frame before they are joined; rotation and scale are not applied here.
                bounds.center += part.transform.position;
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
