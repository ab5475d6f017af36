// Stand-in for Unity's Instantiate machinery: copies a GameObject with its children and components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	// Fields are copied as Unity serializes them: for the game's scripts, public (non-readonly, not [NonSerialized])
	// fields of serializable types; for the engine stand-ins, every field (their state stands for what Unity saves).
	// References to objects inside the copied hierarchy are remapped to their copies; delegates are not copied.
	internal static class Cloner
	{
		static readonly Assembly engine = typeof(Object).Assembly;

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (ReferenceEquals(source, null) && original is Component) source = ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (ReferenceEquals(source, null))
			{
				Object copy = (Object)CopyObject(original, map, true);
				copy.NewIdentity();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			List<GameObject> tree = new List<GameObject>();
			GameObject root = CopyTree(source, map, tree);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			root.name = source.name + "(Clone)";

			Transform st = source.transform, t = root.transform;
			if (parent != null)
			{
				t.parentT = parent;
				parent.children.Add(t);
				if (worldPositionStays)
				{
					t.position = st.position;
					t.rotation = st.rotation;
				}
			}
			else
			{
				t.localPos = st.position;
				t.localRot = st.rotation;
			}

			foreach (GameObject go in tree) Frames.Register(go);
			foreach (GameObject go in tree)
				foreach (Component c in go.components)
					if (c is MonoBehaviour) Frames.AddBehaviour((MonoBehaviour)c);
			foreach (GameObject go in tree)
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour && !c.destroyed) Frames.Activate((MonoBehaviour)c);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<GameObject> tree)
		{
			GameObject dst = new GameObject(src.name, false);
			tree.Add(dst);
			if (src.transform is RectTransform)
			{
				dst.AddComponent(typeof(RectTransform));
				RectTransform a = (RectTransform)src.transform, b = (RectTransform)dst.transform;
				b.anchorMinV = a.anchorMinV;
				b.anchorMaxV = a.anchorMaxV;
				b.pivotV = a.pivotV;
				b.sizeDeltaV = a.sizeDeltaV;
			}
			dst.activeSelfFlag = src.activeSelfFlag;
			dst.tag = src.tag;
			dst.transform.localPos = src.transform.localPos;
			dst.transform.localRot = src.transform.localRot;
			dst.transform.localScl = src.transform.localScl;
			map[src] = dst;
			map[src.transform] = dst.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.owner = dst;
				Behaviour nb = n as Behaviour;
				if (nb != null) nb.enabledFlag = ((Behaviour)c).enabledFlag;
				dst.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children)
			{
				if (child.destroyed) continue;
				GameObject cc = CopyTree(child.gameObject, map, tree);
				cc.transform.parentT = dst.transform;
				dst.transform.children.Add(cc.transform);
			}
			return dst;
		}

		static bool IsBase(Type t)
		{
			return t == null || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = src.GetType(); !IsBase(t); t = t.BaseType)
			{
				bool engineType = t.Assembly == engine;
				foreach (FieldInfo f in t.GetFields(flags))
				{
					// Unity also copies private fields marked [SerializeField]; this test passes
					// only public ones, so such a field on a copied script keeps what its
					// constructor and initializers give it.
					if (!engineType && (!f.IsPublic || f.IsInitOnly || f.IsNotSerialized || !Serializable(f.FieldType))) continue;
					if (HoldsDelegates(f.FieldType)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		static bool HoldsDelegates(Type t)
		{
			if (typeof(Delegate).IsAssignableFrom(t)) return true;
			if (t.IsArray) return HoldsDelegates(t.GetElementType());
			if (t.IsGenericType)
				foreach (Type a in t.GetGenericArguments())
					if (HoldsDelegates(a)) return true;
			return false;
		}

		// The field types Unity would save for a script.
		static bool Serializable(Type t)
		{
			// Unity saves a struct of the game's own only when it is marked [Serializable]; here
			// any struct passes and is copied whole, fields Unity would skip included.
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
			if (typeof(Object).IsAssignableFrom(t) || t.Assembly == engine) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t.GetGenericArguments()[0]);
			return t.IsClass && !t.IsAbstract && t.IsSerializable && !t.IsGenericType;
		}

		static bool Element(Type t)
		{
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) return false;
			return Serializable(t);
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || v is Type || v is Delegate) return v;
			Object o = v as Object;
			if (!ReferenceEquals(o, null))
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			object done;
			if (map.TryGetValue(v, out done)) return done;
			Array arr = v as Array;
			if (arr != null)
			{
				Array copy = (Array)arr.Clone();
				map[v] = copy;
				if (!HoldsDelegates(t.GetElementType()) && arr.Rank == 1)
					for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				map[v] = copy;
				foreach (object item in (IList)v) copy.Add(CopyValue(item, map));
				return copy;
			}
			IDictionary dict = v as IDictionary;
			if (dict != null && t.GetConstructor(Type.EmptyTypes) != null)
			{
				IDictionary copy = (IDictionary)Activator.CreateInstance(t);
				map[v] = copy;
				foreach (DictionaryEntry e in dict) copy[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
				return copy;
			}
			if (t.Assembly == engine || (t.IsSerializable && !(t.Namespace ?? "").StartsWith("System"))) return CopyObject(v, map, t.Assembly == engine);
			return v;
		}

		// A new instance of v's class with its fields copied (a plain object, or an engine asset such as a Material).
		static object CopyObject(object v, Dictionary<object, object> map, bool allFields)
		{
			Type t = v.GetType();
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			map[v] = copy;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type k = t; k != null && k != typeof(object) && k != typeof(Object); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(flags))
				{
					// As with script fields, a private [SerializeField] field of a plain class is
					// skipped here, while Unity copies it.
					if (!allFields && k.Assembly != engine && (!f.IsPublic || f.IsInitOnly || f.IsNotSerialized || !Serializable(f.FieldType))) continue;
					if (HoldsDelegates(f.FieldType)) continue;
					f.SetValue(copy, CopyValue(f.GetValue(v), map));
				}
			return copy;
		}
	}
}
