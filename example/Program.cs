// The host program: loads a scene, runs frames at 60 a second and turns typed commands into the
// input Unity would read. `dotnet run --project example [-- N]` starts at scene N (0 by default).
using System;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game from text: Main builds the chosen scene, then echoes each line of standard input
/// and prints what Run returns for it. Run strips any trailing # remark, splits the rest into words
/// and hands them to Command. Command turns each verb into EngineHost input setters (keys, actions,
/// axes, mouse, contacts), usually followed by one or more Step calls so the game sees the change
/// on a frame. The look verb instead reports the visible state through Look and Shown. An
/// ArgumentException thrown while resolving a name comes back as one printed line instead of ending
/// the loop.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // The optional first argument is the scene index; with none the title scene 0 is built.
        Start(args.Length > 0 ? int.Parse(args[0]) : 0);
        string line;
        // The quit flag is tested before ReadLine, so after a quit command the loop ends without
        // waiting for another line.
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Each command is echoed with a "> " prefix, so a transcript shows every command above
            // its own output.
            Console.WriteLine("> " + line);
            Console.Write(Run(line));
        }
        return 0;
    }

    public static void Start(int scene)
    {
        // Registration comes first, so that Scenes.Build is EngineHost's scene builder by the time
        // LoadScene asks for the scene; the one Step then runs a first frame before any command is
        // read.
        Scenes.Register();
        SceneManager.LoadScene(scene);
        EngineHost.Step();
    }

    public static void Wait(float seconds)
    {
        // Converts seconds to a count of Steps at 60 per second, rounded: wait 0.5 gives 30 Steps
        // and wait 0.01 gives 0.6, rounded to 1, while zero or negative times give none. The loop
        // also stops early once a quit is requested.
        for (int i = (int)Math.Round(seconds * 60f); i > 0 && !EngineHost.QuitRequested; i--)
        {
            EngineHost.Step();
        }
    }

    static float F(string s)
    {
        // Invariant culture, so "0.5" parses the same whatever the machine's locale is.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static GameObject Obj(string name)
    {
        // Goes through Scenes.Find, so an active object beats an inactive one of the same name; an
        // unknown name throws the ArgumentException that Run prints.
        return Scenes.Find(name) ?? throw new ArgumentException("no object named " + name);
    }

    /// <summary>
    /// Runs one command line and returns what it prints (`look`, and one line for a bad command).
    /// </summary>
    public static string Run(string line)
    {
        // Everything after the first # is dropped and runs of spaces collapse, so "wait 1  #
        // pause" gives the words wait and 1. A blank or remark-only line prints nothing.
        string[] w = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
            return "";
        }
        try
        {
            // Only ArgumentException, as thrown by Obj and Key for unknown names, is turned into
            // output; its message gets its own newline.
            return Command(w);
        }
        catch (ArgumentException e)
        {
            return e.Message + "\n";
        }
    }

    static string Command(string[] w)
    {
        switch (w[0])
        {
            case "wait": Wait(F(w[1])); break;
            // A tap: the key is down for exactly one Step and up again on the next.
            case "key": Key(w[1], true); EngineHost.Step(); Key(w[1], false); EngineHost.Step(); break;
            // hold and release go through Press, so they accept an action name as well as a key,
            // and the state stays set until the opposite command.
            case "hold": Press(w[1], true); EngineHost.Step(); break;
            case "release": Press(w[1], false); EngineHost.Step(); break;
            // Only moves the pointer and runs no Step, so the new position is first seen on the
            // next command that steps.
            case "mouse": EngineHost.SetMousePosition(new Vector3(F(w[1]), F(w[2]), 0f)); break;
            // Mouse steps after each change, so click holds button 0 down for one frame.
            case "click": Mouse(true); Mouse(false); break;
            case "down": Mouse(true); break;
            case "up": Mouse(false); break;
            case "action":
                Press(w[1], true);
                EngineHost.Step();
                Press(w[1], false);
                EngineHost.Step();
                break;
            case "stick":
                // The same x and y feed both the Move action and the two joystick axes, so
                // whichever input a script reads, it sees the stick; "stick 0 0" centres it.
                EngineHost.SetActionValue("Move", new Vector2(F(w[1]), F(w[2])));
                EngineHost.SetAxis("HorizontalJoystick", F(w[1]));
                EngineHost.SetAxis("VerticalJoystick", F(w[2]));
                EngineHost.Step();
                break;
            // touch and untouch start or end a contact between two named objects without running a
            // Step.
            case "touch": EngineHost.BeginContact(Obj(w[1]), Obj(w[2])); break;
            case "untouch": EngineHost.EndContact(Obj(w[1]), Obj(w[2])); break;
            case "send":
                object arg = null;
                if (w.Length > 3)
                {
                    // The optional fourth word becomes an int if it parses as one, else a float,
                    // else stays a string: "3" gives int 3, "2.5" gives float 2.5, "left" stays
                    // "left".
                    arg = int.TryParse(w[3], out int i) ? i : float.TryParse(w[3], NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : (object)w[3];
                }
                Obj(w[1]).SendMessage(w[2], arg);
                EngineHost.Step();
                break;
            // With no filter the text is empty, which every name contains, so all shown objects
            // are listed.
            case "look": return Look(w.Length > 1 ? w[1] : "");
            case "quit": Application.Quit(); break;
            default: return "unknown command: " + w[0] + "\n";
        }
        return "";
    }

    static void Key(string name, bool down)
    {
        // Names are matched to KeyCode ignoring case, so "space" and "Space" both work.
        if (!Enum.TryParse(name, true, out KeyCode key))
        {
            throw new ArgumentException("no key or action named " + name);
        }
        EngineHost.SetKey(key, down);
    }

    /// <summary>
    /// An input action by name (Interact also moves the Input Manager axis the game reads), else a key.
    /// </summary>
    static void Press(string name, bool down)
    {
        // When the action asset has no action of this name, Key takes over, and its error message
        // covers both cases.
        if (InputSystem.actions.FindAction(name) == null)
        {
            Key(name, down);
            return;
        }
        EngineHost.SetAction(name, down);
        if (name == "Interact")
        {
            EngineHost.SetAxis("Interact", down ? 1f : 0f);
        }
    }

    static void Mouse(bool down)
    {
        // Only button 0 is driven, and each change gets its own Step.
        EngineHost.SetMouseButton(0, down);
        EngineHost.Step();
    }

    /// <summary>
    /// What the screen shows: scene, camera, music, post-processing, then each shown object whose
    /// name has the text.
    /// </summary>
    public static string Look(string text)
    {
        StringBuilder sb = new StringBuilder();
        // With no AudioManager instance yet, music is reported as none; it is named only while
        // playing with a clip.
        AudioSource music = AudioManager.instance != null ? AudioManager.instance.music : null;
        Camera cam = Camera.main;
        // Position is rounded to two decimals and z rotation to one, so a camera at (0, -10.5)
        // reads "Main Camera (0, -10.5) rotation 0".
        sb.Append("scene " + SceneManager.GetActiveScene().buildIndex + ", camera " + (cam == null ? "none"
            : string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.##}, {2:0.##}) rotation {3:0.#}", cam.name,
                cam.transform.position.x, cam.transform.position.y, cam.transform.eulerAngles.z))
            + ", music " + (music != null && music.isPlaying && music.clip != null ? music.clip.name : "none"));
        Volume volume = UnityEngine.Object.FindFirstObjectByType<Volume>();
        // Post-processing values are appended only when the first Volume found is enabled and its
        // profile holds both ColorAdjustments and ChromaticAberration.
        if (volume != null && volume.enabled && volume.profile != null
            && volume.profile.TryGet(out ColorAdjustments colour) && volume.profile.TryGet(out ChromaticAberration chromatic))
        {
            sb.Append(string.Format(CultureInfo.InvariantCulture, ", saturation {0:0.##}, chromatic aberration {1:0.##}",
                colour.saturation.value, chromatic.intensity.value));
        }
        sb.AppendLine();
        foreach (GameObject root in EngineHost.Roots())
        {
            // Without the true argument inactive children are skipped, so only active objects are
            // considered.
            foreach (Transform t in root.GetComponentsInChildren<Transform>())
            {
                GameObject go = t.gameObject;
                string shown = Shown(go);
                // The filter is a case-sensitive substring match: "look Hand" lists PlayerHand and
                // RequestHand1 but nothing named with a lowercase "hand" only.
                if (shown != null && go.name.Contains(text))
                {
                    Vector3 p = t.position;
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.##}, {2:0.##}) {3}", go.name, p.x, p.y, shown));
                }
            }
        }
        return sb.ToString();
    }

    static string Shown(GameObject go)
    {
        // One description per object, by precedence: enabled TMP text first, then an enabled
        // SpriteRenderer with a sprite, then an enabled Image with a sprite. Null means nothing
        // visible, and Look skips the object. Newlines in text become " | " so each object stays
        // on one line.
        TMP_Text tmp = go.GetComponent<TMP_Text>();
        if (tmp != null && tmp.enabled)
        {
            return "text \"" + tmp.text.Replace("\n", " | ") + "\" alpha " + tmp.color.a.ToString("0.##", CultureInfo.InvariantCulture)
                + (tmp.font != null ? " font " + tmp.font.name : "");
        }
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        if (sr != null && sr.enabled && sr.sprite != null)
        {
            return "sprite " + sr.sprite.name + " alpha " + sr.color.a.ToString("0.##", CultureInfo.InvariantCulture);
        }
        Image image = go.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null)
        {
            return "image " + image.sprite.name;
        }
        return null;
    }
}
