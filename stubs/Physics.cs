// Stand-in for the Unity engine (Unity is not here): no physics is simulated. Raycasts from the
// camera hit the object the host puts under the pointer; touches are delivered by the host.
namespace UnityEngine
{
	public static class Physics
	{
		/// <summary>Stored only.</summary>
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, Mathf.Infinity);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			GameObject under = Engine.UnderPointer;
			if (!under || !under.activeInHierarchy)
			{
				return false;
			}
			Collider collider = under.GetComponent<Collider>();
			if (!collider.enabled)
			{
				return false;
			}
			float z = under.transform.position.z;
			hitInfo.collider = collider;
			hitInfo.point = new Vector3(ray.origin.x, ray.origin.y, z);
			hitInfo.distance = Mathf.Abs(z - ray.origin.z);
			return true;
		}

		/// <summary>Rays that do not come from the pointer hit nothing.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		/// <summary>Nothing collides by itself here, so there is nothing to ignore.</summary>
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		private PhysicMaterial m_Material;

		public PhysicMaterial material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = new PhysicMaterial();
					m_Material.name = name + " (Instance)";
				}
				return m_Material;
			}
		}
	}

	public class PhysicMaterial : Object
	{
		public float bounciness;
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
	}

	/// <summary>What OnCollisionEnter receives about the other object.</summary>
	public class Collision
	{
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
	}

	public enum ForceMode
	{
		Force,
		VelocityChange
	}

	public enum RigidbodyConstraints
	{
		FreezePositionX = 2,
		FreezePositionZ = 8
	}

	/// <summary>Bookkeeping only: forces change the velocities (mass 1), nothing moves by itself.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float drag;
		public bool isKinematic;
		public RigidbodyConstraints constraints;

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(float x, float y, float z)
		{
			AddForce(new Vector3(x, y, z), ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (!isKinematic)
			{
				velocity = velocity + Change(force, mode);
			}
		}

		public void AddTorque(Vector3 torque)
		{
			AddTorque(torque, ForceMode.Force);
		}

		public void AddTorque(float x, float y, float z)
		{
			AddTorque(new Vector3(x, y, z), ForceMode.Force);
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (!isKinematic)
			{
				angularVelocity = angularVelocity + Change(torque, mode);
			}
		}

		public void WakeUp()
		{
		}

		Vector3 Change(Vector3 v, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force:
					return v * Time.fixedDeltaTime;
				default:
					return v;
			}
		}
	}
}
