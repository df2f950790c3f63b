// Stand-in for the Unity engine (UnityEngine): Object (null when destroyed, Instantiate, Destroy,
// DontDestroyOnLoad, FindObjectOfType), GameObject, Component, Transform, Behaviour, MonoBehaviour
// (Invoke, StartCoroutine, messages), and the serialization attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool Dead(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		/// <summary>
		/// Equals here is plain reference identity, so a destroyed object is == null but does not
		/// Equals(null); Unity's Object.Equals uses the same destroyed-aware comparison as ==.
		/// </summary>
		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }

		// Removed at the end of the frame (t seconds later when t is given), calling OnDestroy.
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj) World.destroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
		}

		// Keeps the object's whole hierarchy (from its root) across scene loads.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go) go.transform.root.gameObject.kept = true;
		}

		// Components (or objects) of active scene objects; prefabs are never found.
		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in World.Scene().Where(g => g.activeInHierarchy))
			{
				if (go is T) found.Add(go as T);
				found.AddRange(go.components.OfType<T>());
			}
			return found.ToArray();
		}

		internal object Copy() { return MemberwiseClone(); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept, asset, selfActive = true;
		/// <summary>
		/// Any string is accepted as a tag in this stub, while Unity throws when the tag is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is accepted as a layer here, while Unity only allows layers 0 to 31 and logs an
		/// error otherwise.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Attach(new Transform());
			World.objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy { get { return selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) { selfActive = value; }

		// A prefab (Host.MarkPrefab) or anything under one.
		internal bool IsAsset { get { for (Transform t = transform; t != null; t = t.parent) if (t.gameObject.asset) return true; return false; } }

		internal Component Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			return c;
		}

		public Component AddComponent(Type type) { return Attach((Component)Activator.CreateInstance(type, true)); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() where T : Component { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool inactive, List<T> found) where T : Component
		{
			if (!inactive && !go.activeInHierarchy) return;
			found.AddRange(go.components.OfType<T>());
			foreach (Transform child in go.transform) Collect(child.gameObject, inactive, found);
		}

		public T GetComponentInParent<T>() where T : Component
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.GetComponent<T>();
				if (c != null) return c;
			}
			return null;
		}

		// Calls the method on every MonoBehaviour of this object (Unity's message call).
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour>()) received |= Messages.Call(b, methodName, value);
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		// Active scene objects only, never prefabs.
		public static GameObject Find(string name)
		{
			// Only whole names are compared here, so a name containing '/' never matches a child
			// path, unlike Unity, which treats such a name as a path down the hierarchy.
			return World.Scene().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public T GetComponentInParent<T>() where T : Component { return go.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }

		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Renderer renderer { get { return go.renderer; } }
		public Animation animation { get { return go.animation; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }

		// Engine work done once a frame for components of active scene objects.
		internal virtual void Tick(float dt) { }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal void SetParentRaw(Transform p)
		{
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
		}

		// Setting the parent keeps the world position, rotation and (as far as it can) scale.
		public Transform parent
		{
			get { return parentT; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				SetParentRaw(value);
				position = p;
				rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform FindChild(string name) { return children.FirstOrDefault(c => c.name == name); }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentT == null ? v : parentT.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(localRotation) * ((parentT == null ? p : parentT.InverseTransformPoint(p)) - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool started;

		// Calls the named method of this behaviour after `time` seconds.
		public void Invoke(string methodName, float time)
		{
			World.invokes.Add(new KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>(Time.time + time, new KeyValuePair<MonoBehaviour, string>(this, methodName)));
		}

		// Runs the routine to its first yield now, then on frames after Update.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine);
			co.Advance();
			if (!co.done) World.routines.Add(co);
			return co;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine((IEnumerator)Messages.Invoke(this, Messages.Find(GetType(), methodName, 0), null));
		}
	}

	public abstract class PropertyAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A routine started by StartCoroutine: a stack of enumerators (a yielded IEnumerator runs to its
	// end inside its parent) and what it waits for: a frame, a time, an AsyncOperation or a Coroutine.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		int frame;
		float time;
		AsyncOperation op;
		Coroutine other;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			if (routine != null) stack.Push(routine); else done = true;
		}

		internal bool Ready
		{
			get { return Time.frameCount >= frame && Time.time >= time - 1e-5f && (op == null || op.isDone) && (other == null || other.done); }
		}

		internal void Advance()
		{
			while (!done)
			{
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogError(ex); done = true; return; }
				if (!more)
				{
					stack.Pop();
					done = stack.Count == 0;
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				frame = Time.frameCount + 1;
				time = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : 0f;
				op = y as AsyncOperation;
				other = y as Coroutine;
				return;
			}
		}
	}
}
