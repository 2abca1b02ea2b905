using UnityEngine;

namespace peldador.Utils
{
    public static class CameraExtensions
    {
        /// <summary>The full world size the orthographic camera shows.</summary>
        public static Vector3 GetOrtographicDrawingSize(this Camera camera)
        {
            return new Vector3(2f * camera.orthographicSize * Screen.width / Screen.height, 2f * camera.orthographicSize, 0);
        }
    }
}
