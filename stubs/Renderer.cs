// Stand-in for the Unity engine (Unity is not here): nothing is drawn; renderers, materials and
// particle systems keep their settings.
namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;

	}

	public class Renderer : Component
	{
		public bool enabled = true;
		private Material m_Material;

		/// <summary>A blank material of the renderer's own when none was set.</summary>
		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = new Material();
					m_Material.name = name + " (Instance)";
				}
				return m_Material;
			}
			set { m_Material = value; }
		}

		/// <summary>Seen by no camera here, so visible means enabled and active.</summary>
		public bool isVisible
		{
			get { return enabled && gameObject.activeInHierarchy; }
		}
	}

	public class TrailRenderer : Renderer
	{
		public float startWidth = 1f;
		public float endWidth = 1f;
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public int maxParticles = 1000;
		public Color startColor = Color.white;
		public float startSize = 1f;
		public float startSpeed = 5f;

		/// <summary>Nothing is drawn here.</summary>
		public void Play()
		{
		}
	}
}
