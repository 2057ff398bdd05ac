// A stand-in for the game engine: the built-in components the scripts use, and the plain 2D physics.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>
    /// Draws nothing; a change of its sprite or of enabled, as it stands at the end of a frame, is
    /// written to the console, and so are a shown copy's appearing and a shown one's destruction.
    /// </summary>
    public class SpriteRenderer : Component
    {
        Sprite shown, reportedSprite;
        bool isEnabled = true, reportedEnabled = true;
        public Color color = Color.white;
        public bool flipX;
        public int sortingOrder;

        public Sprite sprite { get => shown; set { shown = value; Engine.redrawn.Add(this); } }
        public bool enabled { get => isEnabled; set { isEnabled = value; Engine.redrawn.Add(this); } }

        internal void Report(bool quiet)
        {
            if (!quiet && !ReferenceEquals(reportedSprite, shown)) Engine.Line($"{name} sprite: {(shown is null ? "none" : shown.name)}");
            if (!quiet && reportedEnabled != isEnabled) Engine.Line($"{name} {(isEnabled ? "shown" : "hidden")}");
            reportedSprite = shown;
            reportedEnabled = isEnabled;
        }

        /// <summary>A copy that has just appeared: reported at the end of the frame if it is shown.</summary>
        internal void Appear()
        {
            reportedEnabled = isEnabled;
            reportedSprite = isEnabled ? null : shown;
            Engine.redrawn.Add(this);
        }

        /// <summary>Its object is destroyed: reported if it was shown at the end of the last frame.</summary>
        internal void Gone()
        {
            if (reportedEnabled && reportedSprite != null) Engine.Line(name + " gone");
        }
    }

    public class TrailRenderer : Component
    {
        public string sortingLayerName;
        public int sortingOrder;
    }

    /// <summary>Keeps the parameters set on it and gives them back; plays no clips.</summary>
    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        internal void CopyParameters() => parameters = new Dictionary<string, object>(parameters);

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) ? (float)v : 0f;
        public void SetTrigger(string name) => parameters[name] = true;
    }

    /// <summary>Plays nothing; isPlaying is true once Play was called.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
    }

    /// <summary>Moves by its velocity in each physics step; no gravity and no collision response.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;

        /// <summary>Adds force x fixed step / mass to the velocity.</summary>
        public void AddForce(Vector2 force) => velocity += force * (Time.fixedDeltaTime / mass);
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    /// <summary>An axis-aligned box of the given size, centred on its object.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct ContactPoint2D
    {
        /// <summary>Points from the other collider towards this one.</summary>
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignored.Add((layer1, layer2)); ignored.Add((layer2, layer1)); }
            else { ignored.Remove((layer1, layer2)); ignored.Remove((layer2, layer1)); }
        }

        internal static bool Ignores(int layer1, int layer2) => ignored.Contains((layer1, layer2));
    }
}
