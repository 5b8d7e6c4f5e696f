// Stand-in for the Unity engine, which no registry serves. Engine.Frame runs a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    internal static readonly List<MonoBehaviour> behaviours = new();
    internal static readonly List<Object> destroyed = new();

    // Awake and Start on a behaviour's first frame, then Update, tweens, coroutines and LateUpdate;
    // Destroy takes effect at the end of the frame.
    public static void Frame(float seconds)
    {
        Time.unscaledDeltaTime = seconds;
        Time.time += Time.deltaTime;
        var fresh = behaviours.FindAll(b => !b.started);
        fresh.ForEach(b => { b.started = true; b.Call("Awake"); });
        fresh.ForEach(b => b.Call("Start"));
        behaviours.ForEach(b => b.Call("Update"));
        DG.Tweening.DOTween.Step(Time.deltaTime);
        behaviours.ForEach(b => b.routines.RemoveAll(r => !MonoBehaviour.Step(r)));
        behaviours.ForEach(b => b.Call("LateUpdate"));
        destroyed.ForEach(o => o.dead = true);
        destroyed.Clear();
        behaviours.RemoveAll(b => b == null);
    }

    // Clears the scene between two runs in one process.
    public static void Reset()
    {
        behaviours.Clear();
        DG.Tweening.DOTween.running.Clear();
        Time.timeScale = 1;
    }
}

#pragma warning disable CS0660, CS0661
public class Object
{
    internal bool dead;

    public static void Destroy(Object obj) => Engine.destroyed.Add(obj);

    // As in Unity, a destroyed object, or a component of a destroyed GameObject, equals null.
    private static bool Gone(Object o) => o is null || o.dead || o is Component c && c.gameObject.dead;

    public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : ReferenceEquals(a, b);

    public static bool operator !=(Object a, Object b) => !(a == b);
}

public class GameObject : Object
{
    public readonly Transform transform;

    // Every transform is a RectTransform, for UI and world objects alike.
    public GameObject() => transform = AddComponent<RectTransform>();

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        if (component is MonoBehaviour behaviour)
            Engine.behaviours.Add(behaviour);
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;
    internal readonly List<IEnumerator> routines = new();

    public void StartCoroutine(IEnumerator routine)
    {
        routine = Flatten(routine);
        if (Step(routine))
            routines.Add(routine);
    }

    public void StopAllCoroutines() => routines.Clear();

    // A yielded IEnumerator runs nested, in place of the yield.
    private static IEnumerator Flatten(IEnumerator routine)
    {
        while (routine.MoveNext())
        {
            if (routine.Current is IEnumerator nested)
                for (var inner = Flatten(nested); inner.MoveNext();)
                    yield return inner.Current;
            else
                yield return routine.Current;
        }
    }

    // Runs to the next yield once the wait is over; false at the end.
    internal static bool Step(IEnumerator routine) => routine.Current switch
    {
        WaitForSeconds wait when Time.time < wait.end => true,
        Func<bool> done when !done() => true,
        _ => routine.MoveNext(),
    };

    // The engine's messages are private methods, found by name.
    internal void Call(string message) =>
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
}

public class WaitForSeconds
{
    internal readonly float end;

    public WaitForSeconds(float seconds) => end = Time.time + seconds;
}

public class Transform : Component
{
    public Vector3 position, localScale = Vector3.one;
    public Quaternion localRotation;

    // No hierarchy: every position is a world position.
    public void SetParent(Transform parent) { }
}

public class RectTransform : Transform
{
    public Vector2 anchoredPosition, sizeDelta;
}

public class Camera : Behaviour
{
    // Orthographic, looking straight down, with a view 10 units high.
    public Vector3 WorldToScreenPoint(Vector3 point)
    {
        Vector3 offset = (point - transform.position) * (Screen.height / 10f);
        return new(Screen.width / 2f + offset.x, Screen.height / 2f + offset.z, -offset.y);
    }
}

public class Material
{
    private readonly Dictionary<string, float> floats = new();

    public void SetFloat(string name, float value) => floats[name] = value;

    public float GetFloat(string name) => floats.GetValueOrDefault(name);
}

public record struct Vector2(float x, float y);

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 one => new(1, 1, 1);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => this * (1 / magnitude);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
}

// Holds Euler angles only.
public record struct Quaternion(Vector3 eulerAngles)
{
    public static Quaternion identity => default;
}

public struct Color
{
    public static Color white;
}

public static class Mathf
{
    public static int Max(int a, int b) => Math.Max(a, b);
}

public static class Time
{
    public static float timeScale = 1;
    internal static float time;
    public static float unscaledDeltaTime;
    public static float deltaTime => unscaledDeltaTime * timeScale;
}

public static class Screen
{
    public static int width = 1920, height = 1080;
}

// Draws nothing.
public static class Gizmos
{
    public static Color color;

    public static void DrawWireSphere(Vector3 center, float radius) { }
}
