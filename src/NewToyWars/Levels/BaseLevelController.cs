using peldador.MedievalToyWars.Views;
using peldador.NewToyWars.Levels.Identification;
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.NewToyWars.Levels
{
    /// <summary>Sits on a level scene's root and knows the level from the scene's name; the battle itself is not part of this code.</summary>
    public class BaseLevelController : MonoBehaviour
    {
        public LevelIdentification LevelIdentification { get; private set; }

        private void Awake()
        {
            LevelIdentification = LevelNameProcessor.GetLevelOfSceneName(Application.loadedLevelName);
        }

        /// <summary>What the level's pause button does: the pause menu on top, for this level.</summary>
        public void ShowPauseMenu()
        {
            LayerManager.Instance.AddLayerOnTop(ViewLoader.Instance.LoadView(ViewsNames.PauseView), true, this);
        }
    }
}
