// A stand-in for the Unity engine: what Power Crush's scripts call, done as Unity does, and the host's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute;

public enum KeyCode
{
    R,
    Mouse0
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        float d = Distance(current, target), t = maxDistanceDelta / d;
        return d <= maxDistanceDelta ? target : new(current.x + (target.x - current.x) * t, current.y + (target.y - current.y) * t, current.z + (target.z - current.z) * t);
    }
}

// Nothing turns a transform, so every rotation is the identity.
public struct Quaternion;

public class Object
{
    /// <summary>
    /// Each component except the Transform is copied with a shallow member copy. Unity instead
    /// clones serialized fields and child objects.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var go = new GameObject();
        foreach (var c in original.components.Skip(1))
        {
            var copy = (Component)c.MemberwiseClone();
            copy.gameObject = go;
            go.components.Add(copy);
        }
        go.transform.position = position;
        go.transform.rotation = rotation;
        Engine.scene.Add(go);
        return go;
    }
}

public class GameObject : Object
{
    internal List<Component> components = new();
    public bool activeSelf { get; private set; } = true;
    public Transform transform => (Transform)components[0];
    public GameObject() => AddComponent<Transform>();
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation;
    /// <summary>
    /// Always (0, 0, 1), unlike Unity, where forward turns with the transform's rotation.
    /// </summary>
    public Vector3 forward => new(0, 0, 1);
}

public class Rigidbody : Component
{
    public Vector3 velocity;
}

public record WaitForSeconds(float seconds);

public class MonoBehaviour : Component
{
    internal bool started;
    internal void Call(string methodName) => GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

    public void StartCoroutine(IEnumerator routine)
    {
        var t = new Engine.Timer { owner = this, routine = routine };
        Engine.timers.Add(t);
        Engine.Step(t);
    }

    public void StopAllCoroutines() => Engine.timers.RemoveAll(t => t.owner == this && t.routine != null);
    public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.timers.Add(new Engine.Timer { owner = this, name = methodName, at = Engine.time + time, rate = repeatRate });
    public void CancelInvoke(string methodName) => Engine.timers.RemoveAll(t => t.owner == this && t.name == methodName);
}

public static class Input
{
    internal static readonly HashSet<KeyCode> down = new(), up = new();
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
}

public static class Time
{
    public static float timeScale = 1, deltaTime;
}

public static class Random
{
    static readonly System.Random random = new();
    public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
}

public static class Mathf
{
    public static int Min(int a, int b) => Math.Min(a, b);
}

public static class Debug
{
    /// <summary>
    /// Writes to the standard error stream instead of Unity's console.
    /// </summary>
    public static void LogWarning(object message) => Console.Error.WriteLine(message);
}

// The host's side: the scene, its keys and its frames of 1/60 s.
public static class Engine
{
    internal class Timer
    {
        public MonoBehaviour owner;
        public IEnumerator routine;
        public string name;
        public float at, rate;
    }

    public static readonly List<GameObject> scene = new();
    internal static readonly List<Timer> timers = new();
    internal static float time;

    public static void Reset()
    {
        scene.Clear();
        timers.Clear();
        time = 0;
        Time.timeScale = 1;
    }

    public static void Press(KeyCode key) => Input.down.Add(key);
    public static void Release(KeyCode key) => Input.up.Add(key);

    public static void Run(float seconds)
    {
        for (int i = (int)MathF.Round(seconds * 60); i > 0; i--)
        {
            Frame();
        }
    }

    public static void Frame()
    {
        Time.deltaTime = Time.timeScale / 60;
        time += Time.deltaTime;
        var behaviours = scene.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        foreach (var b in behaviours.Where(b => !b.started))
        {
            b.started = true;
            b.Call("Start");
        }
        behaviours.ForEach(b => b.Call("Update"));
        foreach (var t in timers.Where(t => t.at <= time).ToList().Where(timers.Contains))
        {
            if (t.routine != null)
            {
                Step(t);
            }
            else
            {
                t.at += t.rate;
                t.owner.Call(t.name);
            }
        }
        Input.down.Clear();
        Input.up.Clear();
    }

    internal static void Step(Timer t)
    {
        if (!t.routine.MoveNext())
        {
            timers.Remove(t);
        }
        t.at = time + ((t.routine.Current as WaitForSeconds)?.seconds ?? 0);
    }
}
