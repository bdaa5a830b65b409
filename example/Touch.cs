// Typed commands turned into what a player's finger does, each followed by a second of frames:
// tap NAME, drag X,Y DIR, wait SECONDS, background SECONDS, show [NAME].
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Touch
{
    public static void Command(string line)
    {
        var parts = line.Trim().Split(' ', 2);
        string arg = parts.Length > 1 ? parts[1].Trim() : null;
        switch (parts[0])
        {
            case "tap" when arg != null: Tap(arg); break;
            case "drag" when Regex.IsMatch(arg ?? "", @"^\d+,\d+ \S+$"): Drag(arg); break;
            case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds): Host.Run(seconds); return;
            case "background" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var away): Background(away); break;
            case "show": Console.Write(Show(arg)); return;
            default: Console.WriteLine("commands: tap NAME, drag X,Y up|down|left|right, wait SECONDS, background SECONDS, show [NAME]"); return;
        }
        Host.Run(1f);
    }

    // Pointer down and up on the active object of that name or path, then its Button's onClick.
    public static void Tap(string name)
    {
        var go = GameObject.Find(name);
        if (go == null) { Console.WriteLine("no active object " + name); return; }
        if (EventSystem.current != null && !EventSystem.current.enabled) { Console.WriteLine("input is blocked"); return; }
        var data = new PointerEventData();
        foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        foreach (var h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        var button = go.GetComponent<Button>();
        if (button != null && button.IsInteractable()) button.onClick.Invoke();
    }

    // Drags the block on cell X,Y (from the bottom left) one cell through DragController's handlers.
    public static void Drag(string arg)
    {
        var parts = arg.Split(' ');
        var cell = parts[0].Split(',').Select(float.Parse).ToArray();
        var drag = UnityEngine.Object.FindObjectOfType<DragController>();
        var block = drag == null ? null : drag.blockObjs.FirstOrDefault(b => b != null && b.nowPosition == new Vector2(cell[0], cell[1]));
        if (block == null) { Console.WriteLine("no block on " + parts[0]); return; }
        if (EventSystem.current != null && !EventSystem.current.enabled) { Console.WriteLine("input is blocked"); return; }
        if (!block.GetComponent<Image>().raycastTarget) { Console.WriteLine("block on " + parts[0] + " takes no touch"); return; }
        var to = parts[1] switch { "up" => new Vector2(0, 1000), "down" => new Vector2(0, -1000), "left" => new Vector2(-1000, 0), _ => new Vector2(1000, 0) };
        var data = new PointerEventData { pressPosition = Vector2.zero, position = to, pointerPressRaycast = new RaycastResult { gameObject = block.gameObject } };
        drag.OnBeginDrag(data);
        drag.OnDrag(data);
        drag.OnEndDrag(data);
    }

    // The app goes to the background for SECONDS of wall-clock time, then comes back.
    public static void Background(float seconds)
    {
        Host.Pause(true);
        Thread.Sleep(TimeSpan.FromSeconds(seconds));
        Host.Pause(false);
    }

    // Each active Text under NAME (or everywhere) as `path: text`, and the sprite of each active Image.
    public static string Show(string name)
    {
        var roots = name == null ? Host.Roots() : new[] { GameObject.Find(name) }.Where(g => g != null).ToArray();
        var output = new System.Text.StringBuilder();
        foreach (var root in roots) Describe(root.transform, root.name, output);
        return output.ToString();
    }

    static void Describe(Transform t, string path, System.Text.StringBuilder output)
    {
        if (!t.gameObject.activeInHierarchy) return;
        var text = t.GetComponent<Text>();
        if (text != null && text.text.Length > 0) output.AppendLine(path + ": " + text.text.Replace("\n", "\\n"));
        var image = t.GetComponent<Image>();
        if (image != null && image.sprite != null) output.AppendLine(path + ": [" + image.sprite.name + "]");
        foreach (Transform child in t) Describe(child, path + "/" + child.name, output);
    }
}
