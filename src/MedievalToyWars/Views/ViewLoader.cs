/*
 * Makes views from prefabs: each LoadView call instantiates a new copy, which the shown callers
 * hand to LayerManager. Enum member names double as prefab file names, so renaming a member
 * changes which prefab loads.
 */
using UnityEngine;

namespace peldador.MedievalToyWars.Views
{
    public enum ViewsNames
    {
        PopupView,
        PauseView,
        SettingsView,
        GuiMapView,
        KingChatView,
        StoreView,
        MineUnlockView,
        SaleView
    }

    /// <summary>Makes a view from its prefab, Prefabs/Views/NAME in Resources.</summary>
    public class ViewLoader
    {
        public static readonly ViewLoader Instance = new ViewLoader();

        public GameObject LoadView(ViewsNames name)
        {
            return Object.Instantiate(Resources.Load<GameObject>("Prefabs/Views/" + name));
        }
    }
}
