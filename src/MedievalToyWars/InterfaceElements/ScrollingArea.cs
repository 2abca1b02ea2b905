using UnityEngine;

namespace peldador.MedievalToyWars.InterfaceElements
{
    /// <summary>The content a drag scrolls: it moves under a fixed camera.</summary>
    public class ScrollingArea : MonoBehaviour
    {
    }
}
