// Stand-in for the Unity runtime's player loop: messages, coroutines, destruction, cloning and serialized-field filling.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Drives Unity-style messages, coroutines, destruction and cloning through reflection over
	/// static lists. Behaviours get their messages in the order they were registered, with none of
	/// the script execution order settings that Unity applies.
	/// </summary>
	public class YieldInstruction { }

	/// <summary>A running coroutine; yield it to wait until it ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float resumeAt;
		internal int lastFrame = -1;
		internal bool done;
		internal Coroutine() { }
	}

	/// <summary>Waits the given seconds of scaled time (Time.time).</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>Resumes after the frame's coroutines, before pending destroys.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>Resumes on the first frame where keepWaiting is false.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	/// <summary>The engine's internal state and the player-loop phases that EngineHost.Step runs.</summary>
	internal static class Runtime
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider2D> colliders = new List<Collider2D>();
		internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static bool inStep;
		internal static string pendingScene;

		// ---------------------------------------------------------------- scene walks

		internal static List<GameObject> SceneObjects(bool includeInactive)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in roots.ToArray()) Walk(go, includeInactive, list);
			return list;
		}
		static void Walk(GameObject go, bool includeInactive, List<GameObject> list)
		{
			if (go.destroyed || (!includeInactive && !go.activeSelf)) return;
			list.Add(go);
			foreach (Transform c in go.transform.children.ToArray()) Walk(c.gameObject, includeInactive, list);
		}
		internal static List<Component> SceneComponents(bool includeInactive)
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in SceneObjects(includeInactive))
				foreach (Component c in go.components) if (!c.destroyed) list.Add(c);
			return list;
		}
		static List<GameObject> Subtree(GameObject go, bool activeSelfOnly)
		{
			List<GameObject> list = new List<GameObject> { go };
			foreach (Transform c in go.transform.children.ToArray())
				if (!activeSelfOnly || c.gameObject.activeSelf) list.AddRange(Subtree(c.gameObject, activeSelfOnly));
			return list;
		}

		// ---------------------------------------------------------------- messages

		static MethodInfo FindMethod(Type type, string name)
		{
			var key = (type, name);
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) { m = mi; break; }
			methods[key] = m;
			return m;
		}

		internal static bool HasMessage(object target, string name) { return FindMethod(target.GetType(), name) != null; }

		/// <summary>Calls the message if the type has it; an exception is logged, as Unity does, and the frame goes on.</summary>
		internal static object Message(MonoBehaviour target, string name, object arg = null)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new object[] { arg != null && pt.IsInstanceOfType(arg) ? arg : (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { LogException(e); }
			return null;
		}

		internal static void LogException(Exception e)
		{
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static void SendMessage(GameObject go, string name, object value, bool hasArg)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed) Message(mb, name, value);
			}
		}

		// ---------------------------------------------------------------- life cycle

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == typeof(Transform)) return go.transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.mGameObject = go;
			Fill(c, 0);
			go.components.Add(c);
			Register(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && go.activeInHierarchy)
			{
				Awake(mb);
				if (mb.enabled && !mb.destroyed && go.activeInHierarchy) Enable(mb);
			}
			return c;
		}

		static void Register(Component c)
		{
			if (!c.gameObject.Live) return;
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			if (c is Collider2D) colliders.Add((Collider2D)c);
			if (c is Rigidbody2D) bodies.Add((Rigidbody2D)c);
		}

		static void Awake(MonoBehaviour mb) { mb.awoken = true; Message(mb, "Awake"); }

		static void Enable(MonoBehaviour mb)
		{
			Message(mb, "OnEnable");
			if (!mb.started && !mb.startQueued) { mb.startQueued = true; startQueue.Add(mb); }
		}

		internal static void EnabledChanged(MonoBehaviour mb, bool value)
		{
			if (value) Enable(mb);
			else Message(mb, "OnDisable");
		}

		/// <summary>go's activeInHierarchy changed: Awake/OnEnable or OnDisable down its active subtree.</summary>
		internal static void ActivationChanged(GameObject go, bool active)
		{
			foreach (GameObject g in Subtree(go, true))
				foreach (Component c in g.components.ToArray())
				{
					// A body taken out of the simulation comes back at rest.
					if (!active && c is Rigidbody2D) ((Rigidbody2D)c).velocity = Vector2.zero;
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed || g.activeInHierarchy != active) continue;
					if (active)
					{
						if (!mb.awoken) Awake(mb);
						if (mb.enabled && !mb.destroyed && g.activeInHierarchy) Enable(mb);
					}
					else
					{
						if (mb.awoken && mb.enabled) Message(mb, "OnDisable");
						StopCoroutines(mb);
					}
				}
		}

		internal static void RunStarts()
		{
			// Unity has no cap on Start rounds: every behaviour enabled before the next Update
			// gets its Start. Here at most ten rounds run per call, and anything queued after that
			// waits for the next RunStarts.
			for (int pass = 0; pass < 10 && startQueue.Count > 0; pass++)
			{
				MonoBehaviour[] queue = startQueue.ToArray();
				startQueue.Clear();
				foreach (MonoBehaviour mb in queue)
				{
					mb.startQueued = false;
					if (mb.started || !mb.isActiveAndEnabled) continue;
					mb.started = true;
					IEnumerator r = Message(mb, "Start") as IEnumerator;
					if (r != null && !mb.destroyed) StartCoroutine(mb, r);
				}
			}
		}

		internal static void RunMessage(string name)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.isActiveAndEnabled) Message(mb, name);
		}

		// ---------------------------------------------------------------- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = mb };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)mb) co.done = true;
		}

		static void Advance(Coroutine co)
		{
			co.wait = null;
			co.lastFrame = Time.frameCount;
			while (!co.done)
			{
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; break; }
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { LogException(e); co.done = true; break; }
				if (co.done) break;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator && !(y is CustomYieldInstruction)) { co.stack.Push((IEnumerator)y); continue; }
				co.wait = y;
				if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			object w = co.wait;
			if (w is WaitForEndOfFrame) return false;
			if (co.lastFrame == Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= co.resumeAt;
			if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
			if (w is Coroutine) return ((Coroutine)w).done;
			return true;
		}

		internal static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (Ready(co)) Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void RunEndOfFrame()
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && co.wait is WaitForEndOfFrame) Advance(co);
		}

		// ---------------------------------------------------------------- destruction

		internal static void Destroy(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			// Outside a step the object goes at once, unlike Unity, which always delays Destroy
			// until after the current frame's update loop.
			if (inStep) { if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj); }
			else DestroyNow(obj);
		}

		internal static void FlushDestroys()
		{
			for (int pass = 0; pass < 10 && pendingDestroy.Count > 0; pass++)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			behaviours.RemoveAll(b => b.destroyed);
			colliders.RemoveAll(b => b.destroyed);
			bodies.RemoveAll(b => b.destroyed);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = obj as Component;
				// Destroying a Transform is silently ignored here, while Unity refuses it with a
				// logged error that names the game object.
				if (c is Transform) return;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.awoken)
				{
					if (mb.enabled && mb.gameObject.activeInHierarchy) Message(mb, "OnDisable");
					Message(mb, "OnDestroy");
				}
				obj.destroyed = true;
				if (c != null) c.gameObject.components.Remove(c);
				return;
			}
			List<GameObject> all = Subtree(go, false);
			if (go.activeInHierarchy)
				foreach (GameObject g in all)
					if (g.activeInHierarchy)
						foreach (Component c in g.components.ToArray())
						{
							MonoBehaviour mb = c as MonoBehaviour;
							if (mb != null && mb.awoken && mb.enabled && !mb.destroyed) Message(mb, "OnDisable");
						}
			foreach (GameObject g in all)
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.awoken && !mb.destroyed) Message(mb, "OnDestroy");
				}
			foreach (GameObject g in all)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			go.transform.Detach();
		}

		/// <summary>Destroys every scene object at once (scene load); with all (EngineHost.Reset), then those kept by DontDestroyOnLoad.</summary>
		internal static void DestroyScene(bool all)
		{
			foreach (GameObject go in roots.ToArray()) if (!go.keptOnLoad) DestroyNow(go);
			if (all) foreach (GameObject go in roots.ToArray()) DestroyNow(go);
			pendingDestroy.Clear();
			FlushDestroys();
		}

		internal static void Clear()
		{
			DestroyScene(true);
			behaviours.Clear(); colliders.Clear(); bodies.Clear();
			startQueue.Clear(); coroutines.Clear(); pendingDestroy.Clear();
			pendingScene = null;
			inStep = false;
		}

		// ---------------------------------------------------------------- Instantiate

		static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
		}

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if (src == null && original is Component) src = ((Component)original).gameObject;
			if (src == null) return original.ShallowCopy();

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneObject(src, null, map);
			clone.name = src.name + "(Clone)";
			foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
			{
				Component from = kv.Key as Component;
				if (from == null) continue;
				Component to = (Component)kv.Value;
				CopyFields(from, to, map);
				if (from is Behaviour) ((Behaviour)to).mEnabled = ((Behaviour)from).mEnabled;
				Fill(to, 0);
				Register(to);
			}
			if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
			if (clone.activeInHierarchy) ActivationChanged(clone, true);
			return (Object)map[original];
		}

		static GameObject CloneObject(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.SetActiveQuiet(src.activeSelf);
			if (parent != null) { roots.Remove(go); parent.AttachChildQuiet(go.transform); }
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.mGameObject = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children)
				if (!child.destroyed) CloneObject(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && !IsEngineBase(t) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					// Private fields without [SerializeField] are copied too. Unity's Instantiate
					// copies only serialized fields and leaves the rest at the clone's own initial
					// values.
					if (Runtime.NotSerialized(f) || (f.IsInitOnly && from is Object)) continue;
					object v = f.GetValue(from);
					if (KeepsOwn(v)) continue;
					f.SetValue(to, CloneValue(v, map));
				}
		}

#pragma warning disable SYSLIB0050
		internal static bool NotSerialized(FieldInfo f) { return f.IsNotSerialized; }

		static bool IsPlainSerializable(Type t)
		{
			return t.IsClass && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.Attributes & TypeAttributes.Serializable) != 0
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}
#pragma warning restore SYSLIB0050

		/// <summary>
		/// A value Unity would not serialize (a Dictionary, HashSet or other plain non-[Serializable] object): the clone
		/// keeps its own initial value instead, so such a container is never shared between the original and the clone.
		/// </summary>
		static bool KeepsOwn(object v)
		{
			if (v == null || v is string || v is Delegate || v is Object || v.GetType().IsValueType || v.GetType().IsArray) return false;
			Type t = v.GetType();
			return !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && !IsPlainSerializable(t);
		}

		static object CloneValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
			object r;
			if (v is Object) return map.TryGetValue(v, out r) ? r : v;
			// Through map, several references to one array, List or plain [Serializable] object
			// stay shared in the clone. Unity, without [SerializeReference], serializes such
			// values inline, so each field of the clone gets its own copy.
			if (map.TryGetValue(v, out r)) return r;
			Type t = v.GetType();
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = n;
				for (int i = 0; i < a.Length; i++) n.SetValue(CloneValue(a.GetValue(i), map), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				map[v] = l;
				foreach (object e in (IList)v) l.Add(CloneValue(e, map));
				return l;
			}
			if (IsPlainSerializable(t))
			{
				object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						f.SetValue(n, CloneValue(f.GetValue(v), map));
				return n;
			}
			return v;
		}

		// ---------------------------------------------------------------- serialized-field filling

		/// <summary>Unity never leaves a serialized string, array, List or [Serializable] field null: fill them.</summary>
		internal static void Fill(object obj, int depth)
		{
			// Nesting stops past depth six here, while Unity's serializer follows nested
			// [Serializable] classes to ten levels.
			if (depth > 6) return;
			for (Type t = obj.GetType(); t != null && !IsEngineBase(t) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (Runtime.NotSerialized(f) || f.IsInitOnly) continue;
					if (!f.IsPublic && f.GetCustomAttribute(typeof(SerializeField)) == null) continue;
					Type ft = f.FieldType;
					object v = f.GetValue(obj);
					if (v == null)
					{
						if (ft == typeof(string)) v = "";
						else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
						else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
						else if (IsPlainSerializable(ft) && !ft.IsAbstract && !ft.ContainsGenericParameters && ft.GetConstructor(Type.EmptyTypes) != null)
							v = Activator.CreateInstance(ft);
						if (v != null) f.SetValue(obj, v);
					}
					if (v != null && IsPlainSerializable(v.GetType())) Fill(v, depth + 1);
				}
		}
	}
}
