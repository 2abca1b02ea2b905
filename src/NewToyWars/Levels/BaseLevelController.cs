using peldador.MedievalToyWars.Views;
using peldador.NewToyWars.Databases;
using peldador.NewToyWars.Levels.Identification;
using peldador.NewToyWars.Loading;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.NewToyWars.Levels
{
    /// <summary>Knows its level from the scene's name; the battle itself is not part of this code.</summary>
    public class BaseLevelController : MonoBehaviour
    {
        public LevelIdentification LevelIdentification { get; private set; }

        private void Awake()
        {
            LevelIdentification = LevelNameProcessor.GetLevelOfSceneName(Application.loadedLevelName);
        }

        public void ShowPauseMenu()
        {
            LayerManager.Instance.AddLayerOnTop(ViewLoader.Instance.LoadView(ViewsNames.PauseView), true, this);
        }

        /// <summary>A win is recorded before the end-of-level screen shows.</summary>
        public void EndLevel(bool won, NumberOfStars stars)
        {
            if (won)
            {
                LevelStateManager.CompleteLevel(LevelIdentification, (int)stars);
            }

            LevelIdentification next = ChaptersDatabase.GetNextLevel(LevelIdentification);
            LayerManager.Instance.AddLayerOnTop(PoolManager.Instance.PopWithoutPoolElement<LevelEndedView>().gameObject, true, new LevelEndedDatapack(won, LevelIdentification, next != null && next.ChapterId == LevelIdentification.ChapterId ? next : null, stars));
        }

        /// <summary>The level counts as passed and the retry counters start again; the map loads after the last level.</summary>
        public void SkipLevel()
        {
            LevelStateManager.CompleteLevel(LevelIdentification, 0);
            RetryCounters.LevelRetryCounter.ClearAllCounters();
            LevelIdentification next = ChaptersDatabase.GetNextLevel(LevelIdentification);
            LoadingManager.LoadAnotherScene(next != null ? LevelNameProcessor.GetSceneNameOfLevel(next) : Scenes.Map.ToString());
        }
    }
}
