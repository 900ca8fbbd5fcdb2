// Stand-in for the Unity engine (Unity is not here): the camera draws nothing; a screen point
// maps to a ray from the same x and y.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		/// <summary>The screen: 1280×720, until a test turns the device or resizes the window.</summary>
		public int pixelWidth { get; set; } = 1280;

		public int pixelHeight { get; set; } = 720;

		/// <summary>The enabled camera tagged MainCamera; else the "Main Camera" object's camera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.SceneComponents<Camera>())
				{
					if (c.enabled && c.tag == "MainCamera")
					{
						return c;
					}
				}
				GameObject go = GameObject.Find("Main Camera");
				go.tag = "MainCamera";
				return go.GetComponent<Camera>();
			}
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray { origin = new Vector3(position.x, position.y, transform.position.z) };
		}
	}

	/// <summary>Only ScreenPointToRay makes one.</summary>
	public struct Ray
	{
		public Vector3 origin;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}
}
