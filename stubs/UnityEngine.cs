// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI): only the members that the game's
// scripts and the example call, doing their plain work. Unity itself is the host of the game.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661 // equality by reference, as in Unity
	public class Object
	{
		public string name;
		internal bool destroyed;

		// A copy of the game object, with a member-wise copy of each of its components.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject is accepted and only its own components are copied, while Unity
			// also clones other objects and copies the children.
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name + "(Clone)");
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Component c in source.components)
			{
				if (!(c is Transform))
				{
					Component clone = (Component)c.MemberwiseClone();
					clone.gameObject = copy;
					copy.components.Add(clone);
				}
			}
			return copy;
		}

		public static void Destroy(Object obj)
		{
			// Takes effect at once, while Unity waits for the end of the frame; the object's
			// components are not marked destroyed here, unlike in Unity, so they still compare
			// unequal to null.
			obj.destroyed = true;
			GameObject.live.Remove(obj as GameObject);
		}

		// As in Unity, a destroyed object equals null.
		public static bool operator ==(Object a, Object b)
		{
			return (a is null || a.destroyed) ? (b is null || b.destroyed) : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> live = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		readonly Transform own;
		public int layer;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			own = AddComponent<Transform>();
			live.Add(this);
		}

		public GameObject gameObject => this;

		// As in Unity, a destroyed object can no longer be used.
		public Transform transform => destroyed ? throw new InvalidOperationException("The object of type 'GameObject' has been destroyed.") : own;

		public void SetActive(bool value)
		{
			// Sets only the flag: unlike Unity, no OnEnable or OnDisable reaches the object's
			// scripts.
			activeSelf = value;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)components.Find(c => c is T);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public static GameObject Find(string name)
		{
			return live.Find(g => g.activeSelf && g.name == name);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
	}

	public class MonoBehaviour : Component { }

	// World pose only: a child keeps its own pose when its parent moves.
	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Transform parent;

		public Quaternion localRotation
		{
			get { return parent == null ? rotation : Quaternion.Inverse(parent.rotation) * rotation; }
			set { rotation = parent == null ? value : parent.rotation * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 InverseTransformPoint(Vector3 point) => Quaternion.Inverse(rotation) * (point - position);

		public void Rotate(Vector3 eulers)
		{
			rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);

		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion p = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(p.x, p.y, p.z);
		}

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		// Degrees, turned about z, then x, then y.
		public static Quaternion Euler(float x, float y, float z)
		{
			return Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);
		}

		static Quaternion Axis(float x, float y, float z, float degrees)
		{
			double half = degrees * Math.PI / 360;
			float s = (float)Math.Sin(half);
			return new Quaternion(x * s, y * s, z * s, (float)Math.Cos(half));
		}

		public Vector3 eulerAngles => new Vector3(
			Degrees(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1f, 1f))),
			Degrees(Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
			Degrees(Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));

		static float Degrees(double radians) => (float)((radians * 180 / Math.PI + 360) % 360);

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			float k = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -t : t;
			Quaternion q = new Quaternion(a.x * (1 - t) + b.x * k, a.y * (1 - t) + b.y * k, a.z * (1 - t) + b.z * k, a.w * (1 - t) + b.w * k);
			float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			a = 1;
		}

		public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 centerOfMass;
		public Vector3 position => transform.position;
		public Quaternion rotation => transform.rotation;
	}

	public class MeshRenderer : Component
	{
		public Material[] materials;

		public Material material
		{
			// Returns the first slot as is, while Unity's getter gives the renderer its own copy
			// of a shared material on first read.
			get { return materials[0]; }
			set { materials[0] = value; }
		}
	}

	public class Material : Object
	{
		public Color color;
		public Texture mainTexture;

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
		}

		public void SetColor(string property, Color value)
		{
			// Only "_Color" is stored and other names are ignored here, while Unity sets whichever
			// shader property is named.
			if (property == "_Color")
			{
				color = value;
			}
		}
	}

	public class Texture : Object { }

	public class TextMesh : Component
	{
		public string text;
	}

	public class AudioSource : Component
	{
		public float volume, spatialBlend, minDistance;
		float started;
		public bool isPlaying { get; private set; }
		// The playback position in seconds.
		public float time => isPlaying ? Time.time - started : 0;

		public void Play()
		{
			isPlaying = true;
			started = Time.time;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class Projector : Component
	{
		public float farClipPlane;
	}

	public static class Resources
	{
		// What the build packs as resources, by path.
		public static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

		public static Object Load(string path) => registered.GetValueOrDefault(path);
	}

	public static class Time
	{
		public static float deltaTime, time;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public class HideInInspector : Attribute { }

	public static class PlayerPrefs
	{
		/// <summary>
		/// Held in memory for this process only, while Unity saves them between runs; all scenes
		/// and tests share these values.
		/// </summary>
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key) => ints.GetValueOrDefault(key);

		public static void SetInt(string key, int value) => ints[key] = value;
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text;
	}
}
