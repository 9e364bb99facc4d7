// Stand-in for the Unity engine's core: objects and components, the scene and its frame loop,
// messages sent by name, vectors, time, input, logging and quitting. Not the engine itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
	public string name;

	public static T FindObjectOfType<T>() where T : Object
	{
		return Engine.scene.SelectMany(o => o.components).OfType<T>().FirstOrDefault();
	}

	public static void Destroy(GameObject gameObject)
	{
		Engine.scene.Remove(gameObject);
	}
}

public class GameObject : Object
{
	public int layer;

	public readonly Transform transform;

	internal readonly List<Component> components = new List<Component>();

	public GameObject(string name)
	{
		this.name = name;
		this.transform = this.AddComponent<Transform>();
		Engine.scene.Add(this);
	}

	public static GameObject Find(string name)
	{
		return Engine.scene.Find(o => o.name == name);
	}

	/// <summary>Adds the component and runs its Awake, as the engine does.</summary>
	public T AddComponent<T>() where T : Component, new()
	{
		T component = new T { gameObject = this };
		this.components.Add(component);
		Engine.Send(component, "Awake", null);
		return component;
	}

	public T GetComponent<T>()
	{
		return this.components.OfType<T>().FirstOrDefault();
	}

	public void SendMessage(string methodName, object value = null)
	{
		foreach (Component component in this.components.ToArray())
		{
			Engine.Send(component, methodName, value);
		}
	}
}

public class Component : Object
{
	public GameObject gameObject { get; internal set; }

	public Transform transform => this.gameObject.transform;

	public T GetComponent<T>()
	{
		return this.gameObject.GetComponent<T>();
	}
}

public class Transform : Component
{
	public Vector3 position;

	public Vector3 localScale = new Vector3(1f, 1f, 1f);
}

public class Behaviour : Component
{
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
}

[AttributeUsage(AttributeTargets.Field)]
public class SerializeField : Attribute
{
}

/// <summary>The loaded scene and the loop the engine runs over it.</summary>
public static class Engine
{
	public static readonly List<GameObject> scene = new List<GameObject>();

	/// <summary>One frame: FixedUpdate (not while time is stopped), physics, then Update.</summary>
	public static void Step()
	{
		Time.time += Time.deltaTime;
		if (Time.timeScale != 0f)
		{
			Broadcast("FixedUpdate");
		}
		Physics2D.Simulate(Time.deltaTime);
		Broadcast("Update");
	}

	private static void Broadcast(string message)
	{
		foreach (GameObject gameObject in scene.ToArray())
		{
			gameObject.SendMessage(message);
		}
	}

	/// <summary>Calls the method of that name, private or not; an exception is logged and play goes on.</summary>
	internal static void Send(Component target, string message, object value)
	{
		MethodInfo method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (method == null)
		{
			return;
		}
		Input.reader = target.gameObject;
		try
		{
			method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
		}
		catch (TargetInvocationException e)
		{
			Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
		}
	}
}

public struct Vector2
{
	public float x;

	public float y;

	public Vector2(float x, float y)
	{
		this.x = x;
		this.y = y;
	}

	public static Vector2 up => new Vector2(0f, 1f);

	public static Vector2 down => new Vector2(0f, -1f);

	public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

	public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3
{
	public float x;

	public float y;

	public float z;

	public Vector3(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}
}

public static class Time
{
	public static float time;

	public static float timeScale = 1f;

	public static float deltaTime => 0.02f * timeScale;
}

/// <summary>The keys of this frame, as the host sets them: an object's own client's, else every client's.</summary>
public static class Input
{
	public static readonly Dictionary<GameObject, Dictionary<string, float>> ofObject = new Dictionary<GameObject, Dictionary<string, float>>();

	public static readonly Dictionary<string, float> ofAll = new Dictionary<string, float>();

	internal static GameObject reader;

	private static Dictionary<string, float> Keys => reader != null && ofObject.TryGetValue(reader, out var keys) ? keys : ofAll;

	public static bool GetButtonDown(string buttonName)
	{
		return Keys.ContainsKey(buttonName);
	}

	public static float GetAxis(string axisName)
	{
		return Keys.GetValueOrDefault(axisName);
	}
}

public static class Debug
{
	public static void Log(object message)
	{
		Console.WriteLine(message);
	}

	public static void LogError(object message)
	{
		Console.WriteLine("error: " + message);
	}
}

public static class Application
{
	public static bool isQuitting;

	public static void Quit()
	{
		isQuitting = true;
	}
}
