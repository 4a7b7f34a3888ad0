// Stand-in for the Unity engine (namespace UnityEngine), which runs only inside its own editor and
// player: the members that src/ calls, and a frame loop in game time (Engine.Run) that calls the
// scripts' Awake, Start (as a coroutine where it returns IEnumerator) and Update by name. It is the
// player's screen and speakers too: each visible, audible or saved effect prints one line with the
// game time. Application.LoadLevel hands the scene's name to Application.sceneBuilder, set by the start.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine {

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", x, y, z);
}

public struct Quaternion {
	public Vector3 eulerAngles;
}

public class WaitForSeconds {
	public readonly float seconds;
	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public static class Mathf {
	public static int FloorToInt(float f) => (int)Math.Floor(f);
}

public static class Time {
	public static float timeScale = 1, deltaTime, time;
}

public static class PlayerPrefs {
	static readonly Dictionary<string, string> values = new();
	public static int GetInt(string key) => values.TryGetValue(key, out var value) ? int.Parse(value, CultureInfo.InvariantCulture) : 0;
	public static float GetFloat(string key) => values.TryGetValue(key, out var value) ? float.Parse(value, CultureInfo.InvariantCulture) : 0;
	public static void SetInt(string key, int value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));
	public static void SetString(string key, string value) {
		values[key] = value;
		Engine.Log($"PlayerPrefs {key} = {value}");
	}
	public static void DeleteAll() => values.Clear();
}

public static class Application {
	public static Action<string> sceneBuilder;
	internal static string levelToLoad;
	// As in the engine, the scene is changed at the end of the current frame.
	public static void LoadLevel(string name) => levelToLoad = name;
}

public class Object {
	public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
		var copy = new GameObject(original.name + "(Clone)");
		foreach (var component in original.components)
			if (!(component is Transform))
				copy.Attach((Component)component.MemberwiseClone());
		copy.transform.position = position;
		copy.transform.rotation = rotation;
		Engine.Log($"{copy.name} instantiated at {position}");
		return copy;
	}
}

public class GameObject : Object {
	public string name;
	internal readonly List<Component> components = new();
	bool isActive = true;

	public GameObject(string name) {
		this.name = name;
		AddComponent(typeof(Transform));
	}

	public Transform transform => (Transform)components[0];

	public bool active {
		get => isActive;
		set {
			isActive = value;
			Engine.Log($"{name} {(value ? "shown" : "hidden")}");
		}
	}

	public Component AddComponent(Type type) => Attach((Component)Activator.CreateInstance(type));

	internal Component Attach(Component component) {
		component.gameObject = this;
		components.Add(component);
		Engine.added.Add(component);
		return component;
	}
}

public class Component : Object {
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;
}

public class Transform : Component {
	public Vector3 position, eulerAngles;
	public Quaternion rotation {
		get => new Quaternion { eulerAngles = eulerAngles };
		set => eulerAngles = value.eulerAngles;
	}
}

public class MonoBehaviour : Component {
}

public class AudioSource : Component {
	public void Play() => Engine.Log($"{gameObject.name} sound played");
}

// The engine's frame loop, in fixed frames of game time with no real waiting.
public static class Engine {
	public const float frameLength = 0.02f;
	internal static readonly List<Component> added = new();
	static readonly List<Component> live = new();
	static List<(IEnumerator routine, float resumeAt)> routines = new();

	public static void Log(string line) => Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,6:F2}s {1}", Time.time, line));

	public static void Run(float seconds) {
		for (int frame = (int)Math.Round(seconds / frameLength); frame > 0; frame--) {
			Time.deltaTime = frameLength * Time.timeScale;
			Time.time += Time.deltaTime;
			var starting = added.ToArray();
			added.Clear();
			live.AddRange(starting);
			foreach (var component in starting)
				Call(component, "Awake");
			foreach (var component in starting)
				if (Call(component, "Start") is IEnumerator routine)
					Resume(routine);
			foreach (var component in live)
				Call(component, "Update");
			var waiting = routines;
			routines = new();
			foreach (var (routine, resumeAt) in waiting)
				if (resumeAt <= Time.time)
					Resume(routine);
				else
					routines.Add((routine, resumeAt));
			if (Application.levelToLoad is string name) {
				Application.levelToLoad = null;
				live.Clear();
				added.Clear();
				routines.Clear();
				Log($"scene {name} loaded");
				Application.sceneBuilder(name);
			}
		}
	}

	static object Call(Component component, string method) => component.GetType().GetMethod(method)?.Invoke(component, null);

	static void Resume(IEnumerator routine) {
		if (routine.MoveNext())
			routines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
	}
}

}
