// Stand-in for the Unity engine (UnityEngine): scripts (MonoBehaviour), Invoke, coroutines and the reflected message/life-cycle calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal int running;

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Invocation { owner = this, name = methodName, due = Engine.time + time, frame = Engine.frame });
		}
		public void CancelInvoke() { CancelInvoke(null); }
		public void CancelInvoke(string methodName)
		{
			foreach (Engine.Invocation i in Engine.invokes) if ((object)i.owner == this && (methodName == null || i.name == methodName)) i.owner = null;
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Life.Find(GetType(), methodName, value != null);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started! (" + GetType().Name + ")");
				return null;
			}
			if (!m_GameObject.m_Active) return Begin(null, methodName);
			object r = Engine.Call(this, m, m.GetParameters().Length == 1 ? new object[] { Life.Convert(value, m.GetParameters()[0].ParameterType) } : null);
			return Begin(r as IEnumerator, methodName);
		}
		Coroutine Begin(IEnumerator routine, string methodName)
		{
			if (!m_GameObject.m_Active || destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + m_GameObject.m_Name + "' is inactive!");
				return null;
			}
			if (routine == null) return null;
			Coroutine c = new Coroutine { owner = this, routine = routine, methodName = methodName };
			running++;
			Engine.routines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			if (running > 0) foreach (Coroutine c in Engine.routines) if ((object)c.owner == this && c.methodName == methodName) c.Finish();
		}
		public void StopAllCoroutines()
		{
			if (running > 0) foreach (Coroutine c in Engine.routines) if ((object)c.owner == this) c.Finish();
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done, atEnd;
		internal int frame;
		internal double due;
		internal Coroutine waitFor;

		internal Coroutine() { }
		internal void Finish() { if (!done) { done = true; owner.running--; } }

		// Due in the main coroutine pass (endPass false) or the end-of-frame pass (endPass true).
		internal bool Due(bool endPass)
		{
			if (done || atEnd != endPass || Engine.frame < frame) return false;
			return endPass || (Engine.time + 1e-5 >= due && (waitFor == null || waitFor.done));
		}

		internal void Step()
		{
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Engine.LogException(e); more = false; }
			if (!more) { Finish(); return; }
			object y = routine.Current;
			atEnd = y is WaitForEndOfFrame;
			frame = Engine.frame + (atEnd && Engine.phase == 1 ? 0 : 1);
			due = y is WaitForSeconds ? Engine.time + ((WaitForSeconds)y).seconds : 0;
			waitFor = y as Coroutine;
		}
	}

	// Reflected life-cycle methods of a component type, cached per type; plus message and name lookups.
	internal sealed class Life
	{
		/// <summary>
		/// Only these messages are looked up, so others that Unity sends, such as FixedUpdate,
		/// OnTriggerStay, OnCollisionEnter or OnGUI, never reach a script here.
		/// </summary>
		internal MethodInfo awake, onEnable, onDisable, start, update, lateUpdate, onDestroy, triggerEnter, triggerExit;
		internal bool perFrame;

		static readonly Dictionary<Type, Life> types = new Dictionary<Type, Life>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> named = new Dictionary<(Type, string, bool), MethodInfo>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Life Of(Type t)
		{
			Life l;
			if (types.TryGetValue(t, out l)) return l;
			l = new Life();
			l.awake = Exact(t, "Awake", 0);
			l.onEnable = Exact(t, "OnEnable", 0);
			l.onDisable = Exact(t, "OnDisable", 0);
			l.start = Exact(t, "Start", 0);
			l.update = Exact(t, "Update", 0);
			l.lateUpdate = Exact(t, "LateUpdate", 0);
			l.onDestroy = Exact(t, "OnDestroy", 0);
			l.triggerEnter = Exact(t, "OnTriggerEnter", 1);
			l.triggerExit = Exact(t, "OnTriggerExit", 1);
			l.perFrame = l.start != null || l.update != null || l.lateUpdate != null;
			types[t] = l;
			return l;
		}

		static MethodInfo Exact(Type t, string name, int n)
		{
			MethodInfo m = Find(t, name, n == 1);
			return m != null && m.GetParameters().Length == n ? m : null;
		}

		// The most derived instance method of that name; with a value, one taking a parameter is preferred.
		internal static MethodInfo Find(Type t, string name, bool withValue)
		{
			MethodInfo m;
			var key = (t, name, withValue);
			if (named.TryGetValue(key, out m)) return m;
			MethodInfo none = null, one = null;
			for (Type b = t; b != null && b != typeof(Component) && (none == null || one == null); b = b.BaseType)
				foreach (MethodInfo mi in b.GetMethods(All))
					if (mi.Name == name && !mi.IsGenericMethodDefinition)
					{
						int n = mi.GetParameters().Length;
						if (n == 0 && none == null) none = mi;
						else if (n == 1 && one == null) one = mi;
					}
			m = withValue ? one ?? none : none ?? one;
			named[key] = m;
			return m;
		}

		// A one-parameter overload that takes the value's type wins over the others (SelectItem(int) / SelectItem(string)).
		static MethodInfo Taking(Type t, string name, Type valueType)
		{
			for (Type b = t; b != null && b != typeof(Component); b = b.BaseType)
				foreach (MethodInfo mi in b.GetMethods(All))
				{
					ParameterInfo[] p = mi.Name == name ? mi.GetParameters() : null;
					if (p != null && p.Length == 1 && (p[0].ParameterType.IsAssignableFrom(valueType) || p[0].ParameterType.IsPrimitive && valueType.IsPrimitive)) return mi;
				}
			return null;
		}

		internal static bool Send(Component c, string name, object value)
		{
			MethodInfo m = (value != null ? Taking(c.GetType(), name, value.GetType()) : null) ?? Find(c.GetType(), name, value != null);
			if (m == null) return false;
			Engine.Call(c, m, m.GetParameters().Length == 1 ? new object[] { Convert(value, m.GetParameters()[0].ParameterType) } : null);
			return true;
		}

		internal static object Convert(object value, Type to)
		{
			if (value == null || to.IsInstanceOfType(value)) return value;
			if (value is IConvertible && to.IsPrimitive) return System.Convert.ChangeType(value, to);
			return value;
		}
	}
}
