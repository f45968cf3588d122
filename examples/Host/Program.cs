// The host's part, as Unity would play it: builds the scenes and prefabs in code (Scenes), starts
// AgeSelectorScene, runs frames and passes on the user's typed taps. It holds no game logic.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Console.WriteLine("Commands: OBJECT METHOD [ARG] | type OBJECT TEXT | tap OBJECT | drag OBJECT X Y | wait SECONDS | show | quit");
        Scenes.RegisterAll();
        SceneManager.LoadScene("AgeSelectorScene");
        // Lets the first scene run half a second before any command is read, so its start-up work
        // shows before the first command is handled.
        PlayerLoop.RunSeconds(0.5f);
        string line;
        // Ends at end of input or on a line that trims to quit; blank lines are skipped without
        // running any frames.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length == 0) continue;
            try
            {
                Run(line.Trim());
            }
            catch (Exception e)
            {
                Console.WriteLine("? " + e.Message);
            }
            // Every non-blank command, whether it failed or not, is followed by half a second of
            // frames, so the coroutines and tweens it started can move on.
            PlayerLoop.RunSeconds(0.5f);
        }
    }

    // OBJECT METHOD [ARG] | type OBJECT TEXT | tap OBJECT | drag OBJECT X Y | wait SECONDS | show
    public static void Run(string line)
    {
        // At most three words: the third keeps any further spaces, so "type mail a b" sets the
        // text "a b", and "drag X 3 4" leaves "3 4" to be split below.
        string[] w = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "show": Console.Write(Show()); return;
            case "wait": PlayerLoop.RunSeconds(Number(w[1])); return;
            // With no text after the object name the field is set to empty.
            case "type": Find(w[1]).GetComponent<InputField>().text = w.Length > 2 ? w[2] : ""; return;
            case "tap": Find(w[1]).GetComponent<tk2dUIItem>().SimulateClick(); return;
            case "drag":
                string[] xy = w[2].Split(' ');
                Find(w[1]).GetComponent<tk2dUIDragItem>().DragTo(new Vector3(Number(xy[0]), Number(xy[1]), 0));
                return;
        }
        int n;
        // The third word is passed as an int when it parses, else as the active object of that
        // name, else as the plain string; with only two words no argument is passed.
        object arg = w.Length < 3 ? null : int.TryParse(w[2], out n) ? n : (object)Find(w[2], false) ?? w[2];
        Find(w[0]).SendMessage(w[1], arg);
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    // The active object of that name; NAME#K is the K-th of them.
    public static GameObject Find(string name, bool required = true)
    {
        string[] parts = name.Split('#');
        // Without a # suffix the first match is taken; "Star#2" skips one object named Star and
        // takes the next.
        int k = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        // Order follows FindObjectsOfType, which returns only active objects, so inactive ones are
        // never found.
        GameObject go = UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.name == parts[0]).Skip(k - 1).FirstOrDefault();
        if (go == null && required) throw new ArgumentException("no active object named " + name);
        return go;
    }

    // What the screen shows: the active objects, with their texts, colours, images and values.
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        // Walks down from each root object, so every shown object appears once, indented two
        // spaces per level.
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null)) Show(go.transform, "", sb);
        return sb.ToString();
    }

    static void Show(Transform t, string indent, StringBuilder sb)
    {
        // Hidden objects are left out together with their children: inactive ones, and those
        // scaled to zero on x, like the metronome screen built with zero scale.
        if (!t.gameObject.activeSelf || t.localScale.x == 0) return;
        sb.Append(indent + t.name);
        foreach (Component c in t.gameObject.GetComponents<Component>())
        {
            sb.Append(Describe(c));
        }
        sb.AppendLine();
        foreach (Transform child in t) Show(child, indent + "  ", sb);
    }

    static string Describe(Component c)
    {
        // Only notable states add text: a colour when a graphic is not white, a button when
        // disabled, a source while playing, and a tk2d item when disabled, shown as locked.
        string colour = c is Graphic && ((Graphic)c).color != Color.white ? " " + ((Graphic)c).color : "";
        if (c is Text) return " text=\"" + ((Text)c).text + "\"" + colour;
        if (c is InputField) return " input=\"" + ((InputField)c).text + "\"";
        if (c is RawImage) return " image=" + (((RawImage)c).texture == null ? "none" : ((RawImage)c).texture.name) + colour;
        if (c is Image) return " sprite=" + (((Image)c).sprite == null ? "none" : ((Image)c).sprite.name) + colour;
        if (c is Slider) return " slider=" + ((Slider)c).value.ToString("F2", CultureInfo.InvariantCulture);
        if (c is Button && !((Button)c).enabled) return " (button off)";
        if (c is AudioSource && ((AudioSource)c).isPlaying) return " playing=" + ((AudioSource)c).clip.name;
        if (c is tk2dSprite) return " sprite=" + (((tk2dSprite)c).CurrentSprite == null ? "none" : ((tk2dSprite)c).CurrentSprite.name) + " at " + c.transform.position;
        if (c is tk2dUIItem && !((tk2dUIItem)c).enabled) return " (locked)";
        return "";
    }
}
