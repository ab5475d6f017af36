// Stand-in for Unity's UnityEngine.Object: base of every engine object (name, Destroy, Instantiate, reads as null once destroyed).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Identity is a counter taken at construction, renewed by NewIdentity on a copy. Equality and
	/// the bool conversion treat a destroyed object as equal to null and to any other destroyed
	/// object, and compare live ones by reference. Destroy goes through Frames and Instantiate
	/// through Cloner.
	/// </summary>
	public class Object
	{
		static int nextId = 1;
		internal int instanceId = nextId++;
		internal bool destroyed;
		string objName;

		public virtual string name { get { return objName; } set { objName = value; } }

		// A copy made by Instantiate gets an identity of its own.
		internal void NewIdentity() { instanceId = nextId++; destroyed = false; }

		public override string ToString() { return (name ?? "") + " (" + GetType().FullName + ")"; }

		public override bool Equals(object other)
		{
			if (other == null) return !Alive(this);
			Object o = other as Object;
			return !ReferenceEquals(o, null) && Same(this, o);
		}

		public override int GetHashCode() { return instanceId; }

		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		static bool Same(Object a, Object b)
		{
			bool aDead = !Alive(a), bDead = !Alive(b);
			if (aDead && bDead) return true;
			if (aDead || bDead) return false;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object a, Object b) { return Same(a, b); }
		public static bool operator !=(Object a, Object b) { return !Same(a, b); }
		public static implicit operator bool(Object o) { return Alive(o); }

		// Destroy takes effect at the end of the current frame (or after t seconds), as in Unity.
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (Alive(obj)) Frames.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (Alive(obj)) Frames.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null) && target is Component) go = ((Component)target).gameObject;
			if (!Alive(go)) return;
			go.transform.root.gameObject.keptOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, true); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, parent, instantiateInWorldSpace); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, true); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, parent, worldPositionStays); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Frames.Objects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c) && Alive(c)) return c;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}
}
