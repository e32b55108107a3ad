// Stand-in for the Unity engine's renderers, meshes, materials, lights, particles, audio and GUI.Label as plain holders (stubs/UnityEngine).
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField]
		private bool m_Enabled = true;

		public Material material;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		// World box of the mesh of the MeshFilter on this object, or of a unit cube without one.
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Bounds local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				return Physics.OrientedBox(transform.TransformPoint(local.center), transform.rotation, Vector3.Scale(transform.lossyScale, local.extents));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class Sprite : Object
	{
		[SerializeField]
		private Rect m_Rect;
		[SerializeField]
		private float m_PixelsPerUnit = 100f;

		public Sprite(Rect rect, float pixelsPerUnit)
		{
			m_Rect = rect;
			m_PixelsPerUnit = pixelsPerUnit;
		}

		public Rect rect
		{
			get { return m_Rect; }
		}

		public float pixelsPerUnit
		{
			get { return m_PixelsPerUnit; }
		}
	}

	public class Material : Object
	{
		public Material(string name)
		{
			this.name = name;
		}
	}

	public class MeshFilter : Component
	{
		[SerializeField]
		private Mesh m_Mesh;

		/// <summary>
		/// The getter hands back the shared mesh itself in this stub, unlike Unity, which copies
		/// the shared mesh on first access and gives that copy.
		/// </summary>
		public Mesh mesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
		}
	}

	public class Mesh : Object
	{
		[SerializeField]
		private Bounds m_Bounds = new Bounds(Vector3.zero, Vector3.one);

		public Bounds bounds
		{
			get { return m_Bounds; }
			set { m_Bounds = value; }
		}
	}

	public enum LightShadows
	{
		None,
		Hard
	}

	public class Light : Behaviour
	{
		public LightShadows shadows;
	}

	public class ParticleSystem : Component
	{
		// How many particles Emit was asked for in all.
		public int emittedCount { get; private set; }

		/// <summary>
		/// Only adds to the count in this stub; Unity spawns the particles.
		/// </summary>
		public void Emit(int count)
		{
			emittedCount += count;
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// Plays nothing in this stub, unlike Unity, which starts the assigned clip.
		/// </summary>
		public void Play()
		{
		}
	}

	public enum TextAnchor
	{
		UpperLeft
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style)
		{
			// Nothing is drawn.
		}
	}
}
