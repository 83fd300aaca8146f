// The host: Unity's part and no more. It starts the engine stand-in on the scene Main, runs the
// frames, puts the player's finger on the screen from the commands on standard input, and prints the
// screen as text after each command.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Dralavel;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Reads one command per line until standard input ends, then returns 0. Each known command
    /// runs frames and reprints the screen; an unknown command prints a message and no screen.
    /// </summary>
    static int Main()
    {
        Engine.Start(typeof(ThisGameManager).Assembly);
        // One simulated second runs before the first print, so the opening screen shows the scene
        // after start-up frames.
        Engine.Seconds(1f);
        PrintScreen();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // This splits into at most two parts, the command word and the rest. For example,
            // "click Play 2" becomes "click" and "Play 2". A blank line gives no words and is
            // skipped.
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            var arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                // The finger stays down for one frame, and after release one more frame runs so
                // the release is processed before printing.
                case "tap": Input.TouchDown(); Engine.Frames(1); Input.TouchUp(); Engine.Frames(1); break;
                case "down": Input.TouchDown(); Engine.Frames(1); break;
                case "up": Input.TouchUp(); Engine.Frames(1); break;
                // For example, "hold 0.5" keeps the finger down for half a simulated second. A
                // missing or bad number holds for zero seconds.
                case "hold": Input.TouchDown(); Engine.Seconds(Seconds(arg)); Input.TouchUp(); Engine.Frames(1); break;
                case "click":
                    var nth = arg.Split(' ');
                    // When the argument is two words and the second is an integer, that number is
                    // passed with the name. Otherwise the whole argument is the name. For example,
                    // "click Play 1" calls Tap("Play", 1), while "click Play Button" calls
                    // Tap("Play Button"). A failed tap still runs a frame and prints the screen.
                    if (!(nth.Length == 2 && int.TryParse(nth[1], out var n) ? EventSystem.Tap(nth[0], n) : EventSystem.Tap(arg))) Console.WriteLine("no active object to tap named " + arg);
                    Engine.Frames(1);
                    break;
                case "wait": Engine.Seconds(Seconds(arg)); break;
                // Pausing runs no frames; the screen is printed as it stands.
                case "suspend": Engine.Pause(true); break;
                case "resume": Engine.Pause(false); break;
                case "screen": break;
                // The continue skips PrintScreen, so a bad command prints only the message.
                default: Console.WriteLine("unknown command: " + line.Trim()); continue;
            }
            PrintScreen();
        }
        return 0;
    }

    /// <summary>
    /// Empty or unparsable text gives 0. The invariant culture makes "1.5" mean one and a half on
    /// any machine.
    /// </summary>
    static float Seconds(string arg) => float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var s) ? s : 0f;

    /// <summary>The active panels with their text and tap targets, other canvases (dialogs) the same way,
    /// then the level, score, coins and the car.</summary>
    static void PrintScreen()
    {
        Console.WriteLine("==== screen ====");
        foreach (var panel in UnityEngine.Object.FindObjectsOfType<Panel>().Where(p => p.IsActive))
            PrintUi(panel.name, panel.transform);
        // Only canvases with no Panel anywhere beneath them, inactive ones included, are printed
        // here, so canvases that hold panels are not listed twice.
        foreach (var canvas in UnityEngine.Object.FindObjectsOfType<Canvas>().Where(c => c.GetComponentInChildren<Panel>(true) == null))
            PrintUi(canvas.name, canvas.transform);

        var level = LevelManager.Instance;
        var score = ScoreManager.Instance;
        // The cast throws if the game manager instance is not a ThisGameManager.
        var player = ((ThisGameManager)GameManager.Instance).Player;
        var mover = player.GetComponent<PlayerMover>();
        // The private currentSpeed field is read by reflection. If it is missing or not a float,
        // this line throws.
        var speed = (float)typeof(PlayerMover).GetField("currentSpeed", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mover);
        var p = player.MyWorldPos;
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
            "level {0} | score {1} (best {2}) | coins {3} | car {4} {5} at ({6:0.0}, {7:0.0}, {8:0.0}) speed {9:0.0}",
            level.ShownCurrentLevel, score.CurrentScore, score.CurrentBestScore, MoneyManager.Instance.CurrentAmount,
            player.MyState, player.MyMode, p.x, p.y, p.z, speed));
    }

    static void PrintUi(string title, Transform root)
    {
        Console.WriteLine(title);
        // Skip(1) drops the root itself, which GetComponentsInChildren returns first. Inactive
        // children are not included.
        foreach (var t in root.GetComponentsInChildren<Transform>().Skip(1))
        {
            // An enabled legacy Text wins; otherwise an enabled TextMeshProUGUI; otherwise there
            // is no text.
            var text = t.GetComponent<Text>() is Text u && u.enabled ? u.text : t.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI m && m.enabled ? m.text : null;
            bool taps = TakesTaps(t);
            if (string.IsNullOrEmpty(text) && !taps) continue;
            // Tap targets are bracketed and text is quoted on one line. For example, it prints
            // [PlayButton] "PLAY".
            Console.WriteLine("  " + (taps ? "[" + t.name + "]" : t.name) + (string.IsNullOrEmpty(text) ? "" : " \"" + text.Replace("\n", " ") + "\""));
        }
    }

    /// <summary>A tap handler that a tap by name reaches.</summary>
    static bool TakesTaps(Transform t) =>
        t.GetComponents<Behaviour>().Any(b => b.enabled && (b is IPointerClickHandler || b is IPointerDownHandler)) && EventSystem.Reaches(t.gameObject);
}
