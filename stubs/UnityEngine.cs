// Stand-in for the Unity engine, written from the calls of the scripts in src/: it is not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public record struct Vector2(float x, float y)
{
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
}

public struct Quaternion
{
    public static Quaternion identity;
}

public enum KeyCode { None, LeftShift, RightShift, Escape, UpArrow, DownArrow, LeftArrow, RightArrow }

public static class Input
{
    // Set by the start or a test before each frame.
    public static HashSet<KeyCode> held = new(), down = new();

    public static bool GetKey(KeyCode key) => held.Contains(key);

    public static bool GetKeyDown(KeyCode key) => down.Contains(key);

    public static float GetAxisRaw(string axis) => axis == "Horizontal"
        ? (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0)
        : (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
}

public static class Time
{
    // Scaled time, which WaitForSeconds and Invoke count.
    public static float timeScale = 1, time;
}

public static class Random
{
    public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
}

public static class PlayerPrefs
{
    /// <summary>
    /// Values live only in memory for the run, unlike Unity, which saves PlayerPrefs to disk
    /// between runs.
    /// </summary>
    internal static readonly Dictionary<string, int> values = new();

    public static int GetInt(string key) => values.GetValueOrDefault(key);

    public static void SetInt(string key, int value) => values[key] = value;
}

public static class Application
{
    public static bool quitting;

    /// <summary>
    /// Only sets the flag the start's loop checks, whereas Unity's Quit closes the player.
    /// </summary>
    public static void Quit() => quitting = true;
}

public class Object
{
    internal bool destroyed, kept;

    public virtual string name { get; set; }

    public static implicit operator bool(Object o) => o is not null && !o.destroyed && (o is not Component c || c.gameObject);

    /// <summary>
    /// The object tests false at once, unlike Unity, which destroys it only after the current
    /// frame's updates.
    /// </summary>
    public static void Destroy(Object o) => o.destroyed = true;

    public static void DontDestroyOnLoad(Object o) => o.kept = true;

    public static GameObject Instantiate(GameObject original, Vector2 position, Quaternion rotation)
    {
        var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
        copy.transform.position = position;
        // The rotation argument is ignored, and components are copied shallowly, so a list or
        // other reference field is shared with the original, unlike Unity, which clones serialized
        // fields.
        original.components.ForEach(c => c.CopyTo(copy));
        Host.Awake(copy);
        return copy;
    }
}

public class GameObject : Object
{
    public string tag;
    public readonly Transform transform = new();
    internal readonly List<Component> components = new();

    // A prefab is not live: the scene does not hold it.
    public GameObject(string name, bool prefab = false)
    {
        this.name = name;
        if (!prefab)
        {
            Host.objects.Add(this);
        }
    }

    public bool activeSelf { get; private set; } = true;

    /// <summary>
    /// Sends no OnEnable or OnDisable, which Unity does.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    /// <summary>
    /// Sends no Awake, which Unity sends at once.
    /// </summary>
    public T AddComponent<T>() where T : Component, new() => (T)new T().CopyTo(this);

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public static GameObject Find(string name) => Host.Live().FirstOrDefault(o => o.name == name);
}

public class Transform
{
    public Vector2 position;

    public void Translate(Vector2 translation) => position += translation;
}

public class Component : Object
{
    public GameObject gameObject { get; private set; }

    public Transform transform => gameObject.transform;

    public string tag => gameObject.tag;

    public override string name => gameObject.name;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    // Adds a copy of this component, fields and all, to the object.
    internal Component CopyTo(GameObject owner)
    {
        var copy = (Component)MemberwiseClone();
        copy.gameObject = owner;
        owner.components.Add(copy);
        return copy;
    }
}

public class MonoBehaviour : Component
{
    internal bool awoken, started;

    // Calls a message such as Update, private or not, by name as Unity does.
    internal void Send(string message, params object[] args)
    {
        if (this)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
        }
    }

    /// <summary>
    /// Every yield must be a WaitForSeconds, so yield return null throws here, though Unity waits a
    /// frame for it.
    /// </summary>
    public void StartCoroutine(IEnumerator routine) => Host.Step(this, routine);

    public void Invoke(string method, float delay) => Host.timers.Add((this, Time.time + delay, null, method));

    public void CancelInvoke(string method) => Host.timers.RemoveAll(t => t.owner == this && t.invoke == method);
}

public class WaitForSeconds(float seconds)
{
    public readonly float seconds = seconds;
}

public class Collider2D : Component { }

public class AudioClip : Object { }

public class Animator : Component
{
    public readonly List<string> triggers = new();

    public void SetTrigger(string name) => triggers.Add(name);
}

public class AudioSource : Component
{
    public float volume = 1;
    // Each clip played, with the volume it was played at.
    public readonly List<(AudioClip clip, float volume)> played = new();

    public void PlayOneShot(AudioClip clip) => played.Add((clip, volume));
}

// Keeps the live objects and runs a frame in Unity's order.
public static class Host
{
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<(MonoBehaviour owner, float due, IEnumerator routine, string invoke)> timers = new();
    static HashSet<(Collider2D, Collider2D)> touching = new();

    public static IEnumerable<GameObject> Live() => objects.Where(o => o && o.activeSelf);

    static IEnumerable<T> All<T>() => Live().SelectMany(o => o.components.OfType<T>()).ToList();

    internal static void Awake(GameObject o)
    {
        foreach (var b in o.components.OfType<MonoBehaviour>().Where(b => !b.awoken))
        {
            b.awoken = true;
            b.Send("Awake");
        }
    }

    // Runs a coroutine to its next yield, and on when its wait is over.
    internal static void Step(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            timers.Add((owner, Time.time + ((WaitForSeconds)routine.Current).seconds, routine, null));
        }
    }

    public static void Frame(float deltaTime)
    {
        Time.time += deltaTime * Time.timeScale;

        // Trigger enters: colliders that come into the same grid cell.
        var colliders = All<Collider2D>();
        var now = colliders.SelectMany((a, i) => colliders.Skip(i + 1)
            .Where(b => Math.Abs(a.transform.position.x - b.transform.position.x) < .5f
                && Math.Abs(a.transform.position.y - b.transform.position.y) < .5f)
            .Select(b => (a, b))).ToHashSet();
        foreach (var (a, b) in now.Except(touching))
        {
            a.GetComponent<MonoBehaviour>()?.Send("OnTriggerEnter2D", b);
            b.GetComponent<MonoBehaviour>()?.Send("OnTriggerEnter2D", a);
        }
        touching = now;

        var behaviours = All<MonoBehaviour>();
        foreach (var b in behaviours.Where(b => !b.started))
        {
            b.started = true;
            b.Send("Start");
        }
        foreach (var b in behaviours)
        {
            b.Send("Update");
        }

        foreach (var t in timers.Where(t => t.due <= Time.time).ToList())
        {
            // Gone already when an earlier one cancelled it.
            if (timers.Remove(t) && t.owner)
            {
                if (t.routine != null)
                {
                    Step(t.owner, t.routine);
                }
                else
                {
                    t.owner.Send(t.invoke);
                }
            }
        }

        // A scene load asked for: all but the kept objects go, then the scene is built and awoken.
        var scene = SceneManagement.SceneManager.pending;
        if (scene != null)
        {
            objects.Where(o => !o.kept).ToList().ForEach(Object.Destroy);
            SceneManagement.SceneManager.builders[scene]();
            SceneManagement.SceneManager.pending = null;
            objects.Where(o => !o.destroyed).ToList().ForEach(Awake);
        }
        objects.RemoveAll(o => o.destroyed);
    }

    // Forgets all that lasts across scene loads.
    public static void Reset()
    {
        objects.ForEach(Object.Destroy);
        objects.Clear();
        timers.Clear();
        PlayerPrefs.values.Clear();
    }
}
