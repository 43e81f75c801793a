// Stand-in for the Unity engine (UnityEngine), not Unity itself: objects, components, messages, the frame loop,
// coroutines, a simple 2D overlap check, input and screen, with only the members that the game's scripts and its
// host call. No rendering, no editor, no contact physics. Engine.Frame is the one call that the host makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

    /// <summary>
    /// Only a GameObject can be passed here, because the cast fails for a component. Unity's
    /// Destroy also accepts a component and removes just that component.
    /// </summary>
    public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
    {
        GameObject source = original as GameObject ?? (original as Component).gameObject;
        var map = new Dictionary<Object, Object>();
        GameObject clone = Engine.Clone(source, map);
        clone.name = source.name + "(Clone)";
        foreach ((Object key, Object copy) in map.Where(pair => pair.Key is Component))
        {
            foreach (FieldInfo field in Engine.Serialized(key.GetType()).Where(f => f.FieldType != typeof(UnityEvent)))
            {
                object value = field.GetValue(key);
                field.SetValue(copy, value is Object obj && map.TryGetValue(obj, out Object own) ? own : value);
            }
        }
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        clone.transform.parent = parent;
        Engine.Wake(clone);
        return (T)map[original];
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        Attach(typeof(Transform));
        Engine.objects.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public bool activeSelf { get; internal set; } = true;
    internal bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// Deactivating sends no OnDisable and activating sends no OnEnable here, unlike Unity.
    /// </summary>
    public void SetActive(bool value)
    {
        activeSelf = value;
        Engine.Wake(this);
    }

    public T AddComponent<T>() where T : Component
    {
        foreach (RequireComponent require in typeof(T).GetCustomAttributes<RequireComponent>().Where(r => !components.Any(r.type.IsInstanceOfType)))
        {
            Attach(require.type);
        }
        T component = (T)Attach(typeof(T));
        Engine.Wake(this);
        return component;
    }

    internal Component Attach(Type type)
    {
        var component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        foreach (FieldInfo field in Engine.Serialized(type).Where(f => f.FieldType == typeof(UnityEvent) && f.GetValue(component) == null))
        {
            field.SetValue(component, new UnityEvent());
        }
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);

    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

    public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public bool CompareTag(string tag) => gameObject.tag == tag;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started;

    /// <summary>
    /// Returns nothing here, whereas Unity's StartCoroutine returns a Coroutine handle.
    /// </summary>
    public void StartCoroutine(IEnumerator routine)
    {
        var coroutine = new Engine.Coroutine { owner = this, routine = routine };
        Engine.coroutines.Add(coroutine);
        Engine.Advance(coroutine);
    }
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 localScale = new Vector3(1f, 1f, 1f);
    internal readonly List<Transform> children = new List<Transform>();
    private Transform parentTransform;

    public Transform parent
    {
        get => parentTransform;
        set
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
    }

    public Vector3 up
    {
        get => new Vector3(-MathF.Sin(rotation.angle), MathF.Cos(rotation.angle));
        set => rotation.angle = MathF.Atan2(-value.x, value.y);
    }
}

public class SerializeField : Attribute
{
}

public class HideInInspector : Attribute
{
}

public class RequireComponent : Attribute
{
    public Type type;

    public RequireComponent(Type requiredComponent)
    {
        type = requiredComponent;
    }
}

public class WaitForSeconds
{
    public float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public static class Engine
{
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<GameObject> doomed = new List<GameObject>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    internal static bool loading;
    private static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

    internal class Coroutine
    {
        public MonoBehaviour owner;
        public IEnumerator routine;
        public int frame;
        public float until;
    }

    /// <summary>
    /// FixedUpdate runs exactly once per frame on a fixed 0.02 step. Unity runs FixedUpdate zero or
    /// more times per frame, on its own fixed timestep.
    /// </summary>
    public static bool Frame()
    {
        Time.frameCount++;
        Time.time += Time.deltaTime;
        foreach (MonoBehaviour behaviour in Live<MonoBehaviour>().Where(b => b.awoken && !b.started))
        {
            behaviour.started = true;
            Send(behaviour, "Start");
        }
        SendAll("FixedUpdate");
        Physics();
        SendAll("Update");
        foreach (Coroutine coroutine in coroutines.ToList())
        {
            if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy)
            {
                coroutines.Remove(coroutine);
            }
            else if (Time.frameCount > coroutine.frame && Time.time >= coroutine.until - 0.0001f)
            {
                Advance(coroutine);
            }
        }
        doomed.ForEach(Kill);
        doomed.Clear();
        SceneManagement.SceneManager.LoadPending();
        return !Application.quitting;
    }

    internal static void Advance(Coroutine coroutine)
    {
        coroutine.frame = Time.frameCount;
        if (!coroutine.routine.MoveNext())
        {
            coroutines.Remove(coroutine);
            return;
        }
        coroutine.until = Time.time + ((coroutine.routine.Current as WaitForSeconds)?.seconds ?? 0f);
    }

    /// <summary>
    /// Only circle overlap is checked. Nothing is pushed apart, there is no OnCollisionStay2D, and
    /// messages go to both objects even when neither has a Rigidbody2D. Unity needs a Rigidbody2D
    /// on at least one of them and resolves the contact.
    /// </summary>
    private static void Physics()
    {
        foreach (Rigidbody2D body in Live<Rigidbody2D>())
        {
            body.transform.position += (Vector3)body.velocity * Time.deltaTime;
        }
        List<CircleCollider2D> colliders = Live<CircleCollider2D>();
        var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
        for (int i = 0; i < colliders.Count; i++)
        {
            for (int j = i + 1; j < colliders.Count; j++)
            {
                CircleCollider2D a = colliders[i], b = colliders[j];
                float reach = a.radius * a.transform.localScale.x + b.radius * b.transform.localScale.x;
                if ((a.transform.position - b.transform.position).sqrMagnitude < reach * reach && now.Add((a, b)) && !touching.Contains((a, b)))
                {
                    Touch(a.gameObject, b.gameObject, "OnCollisionEnter2D");
                }
            }
        }
        foreach ((CircleCollider2D a, CircleCollider2D b) in touching.Where(pair => !now.Contains(pair)))
        {
            Touch(a.gameObject, b.gameObject, "OnCollisionExit2D");
        }
        touching = now;
    }

    private static void Touch(GameObject a, GameObject b, string message)
    {
        foreach ((GameObject self, GameObject other) in new[] { (a, b), (b, a) })
        {
            foreach (MonoBehaviour behaviour in self ? self.components.OfType<MonoBehaviour>().ToList() : new List<MonoBehaviour>())
            {
                Send(behaviour, message, new Collision2D { gameObject = other });
            }
        }
    }

    internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
    {
        var clone = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
        map[source] = clone;
        map[source.transform] = clone.transform;
        foreach (Component component in source.components.Skip(1))
        {
            map[component] = clone.Attach(component.GetType());
        }
        foreach (Transform child in source.transform.children)
        {
            Clone(child.gameObject, map).transform.parent = clone.transform;
        }
        return clone;
    }

    internal static IEnumerable<FieldInfo> Serialized(Type type) => type == typeof(Component) ? new FieldInfo[0] : type
        .GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
        .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))).Concat(Serialized(type.BaseType));

    internal static void Wake(GameObject gameObject)
    {
        if (loading || !gameObject.activeInHierarchy)
        {
            return;
        }
        foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
        }
        foreach (Transform child in gameObject.transform.children.ToList())
        {
            Wake(child.gameObject);
        }
    }

    internal static void Kill(GameObject gameObject)
    {
        if (gameObject.destroyed)
        {
            return;
        }
        foreach (Transform child in gameObject.transform.children.ToList())
        {
            Kill(child.gameObject);
        }
        foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList())
        {
            Send(behaviour, "OnDestroy");
        }
        gameObject.components.ForEach(c => c.destroyed = true);
        gameObject.destroyed = true;
        gameObject.transform.parent = null;
        objects.Remove(gameObject);
    }

    private static bool IsLive(Component component) => component && component.gameObject.activeInHierarchy && !(component is Behaviour behaviour && !behaviour.enabled);

    private static List<T> Live<T>() where T : Component => objects.SelectMany(g => g.components).OfType<T>().Where(IsLive).ToList();

    private static void SendAll(string message) => Live<MonoBehaviour>().Where(b => b.started).ToList().ForEach(b => Send(b, message));

    private static void Send(Component component, string message, params object[] args)
    {
        MethodInfo method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
    }
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
    {
        t = Math.Clamp(t, 0f, 1f);
        return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
    }

    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z = 0f)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public float sqrMagnitude => x * x + y * y + z * z;
    public Vector3 normalized => sqrMagnitude > 0f ? this * (1f / MathF.Sqrt(sqrMagnitude)) : this;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
}

public struct Quaternion
{
    internal float angle;

    public static Quaternion identity => default;
}

/// <summary>
/// Three channels only, whereas Unity's Color also carries alpha.
/// </summary>
public struct Color
{
    public float r, g, b;

    public Color(float r, float g, float b)
    {
        this.r = r;
        this.g = g;
        this.b = b;
    }

    public static Color Lerp(Color a, Color b, float t)
    {
        t = Math.Clamp(t, 0f, 1f);
        return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t);
    }
}

public struct GradientColorKey
{
    public Color color;
    public float time;

    public GradientColorKey(Color col, float time)
    {
        color = col;
        this.time = time;
    }
}

public class Gradient
{
    public GradientColorKey[] colorKeys;

    public Color Evaluate(float time)
    {
        for (int i = 1; i < colorKeys.Length; i++)
        {
            if (time <= colorKeys[i].time)
            {
                return Color.Lerp(colorKeys[i - 1].color, colorKeys[i].color, (time - colorKeys[i - 1].time) / (colorKeys[i].time - colorKeys[i - 1].time));
            }
        }
        return colorKeys[colorKeys.Length - 1].color;
    }
}

public static class Time
{
    /// <summary>
    /// deltaTime never varies here. In Unity it is the measured length of the last frame.
    /// </summary>
    public static readonly float deltaTime = 0.02f;
    public static float time { get; internal set; }
    internal static int frameCount;
}

public static class Random
{
    private static System.Random random = new System.Random();

    public static void InitState(int seed) => random = new System.Random(seed);

    /// <summary>
    /// Draws come from System.Random, so a seed gives a different sequence than Unity's own
    /// generator would.
    /// </summary>
    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Cursor
{
    public static bool visible = true;
}

public static class PlayerPrefs
{
    private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

    /// <summary>
    /// Values live only in memory for this run, unlike Unity's PlayerPrefs, which are saved between
    /// sessions.
    /// </summary>
    public static int GetInt(string key) => ints.GetValueOrDefault(key);

    public static void SetInt(string key, int value) => ints[key] = value;
}

public static class Application
{
    internal static bool quitting;

    public static void Quit() => quitting = true;
}

public enum KeyCode
{
    Mouse0
}

public static class Input
{
    public static Vector3 mousePosition;
    public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

    public static bool GetKey(KeyCode key) => held.Contains(key);
}

public struct Resolution
{
    public int width, height;
}

public static class Screen
{
    public static Resolution[] resolutions = new Resolution[0];
    public static Resolution currentResolution;
    public static bool fullScreen;

    public static void SetResolution(int width, int height, bool fullscreen)
    {
        currentResolution = new Resolution { width = width, height = height };
        fullScreen = fullscreen;
    }
}

public class Camera : Behaviour
{
    public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
        Resolution screen = Screen.currentResolution;
        float unit = 10f / screen.height; // an orthographic camera of size 5
        return transform.position + new Vector3((position.x - screen.width / 2f) * unit, (position.y - screen.height / 2f) * unit, position.z);
    }
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
}

public class CircleCollider2D : Behaviour
{
    public float radius = 0.5f;
}

public class Collision2D
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
}

public class ParticleSystem : Component
{
    public bool isPlaying { get; private set; }

    public void Play() => isPlaying = true;

    public void Stop() => isPlaying = false;

    public void Emit(int count)
    {
    }
}

public class AudioClip : Object
{
}

public class AudioSource : Behaviour
{
    public float volume = 1f;
    public AudioClip clip;
    public bool loop;
    public bool isPlaying { get; private set; }
    public List<AudioClip> played { get; } = new List<AudioClip>();

    public void Play()
    {
        isPlaying = true;
        played.Add(clip);
    }

    public void Stop() => isPlaying = false;

    public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => played.Add(clip);
}

public class SpriteRenderer : Component
{
    public Color color = new Color(1f, 1f, 1f);
}

public class SpriteMask : Behaviour
{
}
