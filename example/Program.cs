/*
 * Runs the game from the console. Main loads saved prefs, starts the map named by the first
 * argument (or Scene-1), passes each input line to Runner.Line, prints a final Screen at end of
 * input and saves prefs. Runner.Start loads the Player scene and then the map additively, lets the
 * hero settle and reports ground contact. Each accepted line runs one action followed by one
 * frame; "wait" runs many frames; "screen" and unreadable lines run none. Frames are paced to 60
 * per second of wall time while RealTime is on. Get resolves indexed paths, Touch and Drag raise
 * physics and UI messages directly, and Screen prints the game state.
 */
using System;
using System.IO;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    // PlayerPrefs outlive a run, as the engine keeps them.
    static readonly string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Knight", "PlayerPrefs.json");

    static void Main(string[] args)
    {
        Runner.RealTime = true;
        UnityHost.LoadPrefs(prefs);
        Runner.Start(args.Length > 0 ? args[0] : "Scene-1");
        string line;
        while ((line = Console.ReadLine()) != null) Runner.Line(line);
        Console.WriteLine(Runner.Screen());
        UnityHost.SavePrefs(prefs);
    }
}

// The engine's part: loads the scenes and turns each input line into one frame.
public static class Runner
{
    public static bool RealTime;
    static readonly Stopwatch clock = new Stopwatch();
    /// <summary>
    /// Frames counted since pacing last started. Frame compares this count with the clock.
    /// </summary>
    static long frames;
    static readonly CultureInfo inv = CultureInfo.InvariantCulture;

    // A line that names something missing or malformed.
    class Unreadable : Exception { public Unreadable(string m) : base(m) { } }

    public static void Start(string map = "Scene-1")
    {
        Scenes.Register();
        // The Player scene loads in single mode and replaces whatever is loaded; the map then
        // loads additively, so both stay loaded together.
        SceneManager.LoadScene("Player");
        SceneManager.LoadScene(map, LoadSceneMode.Additive);
        Frame();
        // Let the player fall until it rests, then tell its ground sensor about the ground.
        GameObject hero = UnityHost.Find("HeroKnight");
        float y;
        int n = 0;
        // Steps frames until the hero's y is exactly unchanged between two frames, with a cap of
        // 300 frames so a hero that never rests cannot loop forever.
        do { y = hero.transform.position.y; Frame(); } while (hero.transform.position.y != y && ++n < 300);
        // Touch sends the enter messages by hand, so the ground sensor learns it is on the ground.
        Touch("enter", "HeroKnight/GroundSensor", "Ground");
        Frame();
        Console.WriteLine($"[Runner] {map}: HeroKnight stands on the ground: {hero.transform.Find("GroundSensor").GetComponent<Sensor_HeroKnight>().State()} at {Pos(hero.transform.position)}");
    }

    public static void Line(string line)
    {
        // A null separator splits on any whitespace, and empty entries are dropped, so extra
        // spaces are harmless.
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w.Length > 0 ? w[0] : "")
            {
                case "wait":
                    // Seconds become frames at 60 per second, rounded: "wait 0.5" runs 30 frames,
                    // and zero or negative runs none. It returns early so no extra frame follows.
                    for (int n = (int)Math.Round(float.Parse(w[1], inv) * 60); n > 0; n--) Frame();
                    return;
                case "screen":
                    Console.WriteLine(Screen());
                    return;
                case "enter": case "stay": case "exit":
                    Touch(w[0], w[1], w[2]);
                    break;
                case "click":
                    Button button = Comp<Button>(w[1]);
                    // A button that is disabled or inside a hidden panel is treated as unreadable
                    // rather than clicked.
                    if (!button.interactable || !button.gameObject.activeInHierarchy) throw new Unreadable(w[1] + " is no clickable button");
                    button.onClick.Invoke();
                    break;
                case "slider":
                    Comp<Slider>(w[1]).value = float.Parse(w[2], inv);
                    break;
                case "drag":
                    Drag(Get(w[1]), w[2]);
                    break;
                case "play":
                    if (w.Length < 3) throw new Unreadable("no state");
                    // State names may contain spaces, so every word after the path is joined back
                    // together.
                    Comp<Animator>(w[1]).Play(string.Join(" ", w.Skip(2)));
                    break;
                case "event":
                    GameObject target = Get(w[1]);
                    if (w.Length < 4) target.SendMessage(w[2]);
                    else target.SendMessage(w[2], Arg(w[3]));
                    break;
                default:
                    try { UnityHost.Press(w); }
                    catch (ArgumentException e) { throw new Unreadable(e.Message); }
                    break;
            }
        }
        catch (Exception e) when (e is Unreadable || e is FormatException || e is IndexOutOfRangeException)
        {
            // A missing word (IndexOutOfRange), a bad number (Format) or a missing object skips
            // the line without running a frame.
            Console.WriteLine($"[Runner] skipped \"{line}\": {e.Message}");
            return;
        }
        catch (Exception e)
        {
            // Any other failure is logged, and the frame below still runs.
            Debug.LogError($"{e.GetType().Name}: {e.Message}");
        }
        Frame();
    }

    static void Frame()
    {
        UnityHost.Frame();
        // Paced from the frame where real time was turned on (tests switch it on and off).
        if (!RealTime) { frames = 0; clock.Reset(); return; }
        if (!clock.IsRunning) clock.Start();
        // Frame 60 is due at 1000 ms. If 900 ms have passed, it sleeps 100. When behind, it does
        // not sleep, and the lost time is not made up.
        long ahead = ++frames * 1000 / 60 - clock.ElapsedMilliseconds;
        if (ahead > 0) Thread.Sleep((int)ahead);
    }

    // An object by name or path; "name[i]" picks the i-th child of that name (e.g. Content/Row(Clone)[2]/Buy),
    // or first in the path the i-th active root object of that name in creation order (e.g. FieldItem(Clone)[50]:
    // the first item dropped after the 50 that ItemDatabase scatters).
    static GameObject Get(string path)
    {
        if (!path.Contains('[')) return UnityHost.Find(path) ?? throw new Unreadable("no object " + path);
        GameObject go = null;
        foreach (string part in path.Split('/'))
        {
            // For "Row(Clone)[2]": k = 10, i = 2 and the name is "Row(Clone)". A part without
            // brackets gets i = 0.
            int k = part.IndexOf('['), i = k < 0 ? 0 : int.Parse(part.Substring(k + 1).TrimEnd(']'), inv);
            string name = k < 0 ? part : part.Substring(0, k);
            // After the first part, i picks among the current object's children with that name.
            // The first part with i = 0 uses Find; with a higher i, it filters root objects that
            // FindObjectsOfType returns.
            go = go != null ? go.transform.Cast<Transform>().Where(c => c.name == name).ElementAtOrDefault(i)?.gameObject
                : i == 0 ? UnityHost.Find(name)
                : UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.name == name).ElementAtOrDefault(i)?.gameObject;
            if (go == null) throw new Unreadable("no object " + path);
        }
        return go;
    }

    static T Comp<T>(string path) where T : class
    {
        return Get(path).GetComponent<T>() ?? throw new Unreadable(path + " has no " + typeof(T).Name);
    }

    static object Arg(string s)
    {
        // Int is tried first, so "3" is sent as an int, "3.5" as a float and anything else as
        // text.
        if (int.TryParse(s, NumberStyles.Integer, inv, out int i)) return i;
        if (float.TryParse(s, NumberStyles.Float, inv, out float f)) return f;
        return s;
    }

    // Both objects get the message with the other's collider; OnCollision when neither is a trigger.
    // The engine reports no touch of an inactive object or a disabled collider.
    static void Touch(string kind, string pathA, string pathB)
    {
        // Both colliders are checked first, so a touch involving an inactive object or a disabled
        // collider sends nothing.
        Collider2D ca = Comp<Collider2D>(pathA), cb = Comp<Collider2D>(pathB);
        foreach (var (c, path) in new[] { (ca, pathA), (cb, pathB) })
        {
            string why = !c.gameObject.activeInHierarchy ? " is inactive" : !c.enabled ? "'s collider is disabled" : null;
            if (why != null) throw new Unreadable(path + why);
        }
        string phase = kind == "enter" ? "Enter" : kind == "stay" ? "Stay" : "Exit";
        // If either collider is a trigger, both sides get trigger messages, as in the engine.
        if (ca.isTrigger || cb.isTrigger)
        {
            // DontRequireReceiver lets objects without a handler ignore the message without
            // raising an error.
            ca.SendMessage("OnTrigger" + phase + "2D", cb, SendMessageOptions.DontRequireReceiver);
            cb.SendMessage("OnTrigger" + phase + "2D", ca, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            ca.SendMessage("OnCollision" + phase + "2D", new Collision2D(cb, ca), SendMessageOptions.DontRequireReceiver);
            cb.SendMessage("OnCollision" + phase + "2D", new Collision2D(ca, cb), SendMessageOptions.DontRequireReceiver);
        }
    }

    // A DraggableUIHandle moves by the offset "x,y"; anything else is dragged and dropped on B.
    static void Drag(GameObject a, string b)
    {
        var data = new PointerEventData();
        if (a.GetComponent<DraggableUIHandle>() != null)
        {
            // For a handle, the second word is an offset such as "10,-5", not an object path.
            string[] xy = b.Split(',');
            data.delta = new Vector2(float.Parse(xy[0], inv), float.Parse(xy[1], inv));
            foreach (var h in a.GetComponents<IDragHandler>()) h.OnDrag(data);
            return;
        }
        GameObject target = Get(b);
        // Follows a real drag's order: begin, drag, drop on the target, then end drag on the
        // source.
        foreach (var h in a.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
        foreach (var h in a.GetComponents<IDragHandler>()) h.OnDrag(data);
        foreach (var h in target.GetComponents<IDropHandler>()) h.OnDrop(data);
        foreach (var h in a.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
    }

    // The player's state, the inventory, the quests and what the canvas shows.
    public static string Screen()
    {
        var s = new StringBuilder($"--- screen at {Time.time.ToString("0.00", inv)} s ---\n");
        HeroKnight hero = UnityEngine.Object.FindObjectOfType<HeroKnight>();
        if (hero != null)
        {
            StatData st = hero.statData;
            // HP is printed with at most one decimal, against the total maximum rather than the
            // base maximum.
            s.Append(string.Create(inv, $"HeroKnight Lv {st.level}  HP {st.health:0.#}/{st.TotalMaxHp:0.#}  runes {st.rune}  at {Pos(hero.transform.position)}\n"));
        }
        if (AudioManager.Instance != null)
        {
            AudioSource music = AudioManager.Instance.GetComponent<AudioSource>();
            s.Append(string.Create(inv, $"Music: {(music.clip != null ? music.clip.name : "none")}, volume {music.volume:0.##}, {(music.isPlaying ? "playing" : "stopped")}\n"));
        }
        GameObject lens = UnityHost.Find("Player Camera");
        if (lens != null)
            s.Append(string.Create(inv, $"Player Camera: lens {lens.GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize:0.##}\n"));
        if (Inventory.instance != null)
            s.Append("Inventory: " + (Inventory.instance.items.Count == 0 ? "empty" : string.Join(", ", Inventory.instance.items.Select(i => $"{i.item.itemName} x{i.count}"))) + "\n");
        if (QuestManager.Instance != null)
            foreach (QuestData q in QuestManager.Instance.quests)
                s.Append($"Quest {q.questId} {q.questName}: {(q.isCompleted ? "completed" : q.isAccepted ? "active" : "not accepted")}"
                    + string.Concat(q.killTargets.Select(k => $", {k.enemyCode} {k.currentKill}/{k.killCount}"))
                    + string.Concat(q.talkTargets.Select(t => $", talk {t.npcCode} {(t.isCompleted ? "done" : "not yet")}")) + "\n");
        GameObject canvas = UnityHost.Find("Canvas");
        if (canvas != null) Show(canvas.transform, "Canvas", s);
        return s.ToString().TrimEnd();
    }

    static void Show(Transform t, string path, StringBuilder s)
    {
        // An inactive object hides its whole subtree from the screen.
        if (!t.gameObject.activeInHierarchy) return;
        TMP_Text text = t.GetComponent<TMP_Text>();
        // Multi-line text is flattened so each element stays on one output line.
        if (text != null && !string.IsNullOrEmpty(text.text)) s.Append($"{path}: {text.text.Replace("\n", " | ")}\n");
        Image image = t.GetComponent<Image>();
        // Only images whose names end in "bar", such as "hp_bar" or "bghp_bar", report their fill.
        if (image != null && t.name.EndsWith("bar")) s.Append($"{path}: fill {image.fillAmount.ToString("0.00", inv)}\n");
        var seen = new System.Collections.Generic.Dictionary<string, int>();
        foreach (Transform child in t)
        {
            // The first child with a name gets no index, the second gets [1] and so on, matching
            // the child indices that Get accepts.
            seen[child.name] = seen.TryGetValue(child.name, out int n) ? n + 1 : 0;
            Show(child, path + "/" + child.name + (seen[child.name] > 0 ? $"[{seen[child.name]}]" : ""), s);
        }
    }

    static string Pos(Vector3 p)
    {
        // Positions use two decimals and the invariant culture so output does not depend on
        // locale.
        return $"({p.x.ToString("0.00", inv)}, {p.y.ToString("0.00", inv)})";
    }
}
