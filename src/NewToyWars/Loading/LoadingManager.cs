/*
 * Changes scene behind a loading view. LoadAnotherScene records the scene name, shows a pooled
 * loading view, and schedules the load after LOADING_TIME of game time. After the load call it
 * runs the optional callback and closes the view.
 */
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
        /// <summary>In game time.</summary>
        public const float LOADING_TIME = 0.5f;

        /// <summary>Once the scene is built, onLoaded runs and the loading view closes.</summary>
        public static void LoadAnotherScene(string sceneName, Action onLoaded = null)
        {
            LoadingManagerAdditions.KeepHigherLevelPlayed(sceneName);
            ILoadingView loadingView = PoolManager.Instance.PopWithoutPoolElement<LoadingView>();
            loadingView.Show();
            GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () =>
            {
                Application.LoadLevel(sceneName);
                // Runs after the LoadLevel call and before the view closes; when onLoaded is null
                // it is skipped.
                onLoaded?.Invoke();
                loadingView.Close();
            }, 1, LOADING_TIME);
        }
    }
}
