// Stand-in for the Unity engine's runtime: the frame loop the host drives, Time, Input fed by the host,
// Screen, Camera, BoxCollider, Application, Debug and PlayerPrefs (kept in a file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }

        // The host's frame: advances time, then Start (once) and Update on live active behaviours.
        public static void RunFrame(float seconds)
        {
            deltaTime = seconds;
            Input.NextFrame();
            List<MonoBehaviour> live = GameObject.sLive.Where(go => go.activeInHierarchy).SelectMany(go => go.mComponents.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in live.Where(b => !b.mStarted).ToList())
            {
                behaviour.mStarted = true;
                Send(behaviour, "Start");
            }

            live.ForEach(behaviour => Send(behaviour, "Update"));
        }

        private static void Send(MonoBehaviour behaviour, string message)
        {
            if (behaviour != null && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.SendMessage(message);
            }
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    // The host queues touches and keys; each frame reports the next one.
    public static class Input
    {
        private static readonly Queue<object> sQueued = new Queue<object>();
        private static object sCurrent;

        public static void QueueTouch(Vector2 position, TouchPhase phase) => sQueued.Enqueue(new Touch { position = position, phase = phase });
        public static void QueueKey(KeyCode key) => sQueued.Enqueue(key);
        internal static void NextFrame() => sCurrent = sQueued.Count > 0 ? sQueued.Dequeue() : null;
        public static int touchCount => sCurrent is Touch ? 1 : 0;
        public static Touch GetTouch(int index) => (Touch)sCurrent;
        public static bool GetKeyDown(KeyCode key) => key.Equals(sCurrent);
    }

    public static class Screen
    {
        public static int width => 1000;
        public static int height => 600;
    }

    // One orthographic model: the camera's position is the centre of the screen.
    public class Camera : Behaviour
    {
        public float orthographicSize = 3.2f;
        public float depth;

        private float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            new Vector3(transform.position.x + (p.x - Screen.width / 2f) * UnitsPerPixel, transform.position.y + (p.y - Screen.height / 2f) * UnitsPerPixel, p.z);

        public Vector3 WorldToScreenPoint(Vector3 p) =>
            new Vector3((p.x - transform.position.x) / UnitsPerPixel + Screen.width / 2f, (p.y - transform.position.y) / UnitsPerPixel + Screen.height / 2f, p.z);
    }

    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public Bounds bounds => new Bounds(transform.position + center, size);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        // The host builds a scene's objects when it is loaded.
        public static Action<string> sceneBuilder;

        public static string persistentDataPath => Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Directory.GetCurrentDirectory();
        public static string loadedLevelName { get; private set; }

        // Destroys every object not kept with DontDestroyOnLoad, has the host build the scene, then tells the behaviours.
        public static void LoadLevel(string name)
        {
            GameObject.sLive.Where(go => go.transform.parent == null && !go.mKeptOnLoad).ToList().ForEach(Object.Destroy);
            loadedLevelName = name;
            Debug.Log("scene loaded: " + name);
            sceneBuilder?.Invoke(name);
            Object.FindObjectsOfType<MonoBehaviour>().ToList().ForEach(b => b.SendMessage("OnLevelWasLoaded"));
        }

        // Nothing quits or opens a browser: what was asked is printed.
        public static void Quit()
        {
            Debug.Log("quit asked");
            Object.FindObjectsOfType<MonoBehaviour>().ToList().ForEach(b => b.SendMessage("OnApplicationQuit"));
        }

        public static void OpenURL(string url) => Debug.Log("open URL " + url);
    }

    public static class Social
    {
        public static void ShowAchievementsUI() => Debug.Log("achievements screen asked");
    }

    public class AudioClip : Object
    {
    }

    // Nothing to hear: playing prints the clip's name.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool loop;

        public void Play() => PlayOneShot(clip);

        public void PlayOneShot(AudioClip sound)
        {
            if (!mute)
            {
                Debug.Log("sound: " + sound.name);
            }
        }
    }

    // Saved values, kept in a file under Application.persistentDataPath.
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> sValues;
        private static string sPath;

        private static Dictionary<string, string> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (sPath != path)
                {
                    sPath = path;
                    sValues = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
                }

                return sValues;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Dictionary<string, string> values = Values;
            Directory.CreateDirectory(Path.GetDirectoryName(sPath));
            File.WriteAllLines(sPath, values.Select(p => p.Key + "\t" + p.Value));
        }
    }
}
