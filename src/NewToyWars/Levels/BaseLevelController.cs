using System.Collections.Generic;
using peldador.MedievalToyWars.Views;
using peldador.NewToyWars.Databases;
using peldador.NewToyWars.Levels.Identification;
using peldador.NewToyWars.Loading;
using peldador.Utils;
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

        /// <summary>What the battle's end does: a win is recorded, then the end-of-level screen shows.</summary>
        public void EndLevel(bool won, NumberOfStars stars)
        {
            if (won)
            {
                LevelStateManager.CompleteLevel(LevelIdentification, (int)stars);
            }

            List<LevelIdentification> chapterLevels = ChaptersDatabase.GetChapter(LevelIdentification).GetAllLevels();
            int next = chapterLevels.IndexOf(LevelIdentification) + 1;
            LevelEndedView view = PoolManager.Instance.PopWithoutPoolElement<LevelEndedView>();
            LayerManager.Instance.AddLayerOnTop(view.gameObject, true, new LevelEndedDatapack(won, LevelIdentification, next < chapterLevels.Count ? chapterLevels[next] : null, stars));
        }

        /// <summary>What a skip does: the level counts as passed and the next level loads, the map after the last.</summary>
        public void SkipLevel()
        {
            LevelStateManager.CompleteLevel(LevelIdentification, 0);
            LevelIdentification next = ChaptersDatabase.GetNextLevel(LevelIdentification);
            LoadingManager.LoadAnotherScene(next != null ? LevelNameProcessor.GetSceneNameOfLevel(next) : Scenes.Map.ToString());
        }
    }
}
