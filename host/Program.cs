// The host program: does Unity's part for the game. It builds the scene, runs frames, reads one
// command a line from standard input (see README.md) and prints the screen on `show`.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Every command goes through Run. After each handled command, good or bad, one frame runs, while
/// wait returns without it.
/// </summary>
public static class Program
{
    /// <summary>
    /// Startup order matters. Output switches to UTF-8 before anything is printed, and the scene is
    /// built and given one frame so its objects wake before the first command. PlayerLoop.Quit runs
    /// once input ends.
    /// </summary>
    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        SceneBuilder.Build();
        PlayerLoop.Frame();
        string line;
        // Input ends at end of stream or at a line that trims to quit, so ' quit ' also stops.
        // Blank lines are skipped and run no frame.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length > 0)
            {
                Run(line.Trim());
            }
        }
        PlayerLoop.Quit();
    }

    /// <summary>Runs one command, then one frame.</summary>
    public static void Run(string line)
    {
        // Words are split on spaces with empty entries dropped, so 'click   btnOK' gives two
        // words. Main passes only trimmed non-blank lines, so a[0] exists there.
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // Each failure becomes a 'bad command' line through the filter below: a missing
            // argument raises IndexOutOfRangeException, an unparsable number FormatException, and
            // an object name that matches nothing ArgumentException from Find.
            switch (a[0])
            {
                case "show":
                    Console.Write(Show(a.Length > 1 ? a[1] : null));
                    break;
                case "click":
                    EventSystem.Click(Find(a[1]));
                    break;
                case "type":
                    // Words after the name are rejoined with single spaces, so 'type box a   b'
                    // sets 'a b'. With no words the field is emptied.
                    Find(a[1]).GetComponent<InputField>().text = a.Length > 2 ? string.Join(" ", a.Skip(2)) : "";
                    break;
                case "drag":
                    EventSystem.Drag(Find(a[1]), new Vector2(F(a[2]), F(a[3])));
                    break;
                case "tap":
                    EasyTouch.Tap(new Vector2(F(a[1]), F(a[2])));
                    break;
                case "fingerdrag":
                    EasyTouch.Drag(new Vector2(F(a[1]), F(a[2])));
                    break;
                case "wheel":
                    Input.SetWheel(F(a[1]));
                    break;
                case "pinch":
                    EasyTouch.Pinch(F(a[1]));
                    break;
                case "mouse":
                    // The fourth word sets the button edge, down or up. Any other word moves the
                    // mouse with both set false.
                    Input.SetMouse(new Vector3(F(a[1]), F(a[2]), 0), a[3] == "down", a[3] == "up");
                    break;
                case "wait":
                    PlayerLoop.Run(F(a[1]));
                    // Returning here skips the trailing frame, so wait only runs PlayerLoop.Run
                    // for the given seconds.
                    return;
                default:
                    Console.WriteLine("unknown command: " + a[0]);
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            Console.WriteLine("bad command: " + line);
        }
        // Also reached after an unknown or rejected command, so the game advances one frame even
        // then.
        PlayerLoop.Frame();
    }

    static float F(string s)
    {
        // InvariantCulture makes '0.5' parse with a dot whatever the machine's locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>The first (NAME#N: the Nth) active object whose name or path tail is NAME, in hierarchy order.</summary>
    static GameObject Find(string name)
    {
        // Only the last '#' counts, and only past index 0. 'btnOK#2' gives tail 'btnOK' and skips
        // one match to return the second, while '#2' is a plain name. A count of 0 or less skips
        // nothing.
        int hash = name.LastIndexOf('#');
        string tail = hash > 0 ? name.Substring(0, hash) : name;
        GameObject go = GameObject.AllInHierarchy().Where(g => g.activeInHierarchy)
            .Where(g => g.transform.PathEndsWith(tail))
            .Skip(hash > 0 ? int.Parse(name.Substring(hash + 1)) - 1 : 0).FirstOrDefault();
        // The ArgumentException lets Run report a missing object as a bad command.
        if (go == null)
        {
            throw new ArgumentException(name);
        }
        return go;
    }

    /// <summary>Each active text on screen as `path: text`, in hierarchy order, under NAME if given.</summary>
    public static string Show(string name)
    {
        StringBuilder sb = new StringBuilder();
        // A name that matches nothing throws from Find before any output is built.
        GameObject under = name == null ? null : Find(name);
        foreach (GameObject go in GameObject.AllInHierarchy().Where(g => g.activeInHierarchy))
        {
            // The whole hierarchy is walked and filtered, which keeps hierarchy order. IsUnder
            // also counts the named object itself.
            if (under != null && !IsUnder(go.transform, under.transform))
            {
                continue;
            }
            // Only one component is read per object, in this order: an InputField's text, an
            // enabled Text, a TextMesh not hidden by its shader, then an enabled Image's sprite
            // name. An empty InputField prints nothing, and a hidden TextMesh stops the Image
            // check.
            string text = go.GetComponent<InputField>() != null ? go.GetComponent<InputField>().text
                : go.GetComponent<Text>() != null && go.GetComponent<Text>().enabled ? go.GetComponent<Text>().text
                : go.GetComponent<TextMesh>() != null ? (Hidden(go) ? null : go.GetComponent<TextMesh>().text)
                : go.GetComponent<Image>() != null && go.GetComponent<Image>().enabled && go.GetComponent<Image>().sprite != null ? go.GetComponent<Image>().sprite.name
                : null;
            if (!string.IsNullOrEmpty(text))
            {
                // Newlines become spaces so each object stays on one output line; text 'a\nb'
                // prints as 'a b'.
                sb.Append(go.transform.Path).Append(": ").Append(text.Replace("\n", " ")).Append('\n');
            }
        }
        return sb.ToString();
    }

    /// <summary>A mesh the army models' shader draws in its hidden look (_State 2) is not on screen.</summary>
    static bool Hidden(GameObject go)
    {
        int state;
        MeshRenderer r = go.GetComponent<MeshRenderer>();
        // An object with no MeshRenderer or no _State entry counts as shown.
        return r != null && r.material.ints.TryGetValue("_State", out state) && state == 2;
    }

    static bool IsUnder(Transform t, Transform root)
    {
        // The walk starts at t itself, so root counts as under itself. A null parent ends it with
        // false.
        for (; t != null; t = t.parent)
        {
            if (t == root)
            {
                return true;
            }
        }
        return false;
    }
}
