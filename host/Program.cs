// The host: does the Unity engine's part for the game. It builds scene 0 (Scenes.LogoScene), builds scene 1 when
// Application.LoadLevel(1) asks, and reads a player's commands from standard input, one a line (README, "Commands").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.onLoadLevel = level =>
        {
            if (level != 1) return;
            Scenes.MainScene();
            Console.WriteLine("scene 1");
        };
        Scenes.LogoScene();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0 || a[0].StartsWith("#")) continue;
            Console.WriteLine("> " + string.Join(" ", a));
            try { if (!Run(a, line.Trim())) break; }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); } // the game's own, as Unity logs it
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        if (Engine.quit) Console.WriteLine("quit");
        return 0;
    }

    public static bool Run(string[] a, string line)
    {
        switch (a[0])
        {
            case "frames": Frames(int.Parse(a[1])); break;
            case "wait": Frames((int)Math.Round(float.Parse(a[1]) * 60)); break;
            case "press": Press(a); break;
            case "click": Click(a); break;
            case "swipe":
                float dx = float.Parse(a[1]), dy = a.Length > 2 ? float.Parse(a[2]) : 0;
                var from = new Vector3(-dx / 2, -6 - dy / 2);
                Pointer(from, null, from + new Vector3(dx, dy));
                break;
            case "key": Input.PressKey(Enum.Parse<KeyCode>(a[1], true)); Frames(1); break;
            case "type":
                InputField f = Live<InputField>().OrderBy(x => !x.isFocused).FirstOrDefault() ?? throw new Exception("no input field");
                f.text = line.Length > 5 ? line.Substring(5) : "";
                Frames(1);
                break;
            case "focus": Engine.SendApplicationFocus(a[1] == "in"); Frames(1); break;
            case "screen": Screen(); break;
            case "quit": return false;
            default: throw new Exception("unknown command " + a[0]);
        }
        return true;
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n && !Engine.quit; i++) Engine.Frame();
    }

    // Every object, depth first in hierarchy order.
    static IEnumerable<GameObject> All() => Engine.roots.SelectMany(g => Tree(g.transform));
    static IEnumerable<GameObject> Tree(Transform t) => new[] { t.gameObject }.Concat(t.Cast<Transform>().SelectMany(Tree));
    static IEnumerable<T> Live<T>() => All().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>());

    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    // An active object whose path is the given one or ends with it.
    static GameObject Find(string path) =>
        All().FirstOrDefault(g => g.activeInHierarchy && ("/" + Path(g.transform)).EndsWith("/" + path)) ?? throw new Exception("no active " + path);

    // press [path] Component.Method [argument]: calls it as a button's onClick does; press path: clicks that button.
    static void Press(string[] a)
    {
        bool hasPath = !a[1].Contains('.') || a[1].Contains('/');
        GameObject at = hasPath ? Find(a[1]) : null;
        if (hasPath && a.Length == 2)
        {
            Button b = at.GetComponent<Button>();
            if (b == null || !b.interactable) throw new Exception("no button " + a[1]);
            b.onClick.Invoke();
            Frames(1);
            return;
        }
        string[] cm = a[hasPath ? 2 : 1].Split('.');
        string[] args = a.Skip(hasPath ? 3 : 2).ToArray();
        MonoBehaviour c = (at == null ? Live<MonoBehaviour>() : at.GetComponentsInChildren<MonoBehaviour>())
            .FirstOrDefault(x => x.GetType().Name == cm[0]) ?? throw new Exception("no active " + cm[0]);
        MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == cm[1] && x.GetParameters().Length == args.Length)
            ?? throw new Exception("no method " + a[hasPath ? 2 : 1]);
        ParameterInfo[] ps = m.GetParameters();
        m.Invoke(c, args.Select((s, i) => Convert.ChangeType(s, ps[i].ParameterType)).ToArray());
        Frames(1);
    }

    // click path | click level N | click X Y (world): the mouse goes down and up there, a frame each.
    static void Click(string[] a)
    {
        if (a.Length == 3 && float.TryParse(a[1], out float x) && float.TryParse(a[2], out float y))
        {
            Pointer(new Vector3(x, y), null);
            return;
        }
        GameObject g = a[1] == "level"
            ? Live<ifcLevel>().FirstOrDefault(l => l.level == int.Parse(a[2]) - 1)?.gameObject ?? throw new Exception("no level " + a[2])
            : Find(a[1]);
        Pointer(g.transform.position, g);
    }

    // Mouse down at a world point (one frame), optionally a drag to another over ten frames, then up (one frame).
    // A button on the target or above it takes the click; otherwise the topmost active pointer area of the scene.
    static void Pointer(Vector3 world, GameObject target, Vector3? to = null)
    {
        Button b = null;
        for (Transform t = target?.transform; t != null && b == null; t = t.parent) b = t.GetComponent<Button>();
        if (b != null && !(b.isActiveAndEnabled && b.interactable)) b = null;
        var area = b != null ? default : Scenes.pointer.FirstOrDefault(p => p.go.activeInHierarchy);
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(world));
        Input.PressMouse();
        Handle(area.down);
        Frames(1);
        for (int i = 1; to.HasValue && i <= 10; i++)
        {
            Input.SetMousePosition(Camera.main.WorldToScreenPoint(Vector3.Lerp(world, to.Value, i / 10f)));
            Frames(1);
        }
        Input.ReleaseMouse();
        Handle(b != null ? b.onClick.Invoke : area.up);
        if (b == null && !to.HasValue) Handle(area.click);
        Frames(1);
    }

    // As Unity's event system does, an exception in a handler is logged and the frame goes on.
    static void Handle(Action a)
    {
        try { a?.Invoke(); }
        catch (Exception e) { Debug.LogException(e); }
    }

    static bool OnScreen(Vector3 p)
    {
        Vector3 v = Camera.main.WorldToScreenPoint(p);
        return v.x >= 0 && v.x <= UnityEngine.Screen.width && v.y >= 0 && v.y <= UnityEngine.Screen.height;
    }

    static bool IsPanel(GameObject g) => Scenes.panels.Contains(g) || g.GetComponent<Bomb>() != null;

    // Each active panel with its visible texts ("(text)" when dimmed, " #rrggbb" when coloured), the zone map's
    // level buttons, in a game each grid's cells ("." empty, digits for colours, S skull, B bomb), and the running cell waves.
    static void Screen()
    {
        Console.WriteLine("--- screen");
        foreach (GameObject g in All().Where(g => g.activeInHierarchy && IsPanel(g)))
        {
            var texts = new List<string>();
            Collect(g.transform, texts, true);
            if (g == Interface.instance?.zonesT.gameObject)
            {
                var levels = Live<ifcLevel>().Where(l => l.level >= 0 && OnScreen(l.transform.position)).OrderBy(l => l.level).Select(l =>
                {
                    int stars = Array.IndexOf(l.overSpriteModels, l.overSprite.sprite);
                    return (l.level + 1) + ":" + (l.outlineWave.activeSelf ? "next" : !l.interactable ? "locked" : "open") + (stars > 0 ? "*" + stars : "");
                });
                if (levels.Any()) texts.Add("levels " + string.Join(" ", levels));
            }
            if (texts.Count > 0) Console.WriteLine("[" + g.name + "] " + string.Join(" | ", texts));
        }
        Game2 game = Game2.instance;
        Drawing d = game?.currentDrawing;
        if (game != null && game.inGame && d != null)
        {
            foreach (DrawingInstance grid in new[] { game.model_quad }.Concat(game.reflex_quad).Where(q => q.original != null))
            {
                Console.WriteLine("[Grid " + grid.name + "]");
                var rows = Enumerable.Range(0, d.height).Select(_ => new char[d.width]).ToArray();
                for (int i = 0; i < grid.original.Count; i++)
                {
                    Cubi c = grid.original[i];
                    int s = grid == game.model_quad && i >= d.revealed ? 0 : c.rstate;
                    rows[c.y][c.x] = c.skull ? 'S' : c.bomb && s == 0 ? 'B' : s == 0 ? '.' : (char)('0' + s);
                }
                foreach (char[] r in rows) Console.WriteLine("  " + new string(r));
            }
            foreach (FullTip t in Live<FullTip>())
            {
                CubiInstance near = game.reflex_quad[0].instances.OrderBy(c => (c.Position().pos - t.transform.position).sqrMagnitude).FirstOrDefault();
                if (near != null) Console.WriteLine("[Tip] " + near.name);
            }
        }
        int waves = Live<Wave>().Count(w => w.active);
        if (waves > 0) Console.WriteLine("[Waves] " + waves);
        Console.WriteLine("---");
    }

    static void Collect(Transform t, List<string> texts, bool top)
    {
        if (!t.gameObject.activeSelf || (!top && IsPanel(t.gameObject))) return;
        Text x = t.GetComponent<Text>();
        if (x != null && x.enabled && x.text != "" && x.color.a > 0.02f && OnScreen(t.position))
        {
            Color c = x.color;
            string s = x.text.Replace("\n", " ");
            if (c.a < 0.95f) s = "(" + s + ")";
            if (c.r < 0.98f || c.g < 0.98f || c.b < 0.98f) s += " #" + ((int)(c.r * 255 + .5f) << 16 | (int)(c.g * 255 + .5f) << 8 | (int)(c.b * 255 + .5f)).ToString("x6");
            texts.Add(s);
        }
        foreach (Transform ch in t) Collect(ch, texts, false);
    }
}
