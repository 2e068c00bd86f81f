// Stand-in for the Unity engine, not Unity itself: the frame loop, input, scenes and resources.
// EngineHost is the stand-in's own surface for the host program and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static int frameCount;
        internal static List<Routine> routines = new List<Routine>();
        static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string pendingScene;
        internal static List<AsyncOperation> pendingLoads = new List<AsyncOperation>();

        /// <summary>The builder lays out the named scene when it is loaded.</summary>
        public static void SetSceneBuilder(string sceneName, Action build) { builders[sceneName] = build; }

        /// <summary>What is held down during the next frames: key, mouse and button names, and axis values.</summary>
        public static void SetInput(IEnumerable<string> held, IDictionary<string, float> axes)
        {
            Input.held = new HashSet<string>(held);
            Input.axes = new Dictionary<string, float>(axes);
        }

        /// <summary>One frame of the given real seconds: Start, Update, coroutines, clips, sounds, physics, then a requested scene load.</summary>
        public static void Step(float realSeconds)
        {
            frameCount++;
            Time.deltaTime = realSeconds * Time.timeScale;
            List<MonoBehaviour> behaviours = Live<MonoBehaviour>();
            foreach (MonoBehaviour b in behaviours)
                if (b.live && !b.started) { b.started = true; b.Send("Start"); }
            foreach (MonoBehaviour b in behaviours)
                if (b.live && b.started) b.Send("Update");
            foreach (Routine r in routines.ToArray())
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (r.frame != frameCount && (r.wait -= Time.deltaTime) <= 0) r.Advance();
            foreach (Animator a in Live<Animator>()) a.Step(Time.deltaTime);
            foreach (AudioSource a in Live<AudioSource>()) a.Step(realSeconds);
            // Physics moves here once a frame by the scaled frame time, after Update and the
            // coroutines. Unity steps its physics on its own fixed timestep, before Update.
            Physics.Step(Time.deltaTime);
            Input.last = Input.held;
            if (pendingScene != null) LoadScene();
        }

        static void LoadScene()
        {
            string scene = pendingScene;
            pendingScene = null;
            foreach (GameObject go in GameObject.all.ToArray())
                if (go.transform.parent == null && !go.kept) Object.Destroy(go);
            // A scene with no builder throws KeyNotFoundException here. Unity only logs an error
            // for a scene missing from the build and loads nothing.
            builders[scene]();
            foreach (AsyncOperation op in pendingLoads) op.isDone = true;
            pendingLoads.Clear();
        }

        /// <summary>Begins afresh: every object destroyed, time, input and scene requests reset.</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.all.ToArray()) Object.Destroy(go);
            routines.Clear();
            pendingScene = null;
            pendingLoads.Clear();
            frameCount = 0;
            Time.timeScale = 1;
            Time.deltaTime = 0;
            SetInput(new string[0], new Dictionary<string, float>());
            Input.last = Input.held;
            Screen.dpi = 0;
        }

        internal static List<T> Live<T>()
        {
            var found = new List<T>();
            foreach (GameObject go in GameObject.all.ToArray())
                foreach (Component c in go.components)
                    if (c is T && c.live) found.Add((T)(object)c);
            return found;
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public int frame;
            public float wait;

            public void Advance()
            {
                bool more;
                try { more = steps.MoveNext(); }
                catch (Exception e) { Debug.LogError(e); more = false; }
                if (!more) { routines.Remove(this); return; }
                WaitForSeconds w = steps.Current as WaitForSeconds;
                wait = w != null ? w.seconds : 0;
            }
        }
    }

    public static class Input
    {
        internal static HashSet<string> held = new HashSet<string>(), last = new HashSet<string>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKey(KeyCode key) { return held.Contains(key.ToString()); }
        public static bool GetKeyDown(KeyCode key) { return GetKey(key) && !last.Contains(key.ToString()); }
        public static bool GetMouseButton(int button) { return held.Contains("Mouse" + button); }
        /// <summary>
        /// A name that has never been set simply reads as not held here, and GetAxis gives 0 for
        /// one. Unity throws ArgumentException for a button or axis not set up in its input
        /// settings.
        /// </summary>
        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return GetButton(buttonName) && !last.Contains(buttonName); }
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>
    /// Assets under the Resources folder beside the build's output, by path without extension. A .wav
    /// is an AudioClip, a .prefab a GameObject (one line a component type, "tag NAME", "inactive"),
    /// anything else a TextAsset.
    /// </summary>
    public static class Resources
    {
        static Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            Object asset;
            if (cache.TryGetValue(path, out asset)) return asset;
            string dir = Path.Combine(root, Path.GetDirectoryName(path));
            string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*") : new string[0];
            return cache[path] = files.Length == 0 ? null : LoadFile(files[0]);
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            string dir = Path.Combine(root, path);
            if (Directory.Exists(dir))
                foreach (string file in Directory.GetFiles(dir))
                {
                    T asset = Load(Path.Combine(path, Path.GetFileNameWithoutExtension(file))) as T;
                    if (asset != null) found.Add(asset);
                }
            return found.ToArray();
        }

        /// <summary>
        /// Frees nothing and returns an operation that is already done, and the cache keeps every
        /// loaded asset. Unity unloads assets nothing references and finishes over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

        static Object LoadFile(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file))
            {
                case ".wav":
                    return new AudioClip { name = name, length = WavLength(File.ReadAllBytes(file)) };
                case ".prefab":
                    GameObject.loadingAsset = true;
                    GameObject go = new GameObject(name);
                    GameObject.loadingAsset = false;
                    foreach (string line in File.ReadAllLines(file))
                    {
                        if (line.StartsWith("tag ")) go.tag = line.Substring(4);
                        else if (line == "inactive") go.activeSelf = false;
                        else if (line.Trim() != "") go.Create(FindType(line.Trim()));
                    }
                    return go;
                default:
                    return new TextAsset { name = name, text = File.ReadAllText(file) };
            }
        }

        static float WavLength(byte[] bytes)
        {
            int byteRate = 1;
            for (int pos = 12; pos + 8 <= bytes.Length; pos += 8 + BitConverter.ToInt32(bytes, pos + 4))
            {
                string id = Encoding.ASCII.GetString(bytes, pos, 4);
                if (id == "fmt ") byteRate = BitConverter.ToInt32(bytes, pos + 16);
                if (id == "data") return (float)BitConverter.ToInt32(bytes, pos + 4) / byteRate;
            }
            return 0;
        }

        static Type FindType(string typeName)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = assembly.GetType(typeName);
                if (t != null) return t;
            }
            throw new TypeLoadException(typeName);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The load happens at the end of the frame, through the builder the host gave for the scene.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { EngineHost.pendingScene = sceneName; }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            EngineHost.pendingLoads.Add(op);
            LoadScene(sceneName);
            return op;
        }
    }
}
