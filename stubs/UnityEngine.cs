// Stand-in for Unity's engine (namespace UnityEngine), which runs only inside the Unity editor and
// player: the members that src/ calls, plus the hooks a host needs to play the engine's part (load a
// level, run frames). No rendering, physics or sound: objects keep the values they are given.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x; this.y = y; this.z = z;
		}

		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x; this.y = y; this.z = z; this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		// Degrees, turned about z first, then x, then y.
		public static Quaternion Euler(Vector3 euler)
		{
			return AngleAxis(euler.y, 0f, 1f, 0f) * AngleAxis(euler.x, 1f, 0f, 0f) * AngleAxis(euler.z, 0f, 0f, 1f);
		}

		static Quaternion AngleAxis(float degrees, float x, float y, float z)
		{
			float half = degrees * MathF.PI / 360f;
			float s = MathF.Sin(half);
			return new Quaternion(x * s, y * s, z * s, MathF.Cos(half));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
	}

	public class GameObject
	{
		public string name;
		public readonly Transform transform;
		readonly List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public bool activeSelf { get { return active; } }

		public void SetActive(bool value)
		{
			active = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return components.OfType<T>().ToArray();
		}

		// Calls the named method, whatever its access, on each behaviour of this object that has one.
		public void SendMessage(string methodName, object value = null)
		{
			object[] args = value == null ? new object[0] : new object[] { value };
			foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
				MonoBehaviour.Call(behaviour, methodName, args);
		}
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string name { get { return gameObject.name; } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return gameObject.GetComponents<T>();
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion localRotation = Quaternion.identity;

		// About the object's own axes.
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			localRotation = localRotation * Quaternion.Euler(new Vector3(xAngle, yAngle, zAngle));
		}
	}

	public class MonoBehaviour : Component
	{
		// Calls waiting for their time, in the order they were made.
		static readonly List<(float time, MonoBehaviour target, string methodName)> pending = new List<(float, MonoBehaviour, string)>();

		public void Invoke(string methodName, float time)
		{
			pending.Add((Time.time + time, this, methodName));
		}

		// Host hook, after a frame: runs each pending call whose time has come, earliest first.
		public static void RunDueInvokes()
		{
			foreach (var call in pending.Where(c => c.time <= Time.time).OrderBy(c => c.time).ToList())
			{
				pending.Remove(call);
				Call(call.target, call.methodName, new object[0]);
			}
		}

		internal static void Call(MonoBehaviour target, string methodName, object[] args)
		{
			MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null && method.GetParameters().Length == args.Length)
				method.Invoke(target, args);
		}
	}

	public class AudioSource : Component
	{
		public float volume = 1f;
		public float pitch = 1f;
		public bool mute;
		// Host hook: the clip's length in seconds; endless, like a looping clip, unless the host sets it.
		public float clipLength = float.PositiveInfinity;
		float startTime = float.NaN;

		public bool isPlaying { get { return Time.time - startTime < clipLength; } }
		// Seconds since the clip started, while it plays.
		public float time { get { return isPlaying ? Time.time - startTime : 0f; } }

		public void Play()
		{
			startTime = Time.time;
		}
	}

	public class Rigidbody : Component
	{
		// Host hook: the sum of the forces given, for the host to show.
		public Vector3 addedForce;

		public void AddForce(Vector3 force)
		{
			addedForce = new Vector3(addedForce.x + force.x, addedForce.y + force.y, addedForce.z + force.z);
		}
	}

	public class Collider : Component
	{
	}

	public class Collision
	{
		public readonly Collider collider;

		public Collision(Collider collider)
		{
			this.collider = collider;
		}
	}

	// The host sets both and advances time after each frame.
	public static class Time
	{
		public static float deltaTime;
		public static float time;
	}

	// Held in memory for as long as the process runs.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}
	}

	public static class Application
	{
		// Set by the host when it loads a level.
		public static string loadedLevelName;
		// Host hook: the level asked for, to be loaded by the host after the current frame.
		public static string levelToLoad;

		public static void LoadLevelAsync(string levelName)
		{
			levelToLoad = levelName;
		}
	}
}
