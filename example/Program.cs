// The host: it plays the engine's part. It reads one command a line, runs frames until the game settles
// and prints the screen: the layers from bottom to top, each with its active texts and buttons.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using peldador.MedievalToyWars;
using peldador.MedievalToyWars.Store;
using peldador.MedievalToyWars.Views;
using peldador.NewToyWars.Levels;
using peldador.NewToyWars.Loading;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Pause;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// This is one frame of simulated time, a thirtieth of a second. Wait and Settle move time
    /// forward only in steps of this size.
    /// </summary>
    public const float FrameTime = 1f / 30f;

    // Starts on the map, or on the scene named by the argument, as the editor can play any scene.
    public static void Main(string[] args)
    {
        Application.sceneBuilder = BuildScene;
        LoadingManager.LoadAnotherScene(args.Length > 0 ? args[0] : Scenes.Map.ToString());
        // The first screen is printed only after frames have run, so views started by the load can
        // appear.
        Settle();
        Console.Write(DescribeScreen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Blank and whitespace-only lines are skipped without an echo, so Run always gets at
            // least one word.
            if (line.Trim().Length > 0)
            {
                Console.WriteLine("> " + line);
                Run(line);
                Console.Write(DescribeScreen());
            }
        }
    }

    // The map scene is built from the map's root prefab, any other from the level's.
    public static void BuildScene(string scene)
    {
        // Any scene name other than the map's gets the level prefab, including a name no scene
        // has.
        GameObject root = Resources.Load<GameObject>(scene == Scenes.Map.ToString() ? "Prefabs/Map" : "Prefabs/Level");
        // Resources.Load gives null for a missing prefab, so the scene is left empty.
        if (root != null)
        {
            UnityEngine.Object.Instantiate(root);
        }
    }

    /// <summary>
    /// Turns one command line into queued input or a direct call, then settles so the next
    /// DescribeScreen shows the outcome. The first word picks the command. The second word, or an
    /// empty string, is its argument.
    /// </summary>
    public static void Run(string command)
    {
        // Numbers below are parsed with the invariant culture, so 0.5 reads the same on any
        // locale. A missing number or word makes a parse or an index throw, and nothing in Main
        // catches it.
        string[] words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "tap":
                Tap(argument);
                break;
            case "drag":
                // The drag starts at the screen centre and moves by DX, DY pixels. On an 800 by
                // 600 screen, drag 100 -50 goes from 400,300 to 500,250. The move and the release
                // share the end point.
                Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
                Vector2 end = start + new Vector2(float.Parse(argument, CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                Input.QueueTouch(start, TouchPhase.Began);
                Input.QueueTouch(end, TouchPhase.Moved);
                Input.QueueTouch(end, TouchPhase.Ended);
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
                // Any argument other than on, or none at all, removes the hourglass.
                if (argument == "on")
                {
                    MiniLoadingView.Show();
                }
                else
                {
                    MiniLoadingView.Remove();
                }

                break;
            case "mine":
                // Every word after mine is parsed as an integer. The first three are used in the
                // order ID, REWARD, MINUTES.
                int[] mine = words.Skip(1).Select(int.Parse).ToArray();
                LayerManager.Instance.AddLayerOnTop(ViewLoader.Instance.LoadView(ViewsNames.MineUnlockView), true,
                    new MineUnlockDatapack(new MineIdentification(mine[0]), mine[1], mine[2], () => Console.WriteLine("mine close action ran")));
                break;
            case "sale":
                // First throws when no hat has the alias. The flag is true only when the third
                // word is exactly first, so last or anything else gives false.
                SaleDatapack sale = new SaleDatapack(HatStoreItem.ALL.First(hat => hat.StoreAlias == argument), bought => Console.WriteLine("sale closed, bought: " + bought), words[2] == "first");
                // CanShow is printed before the layer is added, and the view is added whatever it
                // answers.
                Console.WriteLine("sale can show: " + SaleView.CanShow(sale));
                LayerManager.Instance.AddLayerOnTop(ViewLoader.Instance.LoadView(ViewsNames.SaleView), true, sale);
                break;
            case "pause":
            case "win":
            case "lose":
                // With no BaseLevelController in the scene, these three commands only print a
                // note.
                BaseLevelController level = UnityEngine.Object.FindObjectOfType<BaseLevelController>();
                if (level == null)
                {
                    Console.WriteLine(words[0] + " works in a level scene");
                }
                else if (words[0] == "pause")
                {
                    level.ShowPauseMenu();
                }
                else
                {
                    // win casts its number straight to NumberOfStars with no range check. lose
                    // always passes One together with won false.
                    level.EndLevel(words[0] == "win", words[0] == "win" ? (NumberOfStars)int.Parse(argument) : NumberOfStars.One);
                }

                break;
            default:
                Console.WriteLine("commands: tap NAME, escape, drag DX DY, wait SECONDS, notifications, hourglass on|off, pause, win STARS, lose, mine ID REWARD MINUTES, sale ALIAS first|last");
                break;
        }

        // Every command, known or not, ends by settling.
        Settle();
    }

    // Runs frames until the input has been read and the layer effects, code animations and loadings are over.
    public static void Settle()
    {
        // The fixed wait comes first so queued touches and keys are read before the settled test
        // can stop the loop.
        Wait(0.3f);
        // The loop runs at most 300 frames, ten simulated seconds, so a layer or animation that
        // never finishes cannot hang the host. It stops sooner once the layers report settled and
        // no code animation runs.
        for (int frames = 0; frames < 300 && !(LayerManager.Instance.IsSettled && !CodeAnimationManager.Instance.HasRunningAnimations); frames++)
        {
            Time.RunFrame(FrameTime);
        }

        // Lets what the last frame made start and update.
        Time.RunFrame(FrameTime);
    }

    /// <summary>
    /// Runs whole frames until the sum reaches the time: Wait(0.3) runs about nine, and zero or a
    /// negative time runs none.
    /// </summary>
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
        // Layers are searched from last to first, so a name on the topmost layer wins over the
        // same name lower down. Within a layer the first match in GetComponentsInChildren order is
        // taken, and the layer object itself can match.
        Transform target = LayerManager.Instance.Layers.Reverse()
            .SelectMany(layer => layer.GetComponentsInChildren<Transform>()).FirstOrDefault(t => t.name == name);
        if (target == null)
        {
            Console.WriteLine("nothing named " + name + " on the screen");
            return;
        }

        BoxCollider collider = target.GetComponent<BoxCollider>();
        // A button is tapped at its collider's centre, not at its pivot. The camera is looked up
        // from the target through its parents.
        Vector3 point = target.GetComponentInParent<Camera>().WorldToScreenPoint(collider != null ? collider.bounds.center : target.position);
        // Began and Ended at one point, with no move between them, make a tap rather than a drag.
        Input.QueueTouch(point, TouchPhase.Began);
        Input.QueueTouch(point, TouchPhase.Ended);
    }

    /// <summary>
    /// Lists the scene name, then each layer from bottom to top with its buttons and free texts.
    /// Music and physics are added only when they differ from normal.
    /// </summary>
    public static string DescribeScreen()
    {
        StringBuilder screen = new StringBuilder("scene " + Application.loadedLevelName + Environment.NewLine);
        foreach (GameObject layer in LayerManager.Instance.Layers)
        {
            screen.AppendLine((LayerManager.Instance.ShowsFade(layer) ? "(fade) " : "") + "[" + layer.name + "]");
            foreach (Transform part in layer.GetComponentsInChildren<Transform>())
            {
                // A part with a BoxCollider counts as a button. A button gathers the texts of all
                // its children; any other part reports only its own text mesh.
                bool isButton = part.GetComponent<BoxCollider>() != null;
                // Empty texts are dropped, and a text with several lines is put on one line, its
                // lines joined by a slash.
                string texts = string.Concat((isButton ? part.GetComponentsInChildren<tk2dTextMesh>() : part.GetComponents<tk2dTextMesh>())
                    .Where(t => t.text.Length > 0).Select(t => " \"" + string.Join(" / ", t.Lines) + "\""));
                // A text with a collider above it is left out here because that button's line
                // already shows it. Parts with neither a collider nor text are not listed.
                if (isButton || (texts.Length > 0 && part.GetComponentInParent<BoxCollider>() == null))
                {
                    Vector3 at = part.GetComponentInParent<Camera>().WorldToScreenPoint(part.position);
                    // Sprite names of the part and its children are joined with a plus, and the
                    // screen position is rounded to whole pixels, as in [btn_play] at 400,120.
                    string look = " [" + string.Join("+", part.GetComponentsInChildren<tk2dBaseSprite>().Select(s => s.CurrentSprite.name)) + "]" + string.Format(" at {0:0},{1:0}", at.x, at.y);
                    screen.AppendLine("  " + (isButton ? "button " + part.name + look + texts : texts.TrimStart()));
                }
            }
        }

        // The first looping AudioSource is taken as the music, and SoundController's music source
        // is set to loop. It is reported only when muted or below full volume, such as 0.3 under a
        // lower-volume lock.
        AudioSource music = UnityEngine.Object.FindObjectsOfType<AudioSource>().FirstOrDefault(source => source.loop);
        if (music != null && (music.mute || music.volume < 1f))
        {
            screen.AppendLine("music" + (music.mute ? " muted" : "") + (music.volume < 1f ? " lowered" : ""));
        }

        // Physics is mentioned only while paused.
        if (PhysicsPauseManager.Instance.IsPaused)
        {
            screen.AppendLine("physics paused");
        }

        return screen.ToString();
    }
}
