// Stand-in for the Unity engine: the host's side (scenes, resources, prefabs, input, frames, prefs), for the example and tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading;

namespace UnityEngine
{
    public static partial class UnityHost
    {
        static HashSet<string> next = new HashSet<string>();

        // Every call installs the stand-in's SynchronizationContext on the calling thread.
        static void Install()
        {
            if (SynchronizationContext.Current != World.context) SynchronizationContext.SetSynchronizationContext(World.context);
        }

        public static void RegisterScene(string name, Action build) { Install(); World.builders[name] = build; }
        public static void RegisterResource(string path, Object asset) { Install(); World.resources[path] = asset; }

        // An asset object: in no scene, never gets messages; its children (SetParent under it) are part of it.
        public static GameObject Prefab(string name)
        {
            Install();
            return new GameObject(name) { asset = true, sceneData = null };
        }

        // Input of the next Frame only (none of it when a key is unknown): KeyCode names, "Mouse1Up", and "Left", "Right", "Up", "Down" for the axes.
        public static void Press(params string[] keys)
        {
            Install();
            foreach (var k in keys)
                if (!Enum.IsDefined(typeof(KeyCode), k) && k != "Mouse0Up" && k != "Mouse1Up" && k != "Left" && k != "Right" && k != "Up" && k != "Down")
                    throw new ArgumentException("unknown key " + k);
            next.UnionWith(keys);
        }

        // One frame: time, pending Start, physics, Update, coroutines, posted continuations, end-of-frame destroys, scene unloads and loads.
        public static void Frame()
        {
            Install();
            var keys = next;
            next = new HashSet<string>();
            World.Frame(1f / 60f, keys);
        }

        // By name or "a/b/c" path, active or inactive, in the loaded scenes (not assets); null if none.
        public static GameObject Find(string path)
        {
            Install();
            return World.Find(path, true);
        }

        // PlayerPrefs from the file that SavePrefs wrote (none while it is missing), and back to it.
        public static void LoadPrefs(string file)
        {
            if (!File.Exists(file)) return;
            foreach (var p in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)))
                PlayerPrefs.values[p.Key] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetSingle() : p.Value.GetString();
        }

        public static void SavePrefs(string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(PlayerPrefs.values));
        }

        // A new world: every object destroyed (without messages), no scenes or registrations, time, input and prefs cleared.
        public static void Reset()
        {
            World.context = new FrameContext();
            Install();
            foreach (var g in World.objects)
            {
                g.destroyed = true;
                foreach (var c in g.comps) c.destroyed = true;
            }
            foreach (var r in World.resources.Values) r.destroyed = true;
            World.objects.Clear();
            World.comps.Clear();
            World.scenes.Clear();
            World.sceneOps.Clear();
            World.destroys.Clear();
            World.builders.Clear();
            World.resources.Clear();
            World.active = World.building = null;
            Time.time = Time.deltaTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            next.Clear();
            Input.keys = new HashSet<string>();
            PlayerPrefs.values.Clear();
            SceneManagement.SceneManager.Clear();
            Random.rng = new System.Random(0);
        }
    }
}
