using System;
using System.IO;
using System.Linq;
using peldador.Utils.LayerSystem;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a fresh engine with nothing saved, and plays through the host.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests"));
        foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(go => go.transform.parent == null))
        {
            UnityEngine.Object.Destroy(root);
        }

        PlayerPrefs.DeleteAll();
        Application.sceneBuilder = Program.BuildScene;
    }

    protected static GameObject Top
    {
        get { return LayerManager.Instance.Layers.LastOrDefault(); }
    }

    /// <summary>The top layer's object of that name, shown or hidden.</summary>
    protected static Transform Part(string name)
    {
        return Top.GetComponentsInChildren<Transform>(true).First(t => t.name == name);
    }

    protected static string Text(string name)
    {
        return Part(name).GetComponent<tk2dTextMesh>().text;
    }

    protected static void Load(string scene)
    {
        peldador.NewToyWars.Loading.LoadingManager.LoadAnotherScene(scene);
        Program.Settle();
    }

    /// <summary>What the stand-ins printed while the action ran.</summary>
    protected static string Printed(Action action)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        action();
        Console.SetOut(console);
        return output.ToString();
    }

    protected static void Run(string command)
    {
        Program.Run(command);
    }
}
