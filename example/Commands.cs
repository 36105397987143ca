// The player's typed commands (the start's input, in place of touches and the web page's calls): each runs on the
// main loop thread and returns what it prints. `wait` and `quit` are the caller's: Program sleeps or stops.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Commands
{
    // The game's components that take a click: those with an OnClick method.
    static readonly Type[] Clickable = typeof(BingoClient).Assembly.GetTypes()
        .Where(t => typeof(MonoBehaviour).IsAssignableFrom(t)
                    && t.GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
        .ToArray();

    public const string Help = "commands: click PATH | call PATH METHOD [ARG] | slide PATH VALUE | wait SECONDS | show | quit";

    public static string Execute(string line)
    {
        var parts = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return string.Empty;
        var rest = line.Trim().Substring(parts[0].Length).Trim();
        switch (parts[0])
        {
            case "show":
                return string.Join(Environment.NewLine, Show());
            case "wait":
            case "quit":
                return string.Empty;
            case "click":
                return Click(rest);
            case "call" when parts.Length >= 3:
                var target = GameObject.Find(parts[1]);
                if (target == null || !target.activeInHierarchy)
                    return parts[1] + (target == null ? ": no such object" : ": not active");
                if (parts.Length == 4)
                    target.SendMessage(parts[2], parts[3]);
                else
                    target.SendMessage(parts[2]);
                return "called " + parts[2];
            case "slide" when parts.Length == 3:
                var bar = GameObject.Find(parts[1]) is GameObject go ? go.GetComponent<UIProgressBar>() : null;
                if (bar == null || !bar.gameObject.activeInHierarchy)
                    return parts[1] + ": no active slider";
                bar.value = float.Parse(parts[2], CultureInfo.InvariantCulture);
                return "slid to " + bar.value.ToString("0.##", CultureInfo.InvariantCulture);
            default:
                return Help;
        }
    }

    // As a touch: only an object that shows and whose collider, where it has one, is on.
    static string Click(string path)
    {
        var go = GameObject.Find(path);
        if (go == null)
            return path + ": no such object";
        if (!go.activeInHierarchy)
            return path + ": not active";
        if (!On(go))
            return path + ": collider off";
        go.SendMessage("OnClick");
        return "clicked " + path;
    }

    // What a person sees: every label with text (without NGUI's color codes) and bar, then every clickable object
    // and slider; hidden panels (inactive or alpha 0) left out.
    static IEnumerable<string> Show()
    {
        var shown = UnityHost.Roots.SelectMany(Visible).ToList();
        var labels = shown.Select(go => go.GetComponent<UILabel>())
            .Where(l => l != null && l.enabled && !string.IsNullOrEmpty(l.text))
            .Select(l => Path(l.gameObject) + ": " + Regex.Replace(l.text, @"\[([0-9a-fA-F]{6}|-)\]|\r", "").Replace("\n", " | ").Trim());
        var bars = shown.Where(go => go.GetComponent<UIProgressBar>() != null)
            .Select(go => (go.GetComponent<Collider>() != null && On(go) ? "slide " + Path(go) + " " : Path(go) + ": ")
                          + go.GetComponent<UIProgressBar>().value.ToString("0.##", CultureInfo.InvariantCulture)).ToList();
        var clicks = shown.Where(go => Clickable.Any(t => go.GetComponent(t) != null) && On(go)).Select(go => "click " + Path(go));
        return labels.Concat(bars.Where(b => b[0] == '/')).Concat(clicks).Concat(bars.Where(b => b[0] != '/'));
    }

    // As a touch would find it: its collider, where it has one, is on.
    static bool On(GameObject go)
    {
        var collider = go.GetComponent<Collider>();
        return collider == null || collider.enabled;
    }

    static IEnumerable<GameObject> Visible(GameObject go)
    {
        var panel = go.GetComponent<UIPanel>();
        if (!go.activeSelf || (panel != null && panel.alpha <= 0f))
            return Enumerable.Empty<GameObject>();
        var children = Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject);
        return new[] { go }.Concat(children.SelectMany(Visible));
    }

    static string Path(GameObject go)
    {
        return (go.transform.parent == null ? "" : Path(go.transform.parent.gameObject)) + "/" + go.name;
    }
}
