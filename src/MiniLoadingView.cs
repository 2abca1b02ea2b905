/*
 * Shows a pooled hourglass view over everything else while some process runs. Static Show pops an
 * instance from the pool and adds it as the top layer. Static Remove takes that same instance off
 * instantly and hands it to its destroy method. Calls must be paired, with Show first.
 */
namespace peldador.MedievalToyWars.Views
{
    using peldador.NewToyWars.Attributes;
    using peldador.NewToyWars.Destroyer;
    using peldador.Utils;
    using peldador.Utils.LayerSystem;
    using UnityEngine;

    /// <summary>
    /// This view shows an hourglass that indicates that a certain process is occuring (e.g: save manager is busy)
    /// </summary>
    [PoolElementDescriptor(resourcePath: "Prefabs/Views/MiniLoadingView", initialPoolSize: 1)]
    public class MiniLoadingView : IInputReceivable
    {
        private BaseObjectDestroyMethod mDestroyMethod;

        /// <summary>
        /// Holds only the instance from the latest Show; a second Show replaces it, and Remove then
        /// affects only that one.
        /// </summary>
        private static MiniLoadingView sInstance;

        private void Awake()
        {
            // The destroy method is a component on the same prefab and is used by RemoveView.
            this.mDestroyMethod = this.GetComponent<BaseObjectDestroyMethod>();
        }

        public override void OnStart()
        {
        }

        private void RemoveView()
        {
            // The layer is removed instantly, with no transition, before the object is handed to
            // its destroy method.
            LayerManager.Instance.RemoveLayerInstantly(this.gameObject, false);
            this.mDestroyMethod.Destroy();
        }
        
        public static void Show()
        {
            sInstance = PoolManager.Instance.PopWithoutPoolElement<MiniLoadingView>();
            LayerManager.Instance.AddLayerOnTop(sInstance.gameObject, true, null, false, false);
        }

        public static void Remove()
        {
            // Needs a prior Show; sInstance is set only there.
            sInstance.RemoveView();
        }
    }
}
