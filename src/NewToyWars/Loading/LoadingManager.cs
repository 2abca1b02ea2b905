using System;
using peldador.MedievalToyWars;
using peldador.MedievalToyWars.Views;
using peldador.Utils;
using UnityEngine;

namespace peldador.NewToyWars.Loading
{
    public enum Scenes
    {
        Map
    }

    public interface ILoadingView
    {
        GameObject GameObject { get; }

        void Show();

        void Close();
    }

    public static class LoadingManager
    {
        /// <summary>How long a scene takes to load, in game time.</summary>
        public const float LOADING_TIME = 0.5f;

        /// <summary>Shows the loading view while the scene loads; once it is built, onLoaded runs and the view closes.</summary>
        public static void LoadAnotherScene(string sceneName, Action onLoaded = null)
        {
            LoadingManagerAdditions.KeepHigherLevelPlayed(sceneName);
            ILoadingView loadingView = PoolManager.Instance.PopWithoutPoolElement<LoadingView>();
            loadingView.Show();
            GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () =>
            {
                Application.LoadLevel(sceneName);
                if (onLoaded != null)
                {
                    onLoaded();
                }

                loadingView.Close();
            }, 1, LOADING_TIME);
        }
    }
}
