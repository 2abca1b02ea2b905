// The host: it plays the engine's part. It reads one command a line, runs frames until the layer effects
// settle and prints the screen: the layers from bottom to top, each with its active texts and buttons.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using peldador.MedievalToyWars.Views;
using peldador.Utils.LayerSystem;
using peldador.Utils.Pause;
using UnityEngine;

public static class Program
{
    public const float FrameTime = 1f / 30f;

    public static void Main(string[] args)
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0)
            {
                Console.WriteLine("> " + line);
                Run(line);
                Console.Write(DescribeScreen());
            }
        }
    }

    public static void Run(string command)
    {
        string[] words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "tap":
                Tap(argument);
                break;
            case "escape":
                Input.QueueKey(KeyCode.Escape);
                break;
            case "wait":
                Wait(float.Parse(argument, CultureInfo.InvariantCulture));
                break;
            case "notifications":
                NotificationPermissionDialogCreator.ShowDialog(allowed => Console.WriteLine("notifications allowed: " + allowed));
                break;
            case "hourglass":
                if (argument == "on")
                {
                    MiniLoadingView.Show();
                }
                else
                {
                    MiniLoadingView.Remove();
                }

                break;
            default:
                Console.WriteLine("commands: tap NAME, escape, wait SECONDS, notifications, hourglass on|off");
                break;
        }

        Wait(0.5f);
    }

    public static void Wait(float seconds)
    {
        for (float waited = 0; waited < seconds; waited += FrameTime)
        {
            Time.RunFrame(FrameTime);
        }
    }

    /// <summary>A touch down and up over the named object of the topmost layer that has one.</summary>
    public static void Tap(string name)
    {
        Transform target = LayerManager.Instance.Layers.Reverse()
            .SelectMany(layer => layer.GetComponentsInChildren<Transform>()).FirstOrDefault(t => t.name == name);
        if (target == null)
        {
            Console.WriteLine("nothing named " + name + " on the screen");
            return;
        }

        BoxCollider collider = target.GetComponent<BoxCollider>();
        Vector3 point = target.GetComponentInParent<Camera>().WorldToScreenPoint(collider != null ? collider.bounds.center : target.position);
        Input.QueueTouch(point, TouchPhase.Began);
        Input.QueueTouch(point, TouchPhase.Ended);
    }

    public static string DescribeScreen()
    {
        StringBuilder screen = new StringBuilder();
        foreach (GameObject layer in LayerManager.Instance.Layers)
        {
            screen.AppendLine((LayerManager.Instance.ShowsFade(layer) ? "(fade) " : "") + "[" + layer.name + "]");
            foreach (Transform part in layer.GetComponentsInChildren<Transform>())
            {
                bool isButton = part.GetComponent<BoxCollider>() != null;
                string texts = string.Concat((isButton ? part.GetComponentsInChildren<tk2dTextMesh>() : part.GetComponents<tk2dTextMesh>())
                    .Where(t => t.text.Length > 0).Select(t => " \"" + string.Join(" / ", t.Lines) + "\""));
                if (isButton || (texts.Length > 0 && part.GetComponentInParent<BoxCollider>() == null))
                {
                    screen.AppendLine("  " + (isButton ? "button " + part.name + texts : texts.TrimStart()));
                }
            }
        }

        if (PhysicsPauseManager.Instance.IsPaused)
        {
            screen.AppendLine("physics paused");
        }

        return screen.ToString();
    }
}
