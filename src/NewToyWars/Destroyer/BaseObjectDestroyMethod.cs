using UnityEngine;

namespace peldador.NewToyWars.Destroyer
{
    /// <summary>How an object is done away with when its own code asks for it.</summary>
    public abstract class BaseObjectDestroyMethod : MonoBehaviour
    {
        public abstract void Destroy();
    }
}
