// Stand-in for the Unity runtime's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Base of everything the engine owns. A destroyed object compares equal to null.</summary>
	public class Object
	{
		internal bool destroyed;
		string mName = "";

		public virtual string name { get { return mName; } set { mName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o == null ? destroyed : ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		internal Object ShallowCopy() { Object o = (Object)MemberwiseClone(); o.destroyed = false; return o; }

		/// <summary>Takes effect at the end of the frame (at once outside EngineHost.Step).</summary>
		public static void Destroy(Object obj) { Runtime.Destroy(obj); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Runtime.Instantiate(original, null, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Runtime.Instantiate(original, parent, worldPositionStays);
		}

		/// <summary>The root GameObject (the callers pass one) outlives scene loads; EngineHost.Reset still destroys it.</summary>
		public static void DontDestroyOnLoad(Object target) { ((GameObject)target).keptOnLoad = true; }

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (Component c in Runtime.SceneComponents(false))
				if (c is T) return (T)(Object)c;
			return null;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		internal bool keptOnLoad;
		bool mActive = true;
		Transform mTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			isAsset = EngineHost.AssetMode;
			mTransform = new Transform();
			mTransform.Attach(this);
			components.Add(mTransform);
			if (!isAsset) Runtime.roots.Add(this);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return mActive; } }
		public bool activeInHierarchy
		{
			get
			{
				if (isAsset || destroyed) return false;
				for (Transform t = mTransform; t != null; t = t.parent)
					if (!t.gameObject.mActive || t.gameObject.isAsset) return false;
				return true;
			}
		}
		internal bool Live { get { return !isAsset && !destroyed; } }

		public void SetActive(bool value)
		{
			if (value == mActive) return;
			bool before = activeInHierarchy;
			mActive = value;
			bool after = activeInHierarchy;
			if (before != after) Runtime.ActivationChanged(this, after);
		}

		internal void SetActiveQuiet(bool value) { mActive = value; }


		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Runtime.AddComponent(this, type); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T && !c.destroyed) list.Add((T)(object)c);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			Collect(this, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> list)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components)
				if (c is T && !c.destroyed) list.Add((T)(object)c);
			foreach (Transform child in go.transform.children.ToArray())
				Collect(child.gameObject, list);
		}

		/// <summary>Calls the method, public or not, on every component of this object.</summary>
		public void SendMessage(string methodName) { Runtime.SendMessage(this, methodName, null, false); }
		public void SendMessage(string methodName, object value) { Runtime.SendMessage(this, methodName, value, true); }

		/// <summary>The first active scene object with that name (depth-first, roots in order).</summary>
		public static GameObject Find(string name)
		{
			// Compares only the whole name, so a path such as "Parent/Child" only matches an
			// object whose own name is that exact text. Unity's Find would instead resolve such a
			// path through the hierarchy.
			foreach (GameObject go in Runtime.SceneObjects(false))
				if (go.name == name) return go;
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject == null ? null : mGameObject.transform; } }
		public override string name { get { return mGameObject == null ? "" : mGameObject.name; } set { if (mGameObject != null) mGameObject.name = value; } }

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (value == mEnabled) return;
				mEnabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mGameObject != null && mGameObject.activeInHierarchy && mb.awoken && !destroyed)
					Runtime.EnabledChanged(mb, value);
				if (value && isActiveAndEnabled) OnEnabled();
			}
		}
		internal virtual void OnEnabled() { }
		public bool isActiveAndEnabled { get { return mEnabled && !destroyed && mGameObject != null && mGameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
		[NonSerialized] internal bool startQueued;

		/// <summary>Runs the routine at once up to its first yield, then each frame after Update.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines() { Runtime.StopCoroutines(this); }
	}
}
