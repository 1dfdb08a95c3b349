// The start: plays the engine's part for this game. Takes a player's typed commands (taps, keys,
// tilt, touch, the tester windows), runs the game's frames and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Player
{
    /// <summary>Runs one command line; returns what it prints. False in `running` after quit.</summary>
    public static bool running = true;

    public static string Run(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return string.Empty;
        }
        string[] parts = line.Split(new[] { ' ' }, 2);
        string argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        switch (parts[0])
        {
            case "wait":
                Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                return QuitIfAsked();
            case "tap":
                return Tap(argument) + QuitIfAsked();
            case "key":
                Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), argument), true);
                Engine.Frame();
                Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), argument), false);
                return QuitIfAsked();
            case "tilt":
                Input.SetAcceleration(new Vector3(float.Parse(argument, CultureInfo.InvariantCulture), 0, 0));
                return string.Empty;
            case "touch":
                return Send(argument == "down" ? UIButtonMessage.Trigger.OnPress : UIButtonMessage.Trigger.OnRelease, null);
            case "gui":
                int equals = argument.IndexOf('=');
                if (equals > 0)
                {
                    GUI.Type(argument.Substring(0, equals).Trim(), argument.Substring(equals + 1).Trim());
                }
                else
                {
                    GUI.Press(argument);
                }
                Engine.Frame();
                return string.Empty;
            case "screen":
                return Screen();
            case "quit":
                Application.Quit();
                running = false;
                return "quit\n";
        }
        return "unknown command: " + line + "\n";
    }

    static string QuitIfAsked()
    {
        if (Application.quitRequested && running)
        {
            running = false;
            return "the game quit\n";
        }
        return string.Empty;
    }

    /// <summary>A tap reaches a wired button by its name (or a path ending in it, as "0 mission/Skip").</summary>
    static string Tap(string name)
    {
        return Send(UIButtonMessage.Trigger.OnClick, name);
    }

    static string Send(UIButtonMessage.Trigger trigger, string name)
    {
        List<UIButtonMessage> buttons = UnityEngine.Object.FindObjectsOfType<UIButtonMessage>()
            .Where(b => b.trigger == trigger && b.gameObject.activeInHierarchy && (name == null || Path(b.gameObject).EndsWith("/" + name)))
            .ToList();
        if (buttons.Count == 0)
        {
            return "no visible button " + (name ?? trigger.ToString()) + "\n";
        }
        GameObject buttonGO = buttons[0].gameObject;
        if (buttons.Any(b => b.gameObject != buttonGO))
        {
            return "several buttons named " + name + ": " + string.Join(", ", buttons.Select(b => Path(b.gameObject)).Distinct()) + "\n";
        }
        BoxCollider collider = buttonGO.GetComponent<BoxCollider>();
        // As NGUI routes touches, the UI camera of the button's layer decides whether it takes them.
        UICamera uiCamera = UnityEngine.Object.FindObjectsOfType<UICamera>().FirstOrDefault(c => c.gameObject.layer == buttonGO.layer);
        if ((collider != null && !collider.enabled) || (uiCamera != null && !uiCamera.useTouch))
        {
            return "button " + (name ?? trigger.ToString()) + " does not take taps now\n";
        }
        foreach (UIButtonMessage button in buttons)
        {
            button.Send();
        }
        return string.Empty;
    }

    public static string Path(GameObject go)
    {
        string path = string.Empty;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            path = "/" + t.gameObject.name + path;
        }
        return path;
    }

    static bool Visible(Component component)
    {
        Behaviour behaviour = component as Behaviour;
        if (!component.gameObject.activeInHierarchy || (behaviour != null && !behaviour.enabled))
        {
            return false;
        }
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
        KMPanelController controller = UnityEngine.Object.FindObjectOfType<KMPanelController>();
        KMTweenedPanel panel = controller != null ? controller.actualPanel : null;
        screen.AppendLine("== screen: " + (panel != null ? panel.name : "(no panel yet)") + (Time.timeScale == 0 ? " (paused)" : string.Empty)
            + string.Format(CultureInfo.InvariantCulture, " at {0:0.00} s", Time.unscaledTime));
        foreach (IGrouping<GameObject, UILabel> labels in UnityEngine.Object.FindObjectsOfType<UILabel>()
            .Where(l => Visible(l) && !string.IsNullOrEmpty(l.text)).GroupBy(l => l.transform.parent != null ? l.transform.parent.gameObject : l.gameObject))
        {
            screen.AppendLine("  " + labels.Key.name + ": " + string.Join(" | ", labels.Select(l => l.name + "=" + l.text.Replace("\n", " ").Replace("\r", string.Empty))));
        }
        List<string> buttons = UnityEngine.Object.FindObjectsOfType<UIButtonMessage>().Where(b => b.trigger == UIButtonMessage.Trigger.OnClick && Visible(b)
            && (b.GetComponent<BoxCollider>() == null || b.GetComponent<BoxCollider>().enabled)).Select(b => b.name).Distinct().ToList();
        screen.AppendLine("  buttons: " + string.Join(", ", buttons));
        List<string> widgets = UnityEngine.Object.FindObjectsOfType<UIToggle>().Where(Visible).Select(t => t.name + (t.value ? " on" : " off"))
            .Concat(UnityEngine.Object.FindObjectsOfType<UIProgressBar>().Where(Visible).Select(b => string.Format(CultureInfo.InvariantCulture, "{0} {1:0%}", b.name, b.value)))
            .ToList();
        if (widgets.Count > 0)
        {
            screen.AppendLine("  widgets: " + string.Join(", ", widgets));
        }
        if (GUI.drawn.Count > 0)
        {
            screen.AppendLine("  window: " + string.Join(" | ", GUI.drawn));
        }
        foreach (string record in Engine.TakeRecords())
        {
            screen.AppendLine("  * " + record);
        }
        return screen.ToString();
    }
}
