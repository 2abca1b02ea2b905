using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    /// <summary>An input layer made in code, on an empty object of its own.</summary>
    public class DynamicInputReceivable : IInputReceivable
    {
        public static DynamicInputReceivable Create(string gameObjectName)
        {
            return new GameObject(gameObjectName).AddComponent<DynamicInputReceivable>();
        }

        public override void OnStart()
        {
        }
    }
}
