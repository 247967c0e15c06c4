// Stand-in for NGUI's EventDelegate: a serializable call of a method on a MonoBehaviour (or a plain callback),
// with parameters bound when it runs.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>One argument: obj's field/property named `field`; obj itself when field is empty; null without obj.</summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;

		internal object Get()
		{
			if (obj == null) return null;
			if (string.IsNullOrEmpty(field)) return obj;
			for (Type t = obj.GetType(); t != null; t = t.BaseType)
			{
				const BindingFlags f = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				FieldInfo fi = t.GetField(field, f);
				if (fi != null) return fi.GetValue(obj);
				PropertyInfo pi = t.GetProperty(field, f);
				if (pi != null) return pi.GetValue(obj);
			}
			return null;
		}
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	Callback mCallback;

	/// <summary>A callback on a MonoBehaviour is kept as target + method name, so Instantiate remaps it.</summary>
	public EventDelegate(Callback call)
	{
		if (call != null && call.Target is MonoBehaviour) Set((MonoBehaviour)call.Target, call.Method.Name);
		else mCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	void Set(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		MethodInfo m = Method;
		mParameters = new Parameter[m == null ? 0 : m.GetParameters().Length];
		for (int i = 0; i < mParameters.Length; i++) mParameters[i] = new Parameter();
	}

	public Parameter[] parameters { get { return mParameters; } }

	MethodInfo Method
	{
		get
		{
			if (ReferenceEquals(mTarget, null) || string.IsNullOrEmpty(mMethodName)) return null;
			for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == mMethodName) return m;
			return null;
		}
	}

	/// <summary>Invokes the call; false when it has nothing live to call.</summary>
	public bool Execute()
	{
		if (mCallback != null) { mCallback(); return true; }
		MethodInfo m = mTarget != null ? Method : null;
		if (m == null) return false;
		ParameterInfo[] ps = m.GetParameters();
		object[] args = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
		{
			object v = mParameters != null && i < mParameters.Length && mParameters[i] != null ? mParameters[i].Get() : null;
			Type pt = ps[i].ParameterType;
			if (v != null && !pt.IsInstanceOfType(v))
			{
				try { v = Convert.ChangeType(v, pt); } catch (Exception) { v = null; }
			}
			if (v == null && pt.IsValueType) v = Activator.CreateInstance(pt);
			args[i] = v;
		}
		try { m.Invoke(mTarget, args); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
		return true;
	}

	/// <summary>Runs every delegate of the list in order.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; i++)
			if (list[i] != null) list[i].Execute();
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		if (list != null && ev != null && !list.Contains(ev)) list.Add(ev);
	}
}
