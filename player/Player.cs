// The start: plays the engine's part for this game. Takes a player's typed commands (taps, keys,
// tilt, touch, the tester windows), runs the game's frames and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Turns one typed command line into input for the game and returns the text to print for it. Run
/// splits the line into a command and an argument. "wait" and "key" advance the game through
/// Engine. "tap" and "touch" go through Send, which finds active UIButtonMessage components for a
/// trigger, narrows them by a path suffix and an optional "#N", and calls Send on every component
/// of the one matching object. Screen uses Holder and Visible to build a text picture of the
/// current panel and UI. The static quit flag is shared with the input loop, and Run and
/// QuitIfAsked set it so a quit is reported once.
/// </summary>
public static class Player
{
    /// <summary>Set once the game has quit.</summary>
    public static bool quit;

    /// <summary>Runs one command line; returns what it prints.</summary>
    public static string Run(string line)
    {
        line = line.Trim();
        // Blank lines and lines starting with "#" print nothing.
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return string.Empty;
        }
        // The line splits at most once, so the argument keeps its inner spaces: "gui Name=Ann Lee"
        // gives the argument "Name=Ann Lee".
        string[] parts = line.Split(new[] { ' ' }, 2);
        string argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        switch (parts[0])
        {
            case "wait":
                // The seconds are parsed with the invariant culture, so "0.5" means half a second
                // in any locale.
                Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                return QuitIfAsked();
            case "tap":
                return Tap(argument) + QuitIfAsked();
            case "key":
                // The key is held for exactly one frame and then released. Enum.Parse is
                // case-sensitive, so "escape" throws where "Escape" works.
                Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), argument), true);
                Engine.Frame();
                Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), argument), false);
                return QuitIfAsked();
            case "tilt":
                // Only the x axis is set, with y and z at zero. No frame runs here, so the tilt is
                // first seen on a later wait, key or gui command.
                Input.SetAcceleration(new Vector3(float.Parse(argument, CultureInfo.InvariantCulture), 0, 0));
                return string.Empty;
            case "touch":
                // Any argument other than "down" counts as a release. A null name lets Send match
                // every active button with that trigger.
                return Send(argument == "down" ? UIButtonMessage.Trigger.OnPress : UIButtonMessage.Trigger.OnRelease, null);
            case "gui":
                // An '=' after the first character types a value, so "gui Name = Ann" types "Ann"
                // into "Name". An argument with no '=', or one starting with '=', is pressed as a
                // whole.
                int equals = argument.IndexOf('=');
                if (equals > 0)
                {
                    GUI.Type(argument.Substring(0, equals).Trim(), argument.Substring(equals + 1).Trim());
                }
                else
                {
                    GUI.Press(argument);
                }
                // One frame runs so the window reacts to the typed text or the press.
                Engine.Frame();
                return string.Empty;
            case "screen":
                return Screen();
            case "quit":
                // quit is set before returning, so the input loop stops and QuitIfAsked does not
                // report this quit a second time.
                Application.Quit();
                quit = true;
                return "quit\n";
        }
        return "unknown command: " + line + "\n";
    }

    static string QuitIfAsked()
    {
        // This reports a quit the game asked for on its own. It fires only once, because it sets
        // quit.
        if (Application.quitRequested && !quit)
        {
            quit = true;
            return "the game quit\n";
        }
        return string.Empty;
    }

    /// <summary>A tap reaches a wired button by its name, a path ending in it ("2/Buy") or its number ("Buy#2").</summary>
    static string Tap(string name)
    {
        return Send(UIButtonMessage.Trigger.OnClick, name);
    }

    static string Send(UIButtonMessage.Trigger trigger, string name)
    {
        // "Buy#2" is the second visible button named Buy.
        int number = 1;
        // A '#' at index 0 does not count, so "#2" stays a plain name. "Buy#2" splits into the
        // name "Buy" and the number 2.
        int hash = name == null ? -1 : name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out number))
        {
            name = name.Substring(0, hash);
        }
        // A match needs the object's path to end in "/" + name. So "Buy" matches "/UI
        // Root/Shop/Buy" but not ".../BigBuy", and "2/Buy" needs a parent named 2.
        List<UIButtonMessage> buttons = UnityEngine.Object.FindObjectsOfType<UIButtonMessage>()
            .Where(b => b.trigger == trigger && b.gameObject.activeInHierarchy && (name == null || Path(b.gameObject).EndsWith("/" + name)))
            .ToList();
        if (hash > 0)
        {
            // One object can carry several UIButtonMessage components, so numbers count distinct
            // objects in the order FindObjectsOfType returns them. "Buy#3" with only two Buy
            // objects leaves no button.
            GameObject numbered = buttons.Select(b => b.gameObject).Distinct().ElementAtOrDefault(number - 1);
            buttons = buttons.Where(b => b.gameObject == numbered).ToList();
        }
        if (buttons.Count == 0)
        {
            return "no visible button " + (name ?? trigger.ToString()) + "\n";
        }
        GameObject buttonGO = buttons[0].gameObject;
        // Components on more than one object count as ambiguous, and nothing is sent. The reply
        // lists each distinct path.
        if (buttons.Any(b => b.gameObject != buttonGO))
        {
            return "several buttons named " + name + ": " + string.Join(", ", buttons.Select(b => Path(b.gameObject)).Distinct()) + " (add #1, #2, ...)\n";
        }
        BoxCollider collider = buttonGO.GetComponent<BoxCollider>();
        // As NGUI routes touches, the UI camera of the button's layer decides whether it takes them.
        UICamera uiCamera = UnityEngine.Object.FindObjectsOfType<UICamera>().FirstOrDefault(c => c.gameObject.layer == buttonGO.layer);
        // A disabled collider, or a same-layer UI camera with useTouch off, blocks the tap. A
        // missing collider or camera does not block it.
        if ((collider != null && !collider.enabled) || (uiCamera != null && !uiCamera.useTouch))
        {
            return "button " + (name ?? trigger.ToString()) + " does not take taps now\n";
        }
        // Every component on the chosen object is sent, so a button wired to several targets fires
        // them all.
        foreach (UIButtonMessage button in buttons)
        {
            button.Send();
        }
        return string.Empty;
    }

    public static string Path(GameObject go)
    {
        string path = string.Empty;
        // The loop walks from the object up to the root, prepending each name, so the result
        // always starts with "/", as in "/UI Root/Shop/Buy".
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            path = "/" + t.gameObject.name + path;
        }
        return path;
    }

    static Transform Holder(UILabel label)
    {
        // A label with no parent is its own holder. When the parent carries a UIButtonMessage and
        // has a parent of its own, the holder is one level higher, so captions of buttons in one
        // row group together.
        Transform parent = label.transform.parent != null ? label.transform.parent : label.transform;
        return parent.GetComponent<UIButtonMessage>() != null && parent.parent != null ? parent.parent : parent;
    }

    static bool Visible(Component component)
    {
        Behaviour behaviour = component as Behaviour;
        // An inactive object or a disabled Behaviour is hidden at once.
        if (!component.gameObject.activeInHierarchy || (behaviour != null && !behaviour.enabled))
        {
            return false;
        }
        // The walk covers the component and each ancestor. A disabled panel, or a panel or other
        // widget with alpha at or below 0.01, hides it: a label under a sprite faded to 0 is
        // hidden.
        for (Transform t = component.transform; t != null; t = t.parent)
        {
            UIPanel panel = t.GetComponent<UIPanel>();
            UIWidget widget = t.GetComponent<UIWidget>();
            if ((panel != null && (!panel.enabled || panel.alpha <= 0.01f)) || (widget != null && widget != component && widget.alpha <= 0.01f))
            {
                return false;
            }
        }
        UIWidget own = component as UIWidget;
        return own == null || own.alpha > 0.01f;
    }

    /// <summary>What is visible: the current panel, its labels, buttons, toggles and bars, and what the engine recorded since.</summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        // With no controller, panel is null, so the header says "(no panel yet)" and the pictures
        // list stays empty.
        KMPanelController controller = UnityEngine.Object.FindObjectOfType<KMPanelController>();
        KMTweenedPanel panel = controller != null ? controller.actualPanel : null;
        // The time is unscaled, so it keeps rising while timeScale is 0 and the screen shows
        // paused.
        screen.AppendLine("== screen: " + (panel != null ? panel.name : "(no panel yet)") + (Time.timeScale == 0 ? " (paused)" : string.Empty)
            + string.Format(CultureInfo.InvariantCulture, " at {0:0.00} s", Time.unscaledTime));
        // The bathtub line appears only when a KMHook exists. It then reads KMWater.instance and
        // KMStage.instance, so both must be set.
        KMHook hook = UnityEngine.Object.FindObjectOfType<KMHook>();
        if (hook != null)
        {
            screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "  bathtub: hook {0} at ({1:0.0}, {2:0.0}), water surface at {3:0.0}, {4} toys and {5} coins in the water",
                hook.moveDirection, hook.transform.position.x, hook.transform.position.y, KMWater.instance.WaterSurface(), KMStage.instance.toys.Count, KMStage.instance.coins.Count)
                + string.Concat(KMStage.instance.toys.OfType<KMSpecialToy>().Select(t => string.Format(CultureInfo.InvariantCulture, ", special toy at ({0:0.0}, {1:0.0})", t.transform.position.x, t.transform.position.y))));
        }
        // Labels are shown by the object that holds them; a button's own label goes with the button.
        foreach (IGrouping<GameObject, UILabel> labels in UnityEngine.Object.FindObjectsOfType<UILabel>()
            .Where(l => Visible(l) && !string.IsNullOrEmpty(l.text)).GroupBy(l => Holder(l).gameObject))
        {
            // A label gets its parent's name as a prefix when that parent is not its holder. Label
            // "Text" on button "Buy" under "Shop" prints "Shop: Buy.Text=…". Line breaks are
            // flattened, so each holder stays on one line.
            screen.AppendLine("  " + labels.Key.name + ": " + string.Join(" | ", labels.Select(l => (Holder(l) != l.transform.parent ? l.transform.parent.name + "." : string.Empty)
                + l.name + "=" + l.text.Replace("\n", " ").Replace("\r", string.Empty))));
        }
        // Buttons use the same click filter that taps need: visible, and a collider that is either
        // missing or enabled. Names are made distinct, so two Buy buttons show once and a tap
        // needs "Buy#1" or "Buy#2".
        List<string> buttons = UnityEngine.Object.FindObjectsOfType<UIButtonMessage>().Where(b => b.trigger == UIButtonMessage.Trigger.OnClick && Visible(b)
            && (b.GetComponent<BoxCollider>() == null || b.GetComponent<BoxCollider>().enabled)).Select(b => b.name).Distinct().ToList();
        screen.AppendLine("  buttons: " + string.Join(", ", buttons));
        // Pictures from an atlas on the current panel, unless a texture drawn above covers them.
        List<string> pictures = UnityEngine.Object.FindObjectsOfType<UISprite>().Where(p => p.atlas != null && !string.IsNullOrEmpty(p.spriteName)
            && Visible(p) && panel != null && Path(p.gameObject).StartsWith(Path(panel.gameObject) + "/")
            && !p.transform.parent.GetComponentsInChildren<UITexture>().Any(t => t.transform.parent == p.transform.parent && Visible(t) && t.depth > p.depth))
            .Select(p => p.spriteName).Distinct().ToList();
        if (pictures.Count > 0)
        {
            screen.AppendLine("  pictures: " + string.Join(", ", pictures));
        }
        // Toggles print on or off, and bars print as percentages: a bar value of 0.75 prints
        // "75%".
        List<string> widgets = UnityEngine.Object.FindObjectsOfType<UIToggle>().Where(Visible).Select(t => t.name + (t.value ? " on" : " off"))
            .Concat(UnityEngine.Object.FindObjectsOfType<UIProgressBar>().Where(Visible).Select(b => string.Format(CultureInfo.InvariantCulture, "{0} {1:0%}", b.name, b.value)))
            .ToList();
        if (widgets.Count > 0)
        {
            screen.AppendLine("  widgets: " + string.Join(", ", widgets));
        }
        if (GUI.drawn.Count > 0)
        {
            // A field's own label is left out: the field's name already says it.
            screen.AppendLine("  window: " + string.Join(" | ", GUI.drawn.Where((d, i) => !(d.StartsWith("label: ") && i + 1 < GUI.drawn.Count
                && GUI.drawn[i + 1].StartsWith("field: ") && GUI.drawn[i + 1].Contains(d.Substring(7) + " = ")))));
        }
        foreach (string record in Engine.TakeRecords())
        {
            screen.AppendLine("  * " + record);
        }
        return screen.ToString();
    }
}
