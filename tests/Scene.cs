using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.Cameras;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the small scenes the tests run on, in the one scene of the stand-in engine.
/// </summary>
static class Scene
{
    public static GameManager Manager;
    public static MissionAI Mission;
    public static StringWriter Errors;

    /// <summary>An empty scene on the level, with a GameManager and a MissionAI that is found but not started; Errors gets what the engine logs.</summary>
    public static void Level(int level)
    {
        Engine.Reset();
        Console.SetError(Errors = new StringWriter());
        Preferences.Instance.Level = level;
        Manager = Make<GameManager>("GameManager");
        Mission = Make<MissionAI>("MissionAI");
        Mission.enabled = false;
        Mission.freeRegCamera.AddComponent<FreeLookCam>();
        Mission.freeRegCamera.AddComponent<ProtectCameraFromWallClip>();
        Mission.playerCamera.AddComponent<RCC_Camera>();
    }

    /// <summary>An active object with T; each empty object, transform or component field gets an inactive object.</summary>
    public static T Make<T>(string name = "GameObject") where T : Component, new()
    {
        T made = new GameObject(name).AddComponent<T>();
        foreach (FieldInfo field in typeof(T).GetFields())
        {
            GameObject go = field.GetValue(made) == null ? new GameObject(field.Name) : null;
            go?.SetActive(false);
            if (go != null && field.FieldType == typeof(GameObject))
            {
                field.SetValue(made, go);
            }
            else if (go != null && typeof(Component).IsAssignableFrom(field.FieldType))
            {
                field.SetValue(made, field.FieldType == typeof(Transform) ? go.transform
                    : typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(field.FieldType).Invoke(go, null));
            }
        }
        return made;
    }

    public static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name).GetValue(owner);
    }

    /// <summary>A contact's other side: an object with a BoxCollider.</summary>
    public static Collider Other(string name, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.AddComponent<Rigidbody>();
        return go.AddComponent<BoxCollider>();
    }

    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        Vector3 d = expected - actual;
        Assert.True(Math.Abs(d.x) + Math.Abs(d.y) + Math.Abs(d.z) < tolerance, expected + " / " + actual);
    }

    public static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        action();
        Console.SetOut(console);
        return output.ToString();
    }
}
