/*
 * Opens the store as a layer and fills its item labels. BeginShowing loads the StoreView prefab
 * and pushes it on top with the datapack, after which OnDataPackReceived writes the hat names into
 * the text meshes. The close button and the escape key both remove the layer, and destroying the
 * view raises the static OnCloseStore event.
 */
using System;
using peldador.MedievalToyWars.Store;
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.MedievalToyWars.Views
{
    public enum StoreTabs
    {
        Hats
    }

    public enum OpenStoreIntent
    {
        FromMapCartButton
    }

    public class StoreDatapack
    {
        public StoreDatapack(StoreTabs tab, OpenStoreIntent intent)
        {
            Tab = tab;
            Intent = intent;
        }

        public StoreTabs Tab { get; private set; }

        public OpenStoreIntent Intent { get; private set; }
    }

    public class StoreView : IInputReceivable
    {
        [SerializeField]
        private GameObject _closeButton;

        [SerializeField]
        private tk2dTextMesh[] _itemNames;

        /// <summary>
        /// Static, so handlers stay subscribed across every store that opens until they are
        /// removed.
        /// </summary>
        public static event Action OnCloseStore;

        public static void BeginShowing(StoreDatapack datapack)
        {
            LayerManager.Instance.AddLayerOnTop(ViewLoader.Instance.LoadView(ViewsNames.StoreView), true, datapack);
        }

        public override void OnStart()
        {
        }

        public override void OnDataPackReceived(object dataPack)
        {
            SkinStoreItem[] items = HatStoreItem.ALL;
            // Labels beyond the number of hats are blanked: with four labels and two hats, labels
            // 2 and 3 get empty text.
            for (int i = 0; i < _itemNames.Length; i++)
            {
                _itemNames[i].text = i < items.Length ? items[i].Name : string.Empty;
            }
        }

        public override bool OnEscapeKeyDown()
        {
            LayerManager.Instance.RemoveLayer(gameObject);
            return true;
        }

        private void Awake()
        {
            // Registered by the button object's name; the second action closes through the same
            // path as the escape key.
            RegisterButtonAction(_closeButton.name, (i) => { }, (i) => { OnEscapeKeyDown(); });
        }

        private void OnDestroy()
        {
            if (OnCloseStore != null)
            {
                OnCloseStore();
            }
        }
    }
}
