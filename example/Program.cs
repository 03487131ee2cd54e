// The example program plays the engine's part: it registers the game's two scenes, starts the main menu and turns typed
// commands, one a line, into the player's keyboard, mouse and screen. Each command is echoed, so a piped session reads
// as a transcript. The commands are listed in the README.
using System;
using System.Globalization;
using System.Linq;
using Ilumisoft.RadarSystem;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Reads commands from standard input until input ends, a line reads quit, or Application.quitting
/// fires. Each command sets Host's held buttons, pointer or wheel and then runs whole frames of
/// 1/60 second, because the game's scripts read input only while Host.Frame calls them. Show prints
/// a scene line, then walks Host.Roots depth first and leaves out each inactive object along with
/// its subtree.
/// </summary>
public static class Program
{
    const float FrameTime = 1f / 60f;

    public static void Main()
    {
        // Invariant culture makes float.Parse take a dot as the decimal point and makes printed
        // numbers use one, whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        bool quit = false;
        // The flag is checked before each line is read, so a script that quits ends the loop after
        // the current command.
        Application.quitting += () => quit = true;
        Scenes.Register();
        Host.Start("MainMenu");
        Host.Frame(FrameTime);
        for (string line; !quit && (line = Console.ReadLine()) != null && line.Trim() != "quit";)
        {
            Console.WriteLine("> " + line);
            Do(line);
        }
    }

    /// <summary>Carries out one typed command.</summary>
    public static void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A missing word counts as 0; a word that is not a number makes float.Parse throw out of
        // Do.
        float Number(int index) => words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : 0f;
        switch (words.FirstOrDefault())
        {
            case "down":
            case "up":
                Host.SetButton(words[1], words[0] == "down");
                break;
            // The button is down for one frame and up for the next, so wasPressedThisFrame is true
            // once and a following press is seen again.
            case "press":
                Host.SetButton(words[1], true);
                Host.Frame(FrameTime);
                Host.SetButton(words[1], false);
                Host.Frame(FrameTime);
                break;
            case "move":
                // move dx dy seconds shifts the pointer by dx, dy pixels each frame: move 10 0 0.5
                // runs 30 frames and travels 300 pixels right, and with no seconds it runs one
                // frame.
                for (int i = Frames(Number(3)); i > 0; i--)
                {
                    Host.Pointer += new Vector2(Number(1), Number(2));
                    Host.Frame(FrameTime);
                }
                break;
            case "scroll":
                Host.Wheel = Number(1);
                Host.Frame(FrameTime);
                break;
            case "wait":
                for (int i = Frames(Number(1)); i > 0; i--) Host.Frame(FrameTime);
                break;
            case "click":
                // Substring(5) drops the word click and keeps a name with spaces whole, as in
                // click Start Button.
                if (!EventSystem.Click(line.Trim().Substring(5).Trim())) Console.WriteLine("There is no such button on the screen.");
                Host.Frame(FrameTime);
                break;
            case "show":
                Show();
                break;
            case null:
                break;
            default:
                Console.WriteLine("Unknown command. Try down, up, press, move, scroll, wait, click, show or quit.");
                break;
        }
    }

    /// <summary>
    /// Rounds to the nearest frame but never below one: 0.5 s gives 30 frames and 0.001 s gives 1.
    /// </summary>
    static int Frames(float seconds) => Math.Max(1, (int)Math.Round(seconds / FrameTime));

    /// <summary>Prints what the screen would show: the scene, then each active object by its path.</summary>
    static void Show()
    {
        Console.WriteLine($"scene {Host.Scene}, screen {Screen.width}x{Screen.height}{(Screen.fullScreen ? " full screen" : "")}, " +
                          $"cursor {(Cursor.visible ? "shown" : "hidden")} and {Cursor.lockState}");
        foreach (var root in Host.Roots) Show(root.transform, "");
    }

    static void Show(Transform transform, string path)
    {
        // An inactive object hides its whole subtree, even children that are active themselves.
        if (!transform.gameObject.activeSelf) return;
        path += transform.name;
        string line = $"  {path} at {transform.position} facing {transform.forward}";
        if (transform.GetComponent<TMP_Text>() is TMP_Text text) line += $" shows \"{text.text.Replace("\n", " | ")}\"";
        if (transform.GetComponent<Image>() is Image image) line += $" alpha {image.color.a:F2}";
        if (transform.GetComponent<Slider>() is Slider slider) line += $" at {slider.value}/{slider.maxValue}";
        if (transform.GetComponent<Camera>() is Camera camera) line += $" field of view {camera.fieldOfView}";
        if (transform.GetComponent<Renderer>() is Renderer renderer) line += $" coloured {renderer.sharedMaterial.color}";
        if (transform.GetComponent<Locatable>() is Locatable locatable && locatable.enabled) line += " on radar";
        Console.WriteLine(line);
        foreach (Transform child in transform) Show(child, path + "/");
    }
}
