// Stand-in for the Unity engine's runtime: the host's frame loop, Time, Input, Screen, Camera, Application, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine;

public static class Time
{
    public static float deltaTime { get; private set; }

    // The host's frame: Start (once), then Update, on live active behaviours.
    public static void RunFrame(float seconds)
    {
        deltaTime = seconds;
        Input.NextFrame();
        List<MonoBehaviour> live = Object.FindObjectsOfType<MonoBehaviour>().ToList();
        foreach (MonoBehaviour b in live.Where(b => !b.mStarted).ToList()) { b.mStarted = true; Send(b, "Start"); }
        live.ForEach(b => Send(b, "Update"));
    }

    private static void Send(MonoBehaviour b, string message)
    {
        if (b != null && b.enabled && b.gameObject.activeInHierarchy) b.SendMessage(message);
    }
}

public enum TouchPhase { Began, Moved, Ended, Canceled }

public enum KeyCode { Escape = 27 }

public struct Touch { public int fingerId; public Vector2 position; public TouchPhase phase; }

// The host queues touches and keys; a frame reports the next one.
public static class Input
{
    private static readonly Queue<object> sQueued = new Queue<object>();
    private static object sCurrent;

    public static void QueueTouch(Vector2 position, TouchPhase phase) => sQueued.Enqueue(new Touch { position = position, phase = phase });
    public static void QueueKey(KeyCode key) => sQueued.Enqueue(key);
    internal static void NextFrame() => sCurrent = sQueued.Count > 0 ? sQueued.Dequeue() : null;
    public static int touchCount => sCurrent is Touch ? 1 : 0;
    /// <summary>
    /// The index is ignored and a frame holds at most one touch here, unlike Unity, which reports
    /// every current touch by its index.
    /// </summary>
    public static Touch GetTouch(int index) => (Touch)sCurrent;
    public static bool GetKeyDown(KeyCode key) => key.Equals(sCurrent);
}

/// <summary>
/// The screen is a fixed 1000 by 600 here, unlike Unity, which reports the real display's size.
/// </summary>
public static class Screen { public static int width => 1000; public static int height => 600; }

// Orthographic; its position is the screen's centre.
public class Camera : Behaviour
{
    public float orthographicSize = 3.2f, depth;

    /// <summary>
    /// Every camera here is orthographic and unrotated, unlike Unity's, which may be perspective or
    /// rotated; the default size 3.2 over 600 pixels gives 2 × 3.2 / 600 ≈ 0.0107 world units per
    /// pixel.
    /// </summary>
    private float Unit => 2f * orthographicSize / Screen.height;

    public Vector3 ScreenToWorldPoint(Vector3 p) =>
        new Vector3(transform.position.x + (p.x - Screen.width / 2f) * Unit, transform.position.y + (p.y - Screen.height / 2f) * Unit, p.z);

    public Vector3 WorldToScreenPoint(Vector3 p) =>
        new Vector3((p.x - transform.position.x) / Unit + Screen.width / 2f, (p.y - transform.position.y) / Unit + Screen.height / 2f, p.z);
}

public class BoxCollider : Component
{
    public Vector3 center, size = Vector3.one;

    /// <summary>
    /// The transform's scale is ignored here, unlike Unity, whose collider bounds are in world
    /// space with scale applied.
    /// </summary>
    public Bounds bounds => new Bounds(transform.position + center, size);
}

public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

// Quit and OpenURL print what was asked.
public static class Application
{
    // The host's, to build a loaded scene.
    public static Action<string> sceneBuilder;

    public static string persistentDataPath => Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Directory.GetCurrentDirectory();
    public static string loadedLevelName { get; private set; }

    public static void LoadLevel(string name)
    {
        GameObject.sLive.Where(go => go.transform.parent == null && !go.mKeptOnLoad).ToList().ForEach(Object.Destroy);
        loadedLevelName = name;
        Debug.Log("scene loaded: " + name);
        sceneBuilder?.Invoke(name);
        Tell("OnLevelWasLoaded");
    }

    public static void Quit() { Debug.Log("quit asked"); Tell("OnApplicationQuit"); }

    public static void OpenURL(string url) => Debug.Log("open URL " + url);

    private static void Tell(string message) => Object.FindObjectsOfType<MonoBehaviour>().ToList().ForEach(b => b.SendMessage(message));
}

public static class Social { public static void ShowAchievementsUI() => Debug.Log("achievements screen asked"); }

public class AudioClip : Object { }

// Playing prints the clip's name.
public class AudioSource : Behaviour
{
    public AudioClip clip;
    public float volume = 1f;
    public bool mute, loop;

    public void Play() => PlayOneShot(clip);

    public void PlayOneShot(AudioClip sound)
    {
        if (!mute) Debug.Log("sound: " + sound.name);
    }
}

// Kept in a file under persistentDataPath.
public static class PlayerPrefs
{
    private static Dictionary<string, string> sValues;
    private static string sPath;

    private static Dictionary<string, string> Values
    {
        get
        {
            string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
            return sPath == path ? sValues
                : sValues = File.Exists(sPath = path) ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
        }
    }

    public static int GetInt(string key, int defaultValue = 0) => int.Parse(GetString(key, defaultValue.ToString()));
    public static void SetInt(string key, int value) => SetString(key, value.ToString());
    public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string value) ? value : defaultValue;

    public static void SetString(string key, string value) { Values[key] = value; Save(); }
    public static void DeleteAll() { Values.Clear(); Save(); }

    public static void Save()
    {
        List<string> lines = Values.Select(p => p.Key + "\t" + p.Value).ToList();
        Directory.CreateDirectory(Path.GetDirectoryName(sPath));
        File.WriteAllLines(sPath, lines);
    }
}
