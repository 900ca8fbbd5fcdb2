// Stand-in for the Unity engine (Unity is not here): a scene object with its components.
// Find and GetComponent hand out blank placeholders for what the scenes and prefabs would hold.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		/// <summary>False for assets that Resources.Load hands out: kept out of the scene.</summary>
		internal bool m_InScene = true;
		private Transform m_Transform;

		public string tag = "Untagged";

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			m_InScene = inScene;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (inScene)
			{
				Engine.AddRoot(this);
			}
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		internal bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
			{
				return;
			}
			m_ActiveSelf = value;
			if (value && activeInHierarchy)
			{
				Engine.AwakeTree(this);
			}
		}

		/// <summary>The object at a path (leading and trailing '/' ignored) or with a name;
		/// when there is none, a blank one is made there, parents included.</summary>
		public static GameObject Find(string name)
		{
			return Engine.FindOrCreate(name);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			if (type.IsAbstract || type == typeof(Transform))
			{
				return null;
			}
			Component c = (Component)Activator.CreateInstance(type);
			c.m_GameObject = this;
			m_Components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		internal Component Get(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		/// <summary>The component if present, else a blank one added.</summary>
		public T GetComponent<T>()
		{
			Component c = Get(typeof(T));
			if (c == null && typeof(Component).IsAssignableFrom(typeof(T)))
			{
				c = AddComponent(typeof(T));
			}
			return c is T t ? t : default(T);
		}

		/// <summary>The component on this object or a child; if absent, a blank one on a new child.</summary>
		public T GetComponentInChildren<T>()
		{
			Component c = Engine.FindInChildren(this, typeof(T));
			if (c == null && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
			{
				GameObject child = new GameObject(typeof(T).Name, m_InScene);
				child.transform.SetParentInternal(transform);
				child.transform.localPosition = Vector3.zero;
				c = child.AddComponent(typeof(T));
			}
			return c is T t ? t : default(T);
		}

		/// <summary>Only what is there, this object first.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Engine.CollectInChildren(this, found);
			return found.ToArray();
		}
	}
}
