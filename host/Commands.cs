// The host's typed commands (shared/DESIGN.md): they act as the player's pointer, keyboard and
// mouse, run frames and print what the screen shows.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Reads one typed command per line and acts on the running scene. Objects are found by path
/// through Engine.FindPath, pointer events are sent straight to their components, and keys and axes
/// are set on Input. Show and Tree write the screen's text or the object tree to the output writer.
/// A bad argument throws CommandException, which Run turns into a printed message, and any engine
/// errors added while the command ran are printed after it. Each acting command ends by calling
/// Engine.Step, or Engine.Run for the seconds given.
/// </summary>
public class Commands
{
    readonly TextWriter m_Out;
    public Commands(TextWriter output) { m_Out = output; }

    /// <summary>Runs one command line; false after quit.</summary>
    public bool Run(string line)
    {
        line = line.Trim();
        // Blank lines and lines starting with # do nothing and keep the session going.
        if (line.Length == 0 || line.StartsWith("#")) return true;
        // Only the first space splits, so rest keeps the arguments' own spaces: "type
        // Canvas/Login/Main/Username a b" gives cmd "type" and rest "Canvas/Login/Main/Username a
        // b".
        string[] parts = line.Split(new[] { ' ' }, 2);
        string cmd = parts[0].ToLowerInvariant(), rest = parts.Length > 1 ? parts[1].Trim() : "";
        // The error count taken before the command lets the loop below print only the errors added
        // during it, each by its first line.
        int errors = Engine.Errors.Count;
        try
        {
            switch (cmd)
            {
                case "quit": return false;
                case "show": m_Out.Write(Show()); break;
                case "tree": m_Out.Write(Tree(rest)); break;
                case "wait": Engine.Run(Num(rest)); break;
                case "click": Pointer(rest, "click"); break;
                case "down": Pointer(rest, "down"); break;
                case "hover": Pointer(rest, "hover"); break;
                case "leave": Pointer(rest, "leave"); break;
                case "call": Call(rest); break;
                case "type": Type(rest); break;
                case "slide": Slide(rest); break;
                case "key": Key(rest, 0); break;
                // "hold W+D 2" splits at the last space into "W+D" and "2", which holds both keys
                // for two seconds.
                case "hold": { string[] a = Split2(rest); Key(a[0], Num(a[1])); break; }
                case "axis": Axis(rest); break;
                case "look": Look(rest); break;
                default: m_Out.WriteLine("unknown command: " + cmd); break;
            }
        }
        catch (CommandException e) { m_Out.WriteLine(e.Message); }
        for (int i = errors; i < Engine.Errors.Count; i++) m_Out.WriteLine("! " + Engine.Errors[i].Split('\n')[0]);
        // Application.Quitting also makes Run return false, so a quit started by game code ends
        // the session just like the quit command.
        return !Application.Quitting;
    }

    class CommandException : Exception { public CommandException(string m) : base(m) { } }

    static float Num(string s)
    {
        float f;
        // Parsing uses the invariant culture, so "0.5" works on any system and "0,5" is rejected.
        if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) throw new CommandException("not a number: " + s);
        return f;
    }

    static string[] Split2(string s)
    {
        // The split is at the last space, so a path may contain spaces: "Canvas/Settings/Volume
        // 0.3" gives the path and "0.3".
        int i = s.LastIndexOf(' ');
        if (i < 0) throw new CommandException("missing argument");
        return new[] { s.Substring(0, i).Trim(), s.Substring(i + 1).Trim() };
    }

    /// <summary>Finds an object by its path; a path may end in spaces-free words only, arguments follow it.</summary>
    static GameObject Find(string path)
    {
        GameObject go = Engine.FindPath(path);
        if (go == null) throw new CommandException("no object at " + path);
        return go;
    }

    /// <summary>Splits "path arg..." where the path is the longest prefix that names an object.</summary>
    static GameObject FindPrefix(string s, out string rest)
    {
        string[] words = s.Split(' ');
        // The longest prefix is tried first. For "Canvas/Login/Main/Username alice smith", the
        // three-word and two-word strings name nothing, so the one-word path wins and rest is
        // "alice smith".
        for (int n = words.Length; n >= 1; n--)
        {
            GameObject go = Engine.FindPath(string.Join(" ", words.Take(n)));
            if (go != null) { rest = string.Join(" ", words.Skip(n)); return go; }
        }
        throw new CommandException("no object at " + s);
    }

    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("== " + Engine.ActiveSceneName + " ==");
        // Only active, enabled Text components with non-empty text are listed, each under its
        // object's path, with line breaks shown as " / ".
        foreach (GameObject go in Engine.SceneObjects())
            foreach (Text t in go.GetComponents<Text>())
                if (t.isActiveAndEnabled && t.text.Length > 0)
                    sb.AppendLine(Engine.PathOf(go) + ": " + t.text.Replace("\n", " / "));
        foreach (string g in Engine.GuiText) sb.AppendLine("gui: " + g.Replace("\n", " / "));
        return sb.ToString();
    }

    static string Tree(string path)
    {
        StringBuilder sb = new StringBuilder();
        if (path.Length > 0) TreeOf(Find(path).transform, 0, sb);
        else foreach (GameObject root in Engine.Roots()) TreeOf(root.transform, 0, sb);
        return sb.ToString();
    }

    static void TreeOf(Transform t, int depth, StringBuilder sb)
    {
        GameObject go = t.gameObject;
        // Each depth adds two spaces of indent. "(inactive)" follows activeSelf, so a child under
        // an inactive parent is not marked itself. Transform is left out of the component list.
        sb.Append(new string(' ', depth * 2)).Append(go.name).Append(go.activeSelf ? "" : " (inactive)").Append(" [")
            .Append(string.Join(", ", go.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name)))
            .AppendLine("]");
        foreach (Transform c in t) TreeOf(c, depth + 1, sb);
    }

    static void Pointer(string path, string kind)
    {
        GameObject go = Find(path);
        // clickTime is never below 0.01, even while unscaled time is still zero at start.
        PointerEventData data = new PointerEventData(EventSystem.current) { clickTime = Math.Max(Time.unscaledTime, 0.01f), clickCount = 1 };
        foreach (Component c in go.GetComponents<Component>())
        {
            // Disabled behaviours are skipped; components that are not Behaviours are always
            // tried.
            if (c is Behaviour && !((Behaviour)c).isActiveAndEnabled) continue;
            if (kind == "click" && c is IPointerClickHandler) ((IPointerClickHandler)c).OnPointerClick(data);
            // Besides reaching any IPointerClickHandler, a click calls a Button's onClick directly
            // and gives an InputField focus.
            if (kind == "click" && c is Button) ((Button)c).onClick.Invoke();
            if (kind == "click" && c is InputField) ((InputField)c).SetFocus(true);
            if (kind == "down" && c is IPointerDownHandler) ((IPointerDownHandler)c).OnPointerDown(data);
            if (kind == "hover" && c is IPointerEnterHandler) ((IPointerEnterHandler)c).OnPointerEnter(data);
            if (kind == "leave" && c is IPointerExitHandler) ((IPointerExitHandler)c).OnPointerExit(data);
        }
        Engine.Step();
    }

    static void Call(string s)
    {
        string rest;
        GameObject go = FindPrefix(s, out rest);
        string[] words = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || !words[0].Contains(".")) throw new CommandException("usage: call path Component.Method [args]");
        // Type and method are split at the last dot. The type is matched against the component's
        // short class name, and the first matching component is used.
        string typeName = words[0].Substring(0, words[0].LastIndexOf('.')), method = words[0].Substring(words[0].LastIndexOf('.') + 1);
        Component comp = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == typeName);
        if (comp == null) throw new CommandException("no " + typeName + " on " + Engine.PathOf(go));
        string[] args = words.Length > 1 ? words[1].Split(' ') : new string[0];
        MethodInfo m = comp.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
        if (m == null) throw new CommandException("no public " + method + " with " + args.Length + " argument(s) on " + typeName);
        // Enum parameters are parsed by member name; everything else goes through
        // Convert.ChangeType with the invariant culture, so "0.5" converts the same way on any
        // system.
        object[] values = m.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i])
            : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        try { m.Invoke(comp, values); }
        catch (TargetInvocationException e) { Engine.ReportException(e.InnerException, comp, method); }
        Engine.Step();
    }

    static void Type(string s)
    {
        string rest;
        GameObject go = FindPrefix(s, out rest);
        InputField f = go.GetComponent<InputField>();
        if (f == null) throw new CommandException("no InputField on " + Engine.PathOf(go));
        // The text after the path replaces the field's text, spaces included; with nothing after
        // the path, the field is emptied.
        f.text = rest;
        Engine.Step();
    }

    static void Slide(string s)
    {
        string[] a = Split2(s);
        Slider sl = Find(a[0]).GetComponent<Slider>();
        if (sl == null) throw new CommandException("no Slider on " + a[0]);
        // Setting value directly also calls the slider's onValueChanged listeners, such as the
        // AudioSetting listener on the login scene's Volume slider.
        sl.value = Num(a[1]);
        Engine.Step();
    }

    static KeyCode KeyOf(string name)
    {
        KeyCode k;
        if (!Enum.TryParse(name, true, out k)) throw new CommandException("no key " + name);
        return k;
    }

    /// <summary>Presses the key, or several together written as W+D, for the seconds (one frame at 0).</summary>
    static void Key(string names, float seconds)
    {
        KeyCode[] keys = names.Split('+').Select(KeyOf).ToArray();
        foreach (KeyCode k in keys) Input.SetKey(k, true);
        // With seconds 0 the keys stay down for exactly one step; a separate step always follows
        // their release.
        if (seconds > 0) Engine.Run(seconds); else Engine.Step();
        foreach (KeyCode k in keys) Input.SetKey(k, false);
        Engine.Step();
    }

    static void Axis(string s)
    {
        string[] a = s.Split(' ');
        if (a.Length < 3) throw new CommandException("usage: axis name value seconds");
        // Only the last two words are numbers, so an axis name may contain spaces: "axis Mouse X 1
        // 0.5" sets "Mouse X" to 1 for 0.5 seconds, then back to 0 with no further step.
        string name = string.Join(" ", a.Take(a.Length - 2));
        Input.SetAxis(name, Num(a[a.Length - 2]));
        Engine.Run(Num(a[a.Length - 1]));
        Input.SetAxis(name, 0);
    }

    static void Look(string path)
    {
        GameObject target = Find(path);
        Camera cam = Camera.main;
        if (cam == null) throw new CommandException("no main camera");
        // A player's camera is turned as the mouse turns him: his body about Y, the camera up and down
        // (SinglePlayerDamage turns a hit player's camera back to its rest, so a camera turn alone fades).
        Transform root = cam.transform.root;
        Vector3 flat = target.transform.position - root.position;
        flat.y = 0;
        // The body turns only when the camera sits under a different root that carries a
        // CharacterController, and the target is not straight above or below it; otherwise only
        // the camera turns.
        if (root != cam.transform && root.GetComponent<CharacterController>() != null && flat.sqrMagnitude > 1e-6f)
            root.rotation = Quaternion.LookRotation(flat);
        cam.transform.LookAt(target.transform.position);
        Engine.Step();
    }
}
