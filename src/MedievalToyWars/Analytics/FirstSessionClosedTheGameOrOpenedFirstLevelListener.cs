/*
 * A persistent listener that reports whichever happens first: a level scene loading or the
 * application quitting. Create puts it on a new object kept across scene loads. The first callback
 * to fire logs the event, saves that it was sent and destroys the listener so it stops listening.
 */
using peldador.MedievalToyWars.Analytics.Events;
using peldador.NewToyWars.Levels;
using UnityEngine;

namespace peldador.MedievalToyWars.Analytics
{
    public class FirstSessionClosedTheGameOrOpenedFirstLevelListener : MonoBehaviour
    {
        public static FirstSessionClosedTheGameOrOpenedFirstLevelListener Create()
        {
            GameObject listener = new GameObject(typeof(FirstSessionClosedTheGameOrOpenedFirstLevelListener).Name);
            DontDestroyOnLoad(listener);
            return listener.AddComponent<FirstSessionClosedTheGameOrOpenedFirstLevelListener>();
        }

        private void OnLevelWasLoaded()
        {
            // Scenes whose names map to no level are ignored, and the listener keeps waiting.
            if (LevelNameProcessor.GetLevelOfSceneName(Application.loadedLevelName) != null)
            {
                Broadcast("OpenedLevel");
            }
        }

        private void OnApplicationQuit()
        {
            Broadcast("ClosedTheGame");
        }

        private void Broadcast(string firstAction)
        {
            AnalyticsController.LogEventWithParameters(new FirstSessionClosedTheGameOrOpenedLevel(firstAction));
            SaveManagerAdditions.SetBroadcastedFirstSessionClosedTheGameOrOpenedLevel(true);
            Destroy(gameObject);
        }
    }
}
