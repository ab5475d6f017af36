// Stand-in for Unity's GameObject: a named holder of components with a Transform, active or not, findable by name or path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool keptOnLoad;
		internal bool registered;
		internal Transform transformComponent;
		string tagValue = "Untagged";

		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components) AddComponent(t);
		}

		// Builds the object with its Transform; register=false is for clones, registered once complete.
		internal GameObject(string name, bool register)
		{
			this.name = name;
			transformComponent = new Transform();
			transformComponent.owner = this;
			components.Add(transformComponent);
			if (register) Frames.Register(this);
		}

		public Transform transform { get { return transformComponent; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!activeSelfFlag || destroyed) return false;
				Transform p = transformComponent.parentT;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which raises an error when the tag
		/// is not defined in the project.
		/// </summary>
		public string tag { get { return tagValue; } set { tagValue = value; } }

		public void SetActive(bool value)
		{
			if (destroyed || activeSelfFlag == value) return;
			bool before = activeInHierarchy;
			activeSelfFlag = value;
			Frames.ActiveChanged(this, before);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return transformComponent;
			if (componentType == typeof(RectTransform))
			{
				if (transformComponent is RectTransform) return transformComponent;
				RectTransform rt = new RectTransform();
				rt.owner = this;
				transformComponent.MoveStateTo(rt);
				transformComponent.destroyed = true;
				components[components.IndexOf(transformComponent)] = rt;
				transformComponent = rt;
				return rt;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.owner = this;
			components.Add(c);
			Frames.ComponentAdded(c);
			return c;
		}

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

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		// This object is always searched; below it, inactive children (and their children) only if includeInactive.
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			Component own = GetComponent(typeof(T));
			if (own != null) return (T)(object)own;
			foreach (Transform child in transformComponent.children)
			{
				if (!includeInactive && !child.gameObject.activeSelfFlag) continue;
				T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
				if (found != null) return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			list.AddRange(GetComponents<T>());
			foreach (Transform child in transformComponent.children)
				if (includeInactive || child.gameObject.activeSelfFlag) child.gameObject.CollectInChildren(list, includeInactive);
		}

		// This object is always searched; its parents only while active.
		public T GetComponentInParent<T>()
		{
			for (Transform t = transformComponent; t != null; t = t.parentT)
			{
				if (t != transformComponent && !t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		// "a" finds an active object by name; "a/b/c" a path of direct parents; "/a/b" starts at a root.
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Frames.Objects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transformComponent;
				int i = parts.Length - 2;
				for (; i >= 0; i--)
				{
					t = t.parentT;
					if (t == null || t.gameObject.name != parts[i]) break;
				}
				if (i >= 0) continue;
				if (rooted && t.parentT != null) continue;
				return go;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
		/// for such a tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Frames.Objects())
				if (go.activeInHierarchy && go.tag == tag) list.Add(go);
			return list.ToArray();
		}
	}
}
