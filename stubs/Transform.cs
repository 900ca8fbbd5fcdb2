// Stand-in for the Unity engine (Unity is not here): parent and children, position = parent
// position + localPosition; rotation and scale are stored, not composed.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
			set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParentInternal(value); }
		}

		/// <summary>Re-parents keeping the world position, as Unity's parent setter does.</summary>
		internal void SetParentInternal(Transform newParent)
		{
			Vector3 world = position;
			if (m_Parent != null)
			{
				Engine.Remove(m_Parent.m_Children, this);
			}
			else
			{
				Engine.RemoveRoot(m_GameObject);
			}
			m_Parent = newParent;
			if (newParent != null)
			{
				newParent.m_Children.Add(this);
			}
			else if (m_GameObject.m_InScene)
			{
				Engine.AddRoot(m_GameObject);
			}
			position = world;
		}
	}
}
