using peldador.Utils;
using UnityEngine;

namespace peldador.MedievalToyWars.InterfaceElements
{
    /// <summary>
    /// Keeps the object at its anchor on the visible area of the camera it is seen with (from 0,0 at the
    /// bottom left to 1,1 at the top right) plus Offset. It is placed when it starts; Commit places it again
    /// after a change.
    /// </summary>
    public class AnchoredPositioningBehaviour : MonoBehaviour
    {
        public Vector2 Offset;

        [SerializeField]
        private Vector2 _anchor;

        public void Commit()
        {
            Camera view = GetComponentInParent<Camera>();
            Vector3 size = view.GetOrtographicDrawingSize();
            Vector3 corner = view.transform.position - size * 0.5f;
            transform.position = new Vector3(corner.x + _anchor.x * size.x + Offset.x, corner.y + _anchor.y * size.y + Offset.y, transform.position.z);
        }

        private void Start()
        {
            Commit();
        }
    }
}
