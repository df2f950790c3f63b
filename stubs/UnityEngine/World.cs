// Stand-in for the Unity engine (UnityEngine): the player loop (frames, scene loads, Invoke,
// coroutines, delayed Destroy), message calls by name, and the cloning behind Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<KeyValuePair<float, Object>> destroys = new List<KeyValuePair<float, Object>>();
		internal static readonly List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>> invokes = new List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static string levelRequest, level = "";
		internal static int frame, fixedSteps;
		internal static bool inFixed, quit;
		const float Eps = 1e-5f;

		internal static void Reset()
		{
			foreach (GameObject g in objects)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects.Clear();
			scenes.Clear();
			destroys.Clear();
			invokes.Clear();
			routines.Clear();
			loads.Clear();
			levelRequest = null;
			level = "";
			frame = fixedSteps = 0;
			inFixed = quit = false;
		}

		// Scene objects (not prefabs), as a snapshot.
		internal static List<GameObject> Scene() { return objects.Where(g => !g.IsAsset).ToList(); }

		internal static List<MonoBehaviour> Behaviours()
		{
			return Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		}

		static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		static void Each(string message)
		{
			foreach (MonoBehaviour b in Behaviours()) if (b.started && Live(b)) Messages.Call(b, message);
		}

		internal static void Frame()
		{
			frame++;
			Input.BeginFrame();
			for (bool any = true; any; )
			{
				any = false;
				foreach (MonoBehaviour b in Behaviours())
				{
					if (b.started || !Live(b)) continue;
					b.started = any = true;
					IEnumerator r = Messages.Invoke(b, Messages.Pick(b.GetType(), "Start", null), null) as IEnumerator;
					if (r != null) b.StartCoroutine(r);
				}
			}
			// Fixed steps come from the frame count at a steady 60 frames per second, one step for
			// every 0.02 s of frames, so frame 3 (0.05 s) has run two steps. Unity instead counts
			// fixed steps from elapsed game time.
			while ((fixedSteps + 1) * 0.02 <= frame / 60.0 + 1e-9)
			{
				fixedSteps++;
				inFixed = true;
				Each("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				inFixed = false;
			}
			Each("Update");
			float now = Time.time;
			var due = invokes.Where(i => i.Key <= now + Eps).OrderBy(i => i.Key).ToList();
			invokes.RemoveAll(i => i.Key <= now + Eps);
			foreach (var i in due) if (i.Value.Key) Messages.Call(i.Value.Key, i.Value.Value);
			foreach (Coroutine co in routines.ToList())
			{
				if (!co.done && (!co.owner || !co.owner.gameObject.activeInHierarchy)) co.done = true;
				if (!co.done && co.Ready) co.Advance();
				if (co.done) routines.Remove(co);
			}
			foreach (GameObject g in Scene())
				if (g.activeInHierarchy) foreach (Component c in g.components.ToList()) c.Tick(Time.deltaTime);
			Each("LateUpdate");
			var gone = destroys.Where(d => d.Key <= now + Eps).ToList();
			destroys.RemoveAll(d => d.Key <= now + Eps);
			foreach (var d in gone) DestroyNow(d.Value);
			// An async load asked for earlier goes first; a load asked for meanwhile waits behind it
			// while its activation is held.
			AsyncOperation op = loads.FirstOrDefault();
			if (op == null ? levelRequest != null : op.allowSceneActivation)
			{
				string name = op == null ? levelRequest : op.scene;
				if (name == levelRequest) levelRequest = null;
				Load(name);
			}
			Input.EndFrame();
		}

		// Destroys the scene objects not kept, completes async loads of this scene, runs its builder.
		internal static void Load(string name)
		{
			foreach (AsyncOperation op in loads.Where(o => o.scene == name).ToList())
			{
				op.isDone = true;
				loads.Remove(op);
			}
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject g in objects.ToList())
				if (g.transform.parent == null && !g.kept && !g.asset) DestroyNow(g);
			level = name;
			build();
		}

		internal static void DestroyNow(Object o)
		{
			// Destroying a Transform does nothing here, silently. Unity instead logs an error,
			// because a Transform can only go with its GameObject.
			if (!o || o is Transform) return;
			GameObject g = o as GameObject;
			Component c = o as Component;
			if (g != null)
			{
				foreach (Transform child in g.transform) DestroyNow(child.gameObject);
				// OnDestroy reaches every MonoBehaviour here, even on an object that was never
				// active. Unity calls OnDestroy only on objects that were active at some point.
				foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour>()) Messages.Call(b, "OnDestroy");
				foreach (Component k in g.components) k.destroyed = true;
				g.transform.SetParentRaw(null);
				objects.Remove(g);
			}
			else if (c != null)
			{
				if (c is MonoBehaviour) Messages.Call(c, "OnDestroy");
				c.gameObject.components.Remove(c);
			}
			o.destroyed = true;
		}
	}

	// Unity's messages: methods found by name, private ones and those of base classes too. With an
	// argument the one-parameter form that takes it is preferred, else the no-parameter form runs.
	internal static class Messages
	{
		static readonly Dictionary<string, MethodInfo[]> cache = new Dictionary<string, MethodInfo[]>();

		static MethodInfo[] All(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo[] found;
			if (cache.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
			return cache[key] = list.ToArray();
		}

		internal static MethodInfo Find(Type type, string name, int parameters)
		{
			return All(type, name).FirstOrDefault(m => m.GetParameters().Length == parameters);
		}

		internal static MethodInfo Pick(Type type, string name, object arg)
		{
			MethodInfo one = All(type, name).FirstOrDefault(m => m.GetParameters().Length == 1 && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
			return arg != null && one != null ? one : Find(type, name, 0) ?? (arg == null ? one : null);
		}

		internal static object Invoke(object target, MethodInfo m, object arg)
		{
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			Type pt = ps.Length == 1 ? ps[0].ParameterType : null;
			object[] args = pt == null ? null : new object[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
		}

		internal static bool Call(object target, string name, object arg = null)
		{
			MethodInfo m = Pick(target.GetType(), name, arg);
			Invoke(target, m, arg);
			return m != null;
		}
	}

	// Instantiate: the hierarchy with its components; public and [SerializeField] fields copied
	// (engine components copy all their state), references into the hierarchy pointed at the clones.
	internal static class Cloner
	{
		internal static Object Clone(Object o, Vector3? position, Quaternion? rotation)
		{
			if (!o) throw new ArgumentException("The Object you want to instantiate is null.");
			if (o is Material) return new Material((Material)o);
			GameObject src = o is Component ? ((Component)o).gameObject : o as GameObject;
			if (src == null) return (Object)o.Copy();
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = Tree(src, null, map);
			root.name = src.name + "(Clone)";
			foreach (var kv in map)
				if (kv.Key is Component && !(kv.Key is Transform)) Fields(kv.Key, kv.Value, typeof(Component), map);
			root.transform.localPosition = position ?? src.transform.position;
			root.transform.localRotation = rotation ?? src.transform.rotation;
			return o is Component ? map[o] : root;
		}

		static GameObject Tree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject d = new GameObject(s.name) { tag = s.tag, layer = s.layer, selfActive = s.selfActive };
			Transform st = s.transform, dt = d.transform;
			dt.SetParentRaw(parent);
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			map[s] = d;
			map[st] = dt;
			foreach (Component c in s.components)
				if (!(c is Transform)) map[c] = d.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in st) Tree(child.gameObject, dt, map);
			return d;
		}

		static void Fields(object from, object to, Type stop, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != stop && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (t.Namespace == "UnityEngine" || (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serial(f.FieldType))
						f.SetValue(to, Value(f.GetValue(from), map));
				}
		}

		static bool Plain(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }

		static bool Serial(Type t)
		{
			if (typeof(Delegate).IsAssignableFrom(t) || t == typeof(object)) return false;
			if (t.IsArray) return Serial(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serial(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Namespace == "UnityEngine" || Plain(t);
		}

		static object Value(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string) return v;
			Object uo = v as Object;
			if ((object)uo != null)
			{
				Object c;
				return map.TryGetValue(uo, out c) ? c : uo;
			}
			Type t = v.GetType();
			Array a = v as Array;
			if (a != null)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Value(a.GetValue(i), map), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(Value(e, map));
				return n;
			}
			if (t.IsValueType || !Plain(t)) return v;
			object copy = Activator.CreateInstance(t, true);
			Fields(v, copy, typeof(object), map);
			return copy;
		}
	}
}
