// Stand-in for the game engine (the UnityEngine API): not the engine itself. It holds only the
// members that the scripts in src/ call, with the engine's behaviour that they rest on (scene
// objects, prefabs, the frame loop, coroutines, invokes, a box-collider physics step), plus Engine,
// the few calls the example program needs to do the host's part. Sound is printed, not played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return a ? ReferenceEquals(a, b) : !b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		internal Object Copy() { return (Object)MemberwiseClone(); }

		/// <summary>
		/// Only game objects can be copied here; a component argument throws InvalidCastException,
		/// while Unity copies the component's whole object and returns the copied component.
		/// </summary>
		public static Object Instantiate(Object original) { return Engine.Clone((GameObject)original); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Engine.Clone((GameObject)original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		/// <summary>Takes a game object and its children out of the scene at once.</summary>
		public static void Destroy(Object obj) { Engine.Remove((GameObject)obj, true); }

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject g = obj as GameObject ?? ((Component)obj).gameObject;
			while (g.transform.parent != null) g = g.transform.parent.gameObject;
			g.kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		/// <summary>
		/// Any string is accepted, unlike Unity, which throws when a tag is not defined.
		/// </summary>
		public string tag = "Untagged";
		internal bool active = true, kept;
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Only sets the flag; Unity also sends OnEnable or OnDisable, which no script gets in this
		/// stub.
		/// </summary>
		public void SetActive(bool value) { active = value; }
		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			// Awake is sent even when the object is inactive, unlike Unity, which holds it back
			// until the object first becomes active.
			if (Engine.objects.Contains(this)) Engine.Send(c, "Awake");
			return c;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public bool CompareTag(string tag) { return gameObject.tag == tag; }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	/// <summary>Position and rotation; a child keeps its local ones, so it follows its parent.</summary>
	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		/// <summary>Setting it keeps the local position and rotation, not the world ones.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			// Unity's parent setter keeps the world position and rotation instead.
			set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public void Translate(Vector3 translation) { position += rotation * translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.routines.Add(c);
			Engine.Resume(c);
			return c;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.routines.Where(c => c.owner == this && c.routine != null)) c.done = true;
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.routines.Add(new Coroutine { owner = this, method = methodName, due = Engine.clock + time, rate = repeatRate, frame = -1 });
		}
	}

	/// <summary>A running coroutine, or a repeating invoke when method is set.</summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal double due;
		internal float rate;
		internal int frame;
		internal bool done;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	/// <summary>What the host does: the scene, the prefabs and the frame loop.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> prefabs = new List<GameObject>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static double clock;
		static int frame;

		/// <summary>The active scene's objects, children included, in the order they were made.</summary>
		public static IReadOnlyList<GameObject> Objects { get { return objects; } }

		/// <summary>Takes the object and its children out of the scene and keeps it as a prefab.</summary>
		public static GameObject Prefab(GameObject root)
		{
			Remove(root, false);
			prefabs.Add(root);
			return root;
		}

		/// <summary>Loads a new, empty scene: every object goes but those kept by DontDestroyOnLoad.</summary>
		public static void LoadScene()
		{
			foreach (GameObject o in objects.Where(o => o.transform.parent == null && !o.kept).ToList()) Remove(o, true);
		}

		/// <summary>A fresh start: no objects, prefabs, saved values or running routines.</summary>
		public static void Reset()
		{
			foreach (GameObject o in objects.ToList()) Remove(o, true);
			prefabs.Clear();
			routines.Clear();
			Physics.contacts.Clear();
			PlayerPrefs.values.Clear();
			Time.timeScale = 1f;
			Input.acceleration = Vector3.zero;
		}

		/// <summary>One frame: Start, the physics step, Update, invokes and coroutines.</summary>
		public static void Frame(float seconds)
		{
			frame++;
			Time.deltaTime = seconds * Time.timeScale;
			clock += Time.deltaTime;
			// Behaviours made by a Start start in the same frame.
			List<MonoBehaviour> fresh;
			while ((fresh = Running().Where(b => !b.started).ToList()).Count > 0)
			{
				foreach (MonoBehaviour b in fresh) { b.started = true; Send(b, "Start"); }
			}
			Physics.Step();
			foreach (MonoBehaviour b in Running().Where(b => b.started).ToList())
			{
				if (b && b.enabled && b.gameObject.activeInHierarchy) Send(b, "Update");
			}
			foreach (Coroutine c in routines.ToList())
			{
				if (!c.owner) c.done = true;
				if (c.done || c.frame == frame || clock < c.due - 1e-6) continue;
				if (c.method == null) { Resume(c); continue; }
				c.due += c.rate;
				Send(c.owner, c.method);
			}
			routines.RemoveAll(c => c.done);
		}

		static IEnumerable<MonoBehaviour> Running()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled);
		}

		internal static void Resume(Coroutine c)
		{
			try
			{
				c.done |= !c.routine.MoveNext();
			}
			catch (Exception e)
			{
				c.done = true;
				Console.Error.WriteLine(e);
			}
			c.frame = frame;
			// Only WaitForSeconds waits by time; any other yielded value resumes next frame, even
			// a Coroutine from StartCoroutine, which Unity waits on until it ends.
			c.due = c.routine.Current is WaitForSeconds w ? clock + w.seconds : 0;
		}

		/// <summary>Calls a message method (public or private) by name when the script has one.</summary>
		internal static void Send(Component target, string message, params object[] args)
		{
			(Type, string) key = (target.GetType(), message);
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				methods[key] = m = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			if (m == null || m.GetParameters().Length != args.Length) return;
			try
			{
				if (m.ReturnType == typeof(IEnumerator)) ((MonoBehaviour)target).StartCoroutine((IEnumerator)m.Invoke(target, args));
				else m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
			}
		}

		/// <summary>
		/// Destroy acts at once and sends no OnDestroy or OnDisable, while Unity waits until the
		/// end of the frame and sends both.
		/// </summary>
		internal static void Remove(GameObject o, bool destroy)
		{
			objects.Remove(o);
			if (destroy)
			{
				o.destroyed = true;
				foreach (Component c in o.components) c.destroyed = true;
				if (o.transform.parent != null) o.transform.parent = null;
			}
			foreach (Transform child in o.transform.children.ToList()) Remove(child.gameObject, destroy);
		}

		/// <summary>Copies a prefab with its children and components into the scene; references
		/// inside it point into the copy.</summary>
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Copy(original, null, map);
			copy.name = original.name + "(Clone)";
			foreach (Component c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
			{
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object value = f.GetValue(c);
						if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
						else if (value is Object[] list)
						{
							Array remapped = (Array)list.Clone();
							for (int i = 0; i < list.Length; i++)
							{
								if (!ReferenceEquals(list[i], null) && map.TryGetValue(list[i], out mapped)) remapped.SetValue(mapped, i);
							}
							f.SetValue(c, remapped);
						}
					}
				}
			}
			foreach (MonoBehaviour b in map.Values.OfType<MonoBehaviour>()) Send(b, "Awake");
			return copy;
		}

		static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(original.name) { tag = original.tag, active = original.active };
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (Component c in original.components.Where(c => !(c is Transform)))
			{
				Component k = (Component)c.Copy();
				k.gameObject = copy;
				if (k is MonoBehaviour b) b.started = false;
				copy.components.Add(k);
				map[c] = k;
			}
			foreach (Transform child in original.transform.children) Copy(child.gameObject, copy.transform, map);
			return copy;
		}
	}

	public static class Resources
	{
		/// <summary>
		/// Matches the prefab's object name, not a path under a Resources folder as Unity does.
		/// </summary>
		public static Object Load(string path) { return Engine.prefabs.FirstOrDefault(p => p.name == path); }
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1f;
	}

	public static class Input
	{
		/// <summary>The tilt sensor; the host sets it.</summary>
		public static Vector3 acceleration;
	}

	public static class Application
	{
		/// <summary>
		/// Only stored; the frame length is whatever the host passes to Engine.Frame.
		/// </summary>
		public static int targetFrameRate;
	}

	/// <summary>Saved values, kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		/// <summary>
		/// Kept in memory and wiped by Engine.Reset, where Unity writes saved values to disk.
		/// </summary>
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) ? (string)v : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
	}

	public static class Random
	{
		static System.Random generator = new System.Random();
		public static void InitState(int seed) { generator = new System.Random(seed); }
		/// <summary>max is excluded; when max is not above min, min comes back.</summary>
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
		/// <summary>
		/// max can never come back here, while Unity's float Range includes max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return MathF.Sqrt(sqrMagnitude); } }

		public void Normalize()
		{
			float m = magnitude;
			this = m > 1e-5f ? this / m : zero;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float m = d.magnitude;
			return m <= maxDistanceDelta || m == 0 ? target : current + d / m * maxDistanceDelta;
		}

		public override string ToString() { return $"({x:0.00}, {y:0.00}, {z:0.00})"; }
	}

	/// <summary>Rotations, handed on to System.Numerics. Euler takes degrees, applied z, x, then y.</summary>
	public struct Quaternion
	{
		public float x, y, z, w;

		Quaternion(System.Numerics.Quaternion q) { x = q.X; y = q.Y; z = q.Z; w = q.W; }
		System.Numerics.Quaternion Numeric { get { return new System.Numerics.Quaternion(x, y, z, w); } }

		public static Quaternion identity { get { return new Quaternion(System.Numerics.Quaternion.Identity); } }

		public static Quaternion Euler(float x, float y, float z)
		{
			const float rad = MathF.PI / 180f;
			return new Quaternion(System.Numerics.Quaternion.CreateFromYawPitchRoll(y * rad, x * rad, z * rad));
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(System.Numerics.Quaternion.Inverse(q.Numeric)); }
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return new Quaternion(System.Numerics.Quaternion.Slerp(a.Numeric, b.Numeric, Math.Clamp(t, 0f, 1f))); }
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) { return new Quaternion(System.Numerics.Quaternion.Lerp(a.Numeric, b.Numeric, Math.Clamp(t, 0f, 1f))); }
		public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion(a.Numeric * b.Numeric); }

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			System.Numerics.Vector3 r = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(v.x, v.y, v.z), q.Numeric);
			return new Vector3(r.X, r.Y, r.Z);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	/// <summary>An axis-aligned box around the object's position; rotation is not applied.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		internal bool Touches(Vector3 point, float radius)
		{
			Vector3 c = transform.position + center, d = Vector3.zero;
			d.x = Math.Max(Math.Abs(point.x - c.x) - size.x / 2, 0);
			d.y = Math.Max(Math.Abs(point.y - c.y) - size.y / 2, 0);
			d.z = Math.Max(Math.Abs(point.z - c.z) - size.z / 2, 0);
			return d.sqrMagnitude <= radius * radius;
		}

		internal bool Touches(BoxCollider other)
		{
			Vector3 d = transform.position + center - other.transform.position - other.center;
			return Math.Abs(d.x) <= (size.x + other.size.x) / 2 && Math.Abs(d.y) <= (size.y + other.size.y) / 2 && Math.Abs(d.z) <= (size.z + other.size.z) / 2;
		}
	}

	public class Collision
	{
		public Transform transform;
		internal Collision(Collider other) { transform = other.transform; }
	}

	public static class Physics
	{
		internal static HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();

		static List<BoxCollider> Colliders()
		{
			return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider>()).Where(c => c.enabled).ToList();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Colliders().Where(c => c.Touches(position, radius)).ToArray<Collider>();
		}

		/// <summary>Two colliders that start to touch: OnTriggerEnter to both when either is a trigger,
		/// else OnCollisionEnter to both.</summary>
		internal static void Step()
		{
			// Contacts are reported with no Rigidbody needed, while Unity needs one on at least
			// one of the two; no Stay or Exit messages are sent.
			List<BoxCollider> all = Colliders();
			HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					BoxCollider a = all[i], b = all[j];
					if (!a.Touches(b) || !now.Add((a, b)) || contacts.Contains((a, b))) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
					{
						foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToList())
						{
							if (trigger) Engine.Send(m, "OnTriggerEnter", other);
							else Engine.Send(m, "OnCollisionEnter", new Collision(other));
						}
					}
				}
			}
			contacts = now;
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
	}

	public class AudioClip : Object { }

	/// <summary>The sound device: prints one line for each clip it plays.</summary>
	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public float pitch = 1f;
		public AudioClip clip;
		public bool loop;

		public void Play() { Console.WriteLine("sound: " + clip.name + (loop ? " (loop)" : "")); }
		public void PlayOneShot(AudioClip oneShot) { Console.WriteLine("sound: " + oneShot.name); }
	}

	/// <summary>Nothing is drawn, so there is nothing to animate.</summary>
	public class Animation : Behaviour
	{
		public void CrossFade(string animation) { }
	}

	public class Texture : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
	}
}
