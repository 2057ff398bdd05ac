// A stand-in for the game engine: time, input, the console, and Engine, which runs the frames that
// the engine would run (the host's part drives it).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public const float frameTime = 1f / 60f;
        public const float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        internal static bool inFixedStep;

        /// <summary>The frame's time scaled by timeScale; inside FixedUpdate, the fixed step.</summary>
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameTime * timeScale;
    }

    public enum KeyCode { A, D, Delete }

    /// <summary>The host sets what is held each frame; a press is the frame it becomes held.</summary>
    public static class Input
    {
        static HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();
        static float horizontal, vertical;

        /// <summary>Buttons and keys (by KeyCode name) held this frame, and the raw axes.</summary>
        public static void SetHeld(IEnumerable<string> names, float horizontalAxis, float verticalAxis)
        {
            before = held;
            held = new HashSet<string>(names);
            horizontal = horizontalAxis;
            vertical = verticalAxis;
        }

        public static bool GetButton(string name) => held.Contains(name);
        public static bool GetButtonDown(string name) => held.Contains(name) && !before.Contains(name);
        public static bool GetButtonUp(string name) => !held.Contains(name) && before.Contains(name);
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
        /// <summary>
        /// An axis name other than these two gives 0 here, unlike Unity, which throws for an axis
        /// that is not set up.
        /// </summary>
        public static float GetAxisRaw(string axis) => axis == "Horizontal" ? horizontal : axis == "Vertical" ? vertical : 0f;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Line("log: " + message);
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.Line("quit");
            Engine.quit = true;
        }
    }

    /// <summary>
    /// Runs the frames: the fixed steps that are due (FixedUpdate, then a physics step), then Update,
    /// then LateUpdate; then destroys what was destroyed and loads a scene that was asked for.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly List<(string, string)> pointer = new List<(string, string)>();
        static double fixedDue;
        internal static readonly HashSet<SpriteRenderer> redrawn = new HashSet<SpriteRenderer>();
        internal static string pendingScene, activeScene;
        internal static bool quit, building;

        /// <summary>Where the console lines go.</summary>
        public static TextWriter Log = Console.Out;
        /// <summary>The builder of each scene, by name.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static int Frame { get; private set; }
        /// <summary>Seconds since the run began, at 60 frames a second.</summary>
        public static float Seconds => Frame / 60f;
        public static bool Quit => quit;

        /// <summary>Forgets every object, scene, layer setting and input, and starts Random again.</summary>
        public static void Reset()
        {
            objects.Clear(); doomed.Clear(); touching.Clear(); pointer.Clear(); Scenes.Clear(); redrawn.Clear();
            Physics2D.ignored.Clear();
            Input.SetHeld(new string[0], 0, 0);
            Input.SetHeld(new string[0], 0, 0);
            Random.Reset();
            Time.timeScale = 1f;
            Frame = 0; fixedDue = 0; quit = false; pendingScene = null; activeScene = null;
        }

        public static void Line(string text) => Log.WriteLine(Seconds.ToString("F2", CultureInfo.InvariantCulture) + " " + text);

        /// <summary>Keeps an object and its children out of the scene until it is instantiated.</summary>
        public static void MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            foreach (Transform child in go.transform.children) MakePrefab(child.gameObject);
        }

        /// <summary>Sends OnMouseEnter ("hover") or OnMouseDown ("click") to the named object next frame.</summary>
        public static void Pointer(string kind, string objectName) => pointer.Add((kind, objectName));

        /// <summary>Drops every object not kept on load and makes the named scene.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects) if (!go.keptOnLoad && !KeptParent(go)) go.destroyed = true;
            objects.RemoveAll(go => go.destroyed);
            touching.Clear();
            activeScene = name;
            Line("scene: " + name);
            building = true;
            if (Scenes.TryGetValue(name, out Action build)) build();
            else Line("no such scene: " + name);
            Redraw();
            building = false;
        }

        static bool KeptParent(GameObject go)
        {
            for (Transform t = go.transform.parent; t != null; t = t.parent) if (t.gameObject.keptOnLoad) return true;
            return false;
        }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Step()
        {
            Frame++;
            StartAll();
            fixedDue += Time.frameTime * Time.timeScale;
            while (Time.timeScale > 0 && fixedDue >= Time.fixedDeltaTime - 1e-9)
            {
                fixedDue -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                foreach (MonoBehaviour b in Running()) b.Call("FixedUpdate");
                Time.inFixedStep = false;
                PhysicsStep();
            }
            StartAll();
            foreach ((string kind, string target) in pointer)
            {
                GameObject go = GameObject.Find(target);
                if (go == null) { Line("nothing named " + target); continue; }
                foreach (MonoBehaviour b in Behaviours(go)) b.Call(kind == "click" ? "OnMouseDown" : "OnMouseEnter");
            }
            pointer.Clear();
            foreach (MonoBehaviour b in Running()) b.Call("Update");
            foreach (MonoBehaviour b in Running()) b.Call("LateUpdate");

            foreach (GameObject go in doomed)
            {
                if (go.InScene) foreach (Component c in go.components) (c as SpriteRenderer)?.Gone();
                go.destroyed = true;
            }
            doomed.Clear();
            objects.RemoveAll(go => go.destroyed);
            Redraw();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        /// <summary>Reports each sprite renderer changed this frame, unless a scene is being built.</summary>
        static void Redraw()
        {
            foreach (SpriteRenderer r in redrawn) if (r.gameObject.InScene) r.Report(building);
            redrawn.Clear();
        }

        static List<MonoBehaviour> Behaviours(GameObject go) => go.components.FindAll(c => c is MonoBehaviour).ConvertAll(c => (MonoBehaviour)c);

        static List<MonoBehaviour> Running()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (go.InScene)
                    foreach (MonoBehaviour b in Behaviours(go))
                        if (b.started && b.enabled) list.Add(b);
            return list;
        }

        static void StartAll()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.InScene)
                    foreach (MonoBehaviour b in Behaviours(go))
                        if (!b.started && b.enabled) { b.started = true; b.Call("Start"); }
        }

        /// <summary>
        /// Destroying a component here destroys its whole game object and that object's children,
        /// unlike Unity, which removes only that component.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (obj is Component c) obj = c.gameObject;
            if (!(obj is GameObject go)) return;
            doomed.Add(go);
            foreach (Transform child in go.transform.children) Destroy(child.gameObject);
        }

        /// <summary>
        /// Unlike Unity's 2D physics, this stub gives size only to box colliders and treats any
        /// other collider as a zero-size box. It also ignores rotation, never separates two
        /// colliders that both have bodies, and never sends OnCollisionExit2D.
        /// </summary>
        static void PhysicsStep()
        {
            var colliders = new List<Collider2D>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.InScene) continue;
                Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                if (body != null) go.transform.position += (Vector3)(body.velocity * Time.fixedDeltaTime);
                foreach (Component c in go.components) if (c is Collider2D col) colliders.Add(col);
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D, Vector2)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    GameObject ga = a.gameObject, gb = b.gameObject;
                    if (ga == gb || Physics2D.Ignores(ga.layer, gb.layer)) continue;
                    Rigidbody2D ra = ga.GetComponent<Rigidbody2D>(), rb = gb.GetComponent<Rigidbody2D>();
                    if (ra == null && rb == null) continue;
                    if (!Overlap(a, b, out Vector2 normal, out float depth)) continue;
                    // A box with no body is solid to a body: the body goes back out along the normal.
                    if (!a.isTrigger && !b.isTrigger && (ra == null || rb == null))
                        PushOut(ra ?? rb, ra != null ? normal : normal * -1f, depth);
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) entered.Add((a, b, normal));
                }
            var parted = new List<(Collider2D, Collider2D)>();
            foreach (var pair in touching) if (!now.Contains(pair)) parted.Add(pair);
            touching.Clear();
            touching.UnionWith(now);

            foreach ((Collider2D a, Collider2D b, Vector2 normal) in entered)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    foreach (MonoBehaviour m in Behaviours(a.gameObject)) m.Call("OnTriggerEnter2D", b);
                    foreach (MonoBehaviour m in Behaviours(b.gameObject)) m.Call("OnTriggerEnter2D", a);
                }
                else
                {
                    foreach (MonoBehaviour m in Behaviours(a.gameObject))
                        m.Call("OnCollisionEnter2D", new Collision2D { collider = b, contacts = new[] { new ContactPoint2D { normal = normal } } });
                    foreach (MonoBehaviour m in Behaviours(b.gameObject))
                        m.Call("OnCollisionEnter2D", new Collision2D { collider = a, contacts = new[] { new ContactPoint2D { normal = normal * -1f } } });
                }
            }
            foreach ((Collider2D a, Collider2D b) in parted)
            {
                if (!(a.isTrigger || b.isTrigger) || a == null || b == null) continue;
                foreach (MonoBehaviour m in Behaviours(a.gameObject)) m.Call("OnTriggerExit2D", b);
                foreach (MonoBehaviour m in Behaviours(b.gameObject)) m.Call("OnTriggerExit2D", a);
            }
        }

        /// <summary>Moves a body depth along the normal, so it just touches the box, and drops its velocity into the box.</summary>
        static void PushOut(Rigidbody2D body, Vector2 normal, float depth)
        {
            body.transform.position += (Vector3)(normal * depth);
            float into = body.velocity.x * normal.x + body.velocity.y * normal.y;
            if (into < 0) body.velocity -= normal * into;
        }

        /// <summary>Whether two boxes overlap; normal is the side of b that a touches, pointing at a, and depth how far they overlap along it.</summary>
        static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out float depth)
        {
            normal = Vector2.zero;
            Vector2 sa = a is BoxCollider2D ba ? ba.size : Vector2.zero, sb = b is BoxCollider2D bb ? bb.size : Vector2.zero;
            Vector3 d = a.transform.position - b.transform.position;
            float ox = (sa.x + sb.x) / 2 - Math.Abs(d.x), oy = (sa.y + sb.y) / 2 - Math.Abs(d.y);
            depth = Math.Min(ox, oy);
            if (ox <= 0 || oy <= 0) return false;
            normal = ox < oy ? new Vector2(d.x < 0 ? -1 : 1, 0) : new Vector2(0, d.y < 0 ? -1 : 1);
            return true;
        }

        /// <summary>Copies an object and its children into the scene, named "X(Clone)"; references inside the copy point at the copy.</summary>
        internal static GameObject Copy(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (Object o in map.Values)
                if (o is Component c) Remap(c, map);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            go.transform.localScale = original.transform.localScale;
            go.transform.rotation = original.transform.rotation;
            map[original] = go;
            map[original.transform] = go.transform;
            foreach (Component c in original.components)
            {
                if (c is Transform) continue;
                var copy = (Component)c.CloneRaw();
                if (copy is MonoBehaviour m) m.started = false;
                if (copy is Animator a) a.CopyParameters();
                if (copy is SpriteRenderer r) r.Appear();
                go.Attach(copy);
                map[c] = copy;
            }
            if (parent != null) { go.transform.parent = parent; go.transform.localPosition = original.transform.localPosition; }
            foreach (Transform child in original.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type type = c.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                    else if (value is Object[] array && f.FieldType.GetElementType().IsSubclassOf(typeof(Object)))
                    {
                        var copy = (Object[])array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy[i] is Object e && map.TryGetValue(e, out Object m)) copy[i] = m;
                        f.SetValue(c, copy);
                    }
                }
        }
    }
}
