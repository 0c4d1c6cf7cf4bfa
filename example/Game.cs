/*
 * Builds and activates the scene, then drives the engine in fixed frames and turns text actions
 * into engine input. Each action is resolved against controls that are currently visible and
 * interactable, then the engine runs 0.1 s, and the result is a plain-text rendering of the
 * screen. Controls are looked up by name, by an ancestor/name path, or by name#k. Screen walks the
 * open windows and the HUD, and keeps a set of already reported message objects so that each
 * message is printed once across calls. Look draws the current map as a character grid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A running game: the scene activated, frames of 1/30 s, the player's actions and the screen.
/// </summary>
public class Game
{
    /// <summary>
    /// Every step of Run advances the engine by this amount, so both `wait SECONDS` and the 0.1 s
    /// settle after each action are counted in these frames.
    /// </summary>
    public const float Frame = 1 / 30f;
    /// <summary>
    /// Message objects that Screen has already printed. Because Screen adds each one here the first
    /// time it sees it, a message appears in one screen only, even while its object stays alive
    /// across later calls.
    /// </summary>
    readonly HashSet<GameObject> shownMessages = new HashSet<GameObject>();

    public Game(GameManager.RunMode mode = GameManager.RunMode.SDKFunc)
    {
        // Reset comes first so that state left by an earlier Game or example run does not carry
        // into this scene. The 0.1 s run lets the newly activated scene pass its first frames
        // before anything reads the screen.
        Engine.Reset();
        Scene.Build(mode).SetActive(true);
        Run(0.1f);
    }

    public void Run(float seconds)
    {
        // The loop counts frames rather than elapsed time. Run(0.1f) steps three frames, at t = 0,
        // 1/30 and 2/30. After the third step t is about 0.1, and the 1e-4 margin keeps float
        // rounding from allowing a fourth frame. A quit request ends the loop early.
        for (float t = 0; t < seconds - 1e-4f && !Engine.QuitRequested; t += Frame) Engine.Step(Frame);
    }

    /// <summary>
    /// One action: tap, click NAME, type NAME TEXT, slide NAME VALUE, key NAME, wait SECONDS, look.
    /// Returns the screen after it.
    /// </summary>
    public string Do(string action)
    {
        // The split makes at most three parts, so the TEXT of `type NAME TEXT` keeps its spaces. A
        // blank action leaves parts empty, and parts[0] then throws IndexOutOfRangeException,
        // which the second catch turns into the missing-value message.
        var parts = action.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string error = null;
        try
        {
            switch (parts[0])
            {
                case "tap":
                    // Any visible window other than Playing, or a visible tutorial mask, counts as
                    // covering the play area.
                    var others = Windows().Where(w => Visible(w) && w.name != "Playing").Select(w => w.name).ToList();
                    // Find returns an error text, so a non-null result means the Touch button
                    // under Playing is not both visible and interactable.
                    if (Find<Button>("Playing/Touch", out var touch) != null) error = "the play area is not shown";
                    else if (others.Count > 0 || Visible(GameObject.FindObjectOfType<GamePlayingWindow>().MaskImg)) error = "the play area is covered";
                    else touch.onClick.Invoke();
                    break;
                case "click":
                    // A Button is invoked and a Toggle is flipped. A slider or input field found
                    // by click is left unchanged, and error stays null.
                    error = Find<Selectable>(parts[1], out var s);
                    if (s is Button b) b.onClick.Invoke();
                    else if (s is Toggle toggle) toggle.isOn = !toggle.isOn;
                    break;
                case "type":
                    error = Find<InputField>(parts[1], out var input);
                    // With no TEXT the field is cleared.
                    if (input != null) input.text = parts.Length > 2 ? parts[2] : "";
                    break;
                case "slide":
                    error = Find<Slider>(parts[1], out var slider);
                    // Parsing uses the invariant culture, so "0.5" reads the same on any locale. A
                    // missing VALUE throws IndexOutOfRangeException and is reported as a missing
                    // value.
                    if (slider != null) slider.value = float.Parse(parts[2], CultureInfo.InvariantCulture);
                    break;
                case "key":
                    Engine.PressKey(Enum.Parse<KeyCode>(parts[1]));
                    break;
                case "wait":
                    // `wait` returns directly and skips the extra 0.1 s run that the other actions
                    // get.
                    Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
                    return Screen();
                case "look":
                    return Look();
                default:
                    error = "actions: tap, click NAME, type NAME TEXT, slide NAME VALUE, key NAME, wait SECONDS, look";
                    break;
            }
        }
        catch (Exception e) when (!(e is IndexOutOfRangeException))
        {
            // Any other exception, such as an unknown key name or an unparsable number, is only
            // logged. The screen is still returned, with no error line.
            Debug.LogException(e);
        }
        catch (IndexOutOfRangeException)
        {
            error = "missing a name or value";
        }
        // Lets the action's effects play for three frames before the screen is read.
        Run(0.1f);
        return (error != null ? "(" + error + ")\n" : "") + Screen();
    }

    static IEnumerable<CloseWindow> Windows() => GameObject.FindObjectsOfType<CloseWindow>();
    /// <summary>
    /// A window counts as shown when its WindowIns child is active. A component without such a
    /// child falls back to its own object.
    /// </summary>
    static bool Visible(Component c) => c != null && (c.transform.Find("WindowIns")?.gameObject ?? c.gameObject).activeInHierarchy;

    /// <summary>
    /// This is the same test Screen uses to give a control its bracketed reference, so anything
    /// listed in brackets can be found by Find.
    /// </summary>
    static bool Clickable(Selectable s) => s.gameObject.activeInHierarchy && s.enabled && s.interactable
        && (s.targetGraphic == null || s.targetGraphic.raycastTarget);

    static IEnumerable<T> Visible<T>() where T : Component => GameObject.FindObjectsOfType<T>().Where(c => c.gameObject.activeInHierarchy);

    /// <summary>
    /// A visible, interactable control by name, by ancestor/name where names repeat, or name#k.
    /// </summary>
    static string Find<T>(string reference, out T found) where T : Selectable
    {
        found = null;
        // For example, "Menu/PlayGame#2" gives the path [Menu, PlayGame] and k = 2. Without '#', k
        // stays 1.
        var path = reference.Split('#')[0].Split('/');
        var matches = Visible<T>().Where(Clickable).Where(c => Matches(c.transform, path)).ToList();
        int k = reference.Contains('#') ? int.Parse(reference.Split('#')[1]) : 1;
        if (matches.Count == 0) return "nothing to use named " + reference;
        // Without '#', several matches produce an error that lists a reference for each one, built
        // by Ref against these matches only.
        if (matches.Count > 1 && !reference.Contains('#')) return reference + " is ambiguous: " + string.Join(", ", matches.Select(m => Ref(m, matches.Cast<Selectable>().ToList())));
        if (k < 1 || k > matches.Count) return "nothing to use named " + reference;
        found = matches[k - 1];
        return null;
    }

    static bool Matches(Transform t, string[] path)
    {
        // The last path segment must be the object's own name. The earlier segments must appear
        // among its ancestors in the same order, though not necessarily as direct parents. For
        // PlayGame under Menu/WindowIns, the path [Menu, PlayGame] skips WindowIns and matches
        // Menu, which leaves i at -1.
        if (t.name != path[path.Length - 1]) return false;
        int i = path.Length - 2;
        for (var p = t.parent; p != null && i >= 0; p = p.parent)
        {
            if (p.name == path[i]) i--;
        }
        return i < 0;
    }

    static string Ref(Selectable s, List<Selectable> all)
    {
        // Ref builds the shortest reference that singles s out of all. That is its bare name if
        // the name is unique. Otherwise it is the nearest ancestor name that leaves exactly one
        // same-named match. Failing both, it is name#position among the same-named controls,
        // counted from 1.
        var same = all.Where(o => o.name == s.name).ToList();
        if (same.Count == 1) return s.name;
        foreach (var p in Ancestors(s.transform))
        {
            if (same.Count(o => Matches(o.transform, new[] { p.name, s.name })) == 1) return p.name + "/" + s.name;
        }
        return s.name + "#" + (same.IndexOf(s) + 1);
    }

    static IEnumerable<Transform> Ancestors(Transform t)
    {
        for (var p = t.parent; p != null; p = p.parent) yield return p;
    }

    /// <summary>
    /// The visible windows with their texts and controls, the HUD, and new messages.
    /// </summary>
    public string Screen()
    {
        var sb = new StringBuilder();
        // This list is computed once and passed down, so Tokens and Ref judge every control
        // against the same set.
        var clickable = Visible<Selectable>().Where(Clickable).ToList();
        foreach (var w in Windows().Where(w => Visible(w)))
        {
            sb.AppendLine("[" + w.name + "]");
            Describe(w.transform.Find("WindowIns"), clickable, sb);
        }
        // The HUD is whatever object holds the Money component.
        var hud = GameObject.FindObjectOfType<Money>().transform.parent;
        sb.AppendLine("[HUD]" + (GameObject.FindObjectOfType<GameManager>().GetComponent<AudioSource>().isPlaying ? " music on" : " music off"));
        Describe(hud, clickable, sb);
        foreach (var m in GameObject.FindObjectOfType<ShowInfo>().GetComponentsInChildren<Text>())
        {
            // HashSet.Add returns false for a message that has already been printed, so only new
            // messages get a line.
            if (shownMessages.Add(m.gameObject)) sb.AppendLine("message: " + m.text);
        }
        return sb.ToString().TrimEnd();
    }

    /// <summary>
    /// A line per widget: a direct child of the window, or anything with an animator.
    /// </summary>
    static void Describe(Transform root, List<Selectable> clickable, StringBuilder sb)
    {
        foreach (var widget in Widgets(root))
        {
            var tokens = new List<string>();
            Tokens(widget, widget, clickable, tokens);
            // A widget that yields no tokens prints no line.
            if (tokens.Count > 0) sb.AppendLine("  " + widget.name + ": " + string.Join(" ", tokens));
        }
    }

    /// <summary>
    /// Direct children that are themselves inactive are skipped along with everything below them.
    /// Deeper down, only objects carrying an Animator become widgets of their own, and they are
    /// reached through active descendants only.
    /// </summary>
    static IEnumerable<Transform> Widgets(Transform root)
    {
        for (int i = 0; i < root.childCount; i++)
        {
            var c = root.GetChild(i);
            if (!c.gameObject.activeSelf) continue;
            yield return c;
            foreach (var inner in Inner(c)) yield return inner;
        }
    }

    static IEnumerable<Transform> Inner(Transform t)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            var c = t.GetChild(i);
            if (!c.gameObject.activeSelf) continue;
            if (c.GetComponent<Animator>() != null) yield return c;
            foreach (var inner in Inner(c)) yield return inner;
        }
    }

    static void Tokens(Transform t, Transform widget, List<Selectable> clickable, List<string> tokens)
    {
        // A nested animated object is skipped here because Widgets already lists it as a separate
        // widget; without this check its content would print twice.
        if (!t.gameObject.activeInHierarchy || (t != widget && t.GetComponent<Animator>() != null)) return;
        var animator = t.GetComponent<Animator>();
        // This is the name of the clip matching the layer-0 state, or null when there is no
        // animator or controller.
        var state = animator?.runtimeAnimatorController?.animationClips.FirstOrDefault(c => animator.GetCurrentAnimatorStateInfo(0).IsName(c.name));
        var text = t.GetComponent<Text>();
        // A Text on an object whose animator is in the Close state counts as hidden, and so do its
        // children.
        if (text != null && state?.name == "Close") return;
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) tokens.Add(text.text.Replace("\r\n", " ").Replace("\n", " "));
        else if (state != null) tokens.Add("{" + state.name + "}");
        var image = t.GetComponent<Image>();
        if (image != null && t.GetComponent<Selectable>() == null)
            tokens.Add(image.sprite != null ? "<" + image.sprite.name + ">" : t.name + " " + Math.Round(image.fillAmount * 100) + "%");
        var s = t.GetComponent<Selectable>();
        if (s is InputField input) tokens.Add(t.name + "=\"" + input.text + "\"");
        if (s is Slider slider) tokens.Add(t.name + "=" + slider.value);
        if (s is Toggle toggle) tokens.Add(toggle.isOn ? "(on)" : "(off)");
        // Only clickable controls get a bracketed reference. It is built against all clickable
        // controls, which is the form that click, type and slide accept.
        if (s != null && clickable.Contains(s)) tokens.Add("[" + Ref(s, clickable) + "]");
        for (int i = 0; i < t.childCount; i++) Tokens(t.GetChild(i), widget, clickable, tokens);
    }

    /// <summary>
    /// The current map from above: '#' grass, '_' cut, 'o' stone, '*' flower, ',' a seed landing,
    /// A and B the saws; the first line names the pivot.
    /// </summary>
    public string Look()
    {
        var loader = MapLoader.Instance;
        var gm = GameManager.Instance;
        if (loader.mapIns.Count == 0) return "(no map)";
        // The map index is clamped to the last loaded map.
        var map = loader.mapIns[Math.Min(gm.mapIndexInLevel, loader.mapIns.Count - 1)];
        var cells = new Dictionary<(int, int), char>();
        (int, int) Cell(Vector3 world)
        {
            var local = world - map.position;
            // Rounds the offset from the map's origin to whole cells and negates z, so larger z
            // lands on an earlier row. A local offset of (2.4, 0, -3.6) becomes column 2, row 4.
            return ((int)Math.Round(local.x), (int)Math.Round(-local.z));
        }
        // Later layers overwrite earlier ones in the same cell: seeds cover land, then flowers,
        // then stones, and the saws are drawn over everything.
        foreach (var land in map.GetComponent<MapManager>().lands) cells[Cell(land.transform.position)] = land.triggered ? '_' : '#';
        foreach (var seed in map.GetComponentsInChildren<Seed>()) cells[Cell(seed.posB)] = ',';
        foreach (var flower in map.GetComponentsInChildren<Flower>()) cells[Cell(flower.transform.position)] = '*';
        foreach (var stone in map.GetComponentsInChildren<Stone>()) cells[Cell(stone.transform.position)] = 'o';
        var p = Player.Instance;
        cells[Cell(p.A.position)] = 'A';
        cells[Cell(p.B.position)] = 'B';
        // Both saws are always added, so cells is never empty and Min and Max always have keys to
        // work on.
        int minX = cells.Keys.Min(c => c.Item1), maxX = cells.Keys.Max(c => c.Item1);
        int minZ = cells.Keys.Min(c => c.Item2), maxZ = cells.Keys.Max(c => c.Item2);
        var sb = new StringBuilder();
        sb.AppendLine($"map {gm.mapIndexInLevel + 1} of level {gm.saveData.curLevel}, {Math.Round(map.GetComponent<MapManager>().LeftPercent() * 100)}% grass left; pivot {(p.aCenter ? "A" : "B")}"
            + $", the other saw at {Math.Round(Vector3.SignedAngle(Vector3.forward, (p.aCenter ? p.B : p.A).position - (p.aCenter ? p.A : p.B).position, Vector3.up))}° (0 = up, 90 = right)");
        for (int z = minZ; z <= maxZ; z++)
        {
            // Cells with nothing recorded print as spaces, which keeps each row's columns aligned.
            for (int x = minX; x <= maxX; x++) sb.Append(cells.TryGetValue((x, z), out var c) ? c : ' ');
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd();
    }
}
