// Stand-in for Unity's MonoBehaviour: scripts whose messages (Awake, Start, Update, ...) and coroutines are run by Frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Coroutines and Invoke calls are handed to Frames keyed by this script, and their Stop and
	/// Cancel methods pick entries by handle, root enumerator or method name. Messages looks up
	/// methods by name on the script's type and its bases below MonoBehaviour, and caches each
	/// lookup, a miss included.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool enableCalled;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			return Frames.StartRoutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.FindByName(GetType(), methodName, value != null ? 1 : 0);
			if (m == null) m = Messages.FindByName(GetType(), methodName, -1);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			IEnumerator routine = m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null) as IEnumerator;
			if (routine == null) return null;
			return Frames.StartRoutine(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine) { Frames.StopRoutines(this, s => ReferenceEquals(s.root, routine)); }
		public void StopCoroutine(Coroutine routine) { Frames.StopRoutines(this, s => ReferenceEquals(s.handle, routine)); }
		public void StopCoroutine(string methodName) { Frames.StopRoutines(this, s => s.methodName == methodName); }
		public void StopAllCoroutines() { Frames.StopRoutines(this, s => true); }

		public void Invoke(string methodName, float time) { Frames.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Frames.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Frames.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { Frames.CancelInvokes(this, methodName); }
		public bool IsInvoking(string methodName) { return Frames.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	// Finds a script's Unity messages by name (private or public, declared on the script or a base class).
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			MethodInfo m;
			lock (cache)
			{
				if (!cache.TryGetValue((type, name), out m))
				{
					m = FindByName(type, name, 0);
					cache[(type, name)] = m;
				}
			}
			return m;
		}

		// paramCount -1: any count.
		internal static MethodInfo FindByName(Type type, string name, int paramCount)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(flags))
					if (m.Name == name && (paramCount < 0 || m.GetParameters().Length == paramCount)) return m;
			return null;
		}

		// Calls a message; an exception is logged and the caller goes on. Returns what the method returned.
		internal static object Send(MonoBehaviour b, string name)
		{
			MethodInfo m = Find(b.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null); }
			catch (Exception e) { Debug.LogException(e, b); return null; }
		}
	}
}
