// Stand-in for the Unity engine's perspective Camera and GeometryUtility frustum tests (stubs/UnityEngine).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f; // vertical, in degrees
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public RenderTexture targetTexture;

		[SerializeField]
		private Rect m_PixelRect;
		[SerializeField]
		private bool m_PixelRectSet;

		// The whole screen until a script sets it.
		public Rect pixelRect
		{
			get { return m_PixelRectSet ? m_PixelRect : new Rect(0f, 0f, Screen.width, Screen.height); }
			set
			{
				m_PixelRect = value;
				m_PixelRectSet = true;
			}
		}

		public int pixelWidth
		{
			get { return (int)pixelRect.width; }
		}

		public int pixelHeight
		{
			get { return (int)pixelRect.height; }
		}

		public float aspect
		{
			get
			{
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
		}

		// Half the view's height and width at distance 1.
		private float TanHalfHeight
		{
			get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		}

		// The ray from the near plane through a viewport point (0..1 across the view).
		public Ray ViewportPointToRay(Vector3 position)
		{
			float tan = TanHalfHeight;
			Vector3 dir = transform.rotation * new Vector3((2f * position.x - 1f) * tan * aspect, (2f * position.y - 1f) * tan, 1f);
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}

		// A screen point in pixels of pixelRect; z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect r = pixelRect;
			float vx = r.width != 0f ? (position.x - r.x) / r.width : 0.5f;
			float vy = r.height != 0f ? (position.y - r.y) / r.height : 0.5f;
			float tan = TanHalfHeight;
			Vector3 local = new Vector3((2f * vx - 1f) * tan * aspect, (2f * vy - 1f) * tan, 1f) * position.z;
			return transform.position + transform.rotation * local;
		}

		public void Render()
		{
			// Nothing is drawn: rendering is not rebuilt.
		}
	}

	public static class GeometryUtility
	{
		// Left, right, bottom, top, near, far; every normal points into the frustum.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			float tanV = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
			float tanH = tanV * camera.aspect;
			Quaternion r = camera.transform.rotation;
			Vector3 eye = camera.transform.position;
			Vector3 forward = r * Vector3.forward;
			return new[]
			{
				new Plane(r * new Vector3(1f, 0f, tanH), eye),
				new Plane(r * new Vector3(-1f, 0f, tanH), eye),
				new Plane(r * new Vector3(0f, 1f, tanV), eye),
				new Plane(r * new Vector3(0f, -1f, tanV), eye),
				new Plane(forward, eye + forward * camera.nearClipPlane),
				new Plane(-forward, eye + forward * camera.farClipPlane)
			};
		}

		// False when the box lies wholly behind any of the planes.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (Plane p in planes)
			{
				Vector3 n = p.normal;
				Vector3 farthest = c + new Vector3(n.x >= 0f ? e.x : -e.x, n.y >= 0f ? e.y : -e.y, n.z >= 0f ? e.z : -e.z);
				if (p.GetDistanceToPoint(farthest) < 0f)
				{
					return false;
				}
			}
			return true;
		}
	}
}
