// Stand-in for UnityEngine's Camera (Unity is not available here): renders nothing, but its view and projection matrices and screen/world conversions are real.
namespace UnityEngine {

public class Camera : Behaviour {
	public float fieldOfView = 60f;
	public float nearClipPlane = 0.3f;
	public float farClipPlane = 1000f;
	public bool orthographic;
	public float orthographicSize = 5f;
	public float depth;
	public int cullingMask = -1;
	public Rect rect = new Rect(0f, 0f, 1f, 1f);
	public RenderTexture targetTexture;
	float m_Aspect = -1f;
	bool m_CustomProjection, m_CustomView;
	Matrix4x4 m_Projection, m_View;

	// Unity 3's names for the clip planes, still used by the game.
	public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }
	public float far { get { return farClipPlane; } set { farClipPlane = value; } }

	public float aspect {
		get { if (m_Aspect > 0f) return m_Aspect; Rect r = pixelRect; return r.height > 0f ? r.width / r.height : 1f; }
		set { m_Aspect = value; }
	}

	public Rect pixelRect {
		get {
			float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
			float x0 = Mathf.Clamp01(rect.x), y0 = Mathf.Clamp01(rect.y), x1 = Mathf.Clamp01(rect.x + rect.width), y1 = Mathf.Clamp01(rect.y + rect.height);
			return new Rect(x0 * w, y0 * h, (x1 - x0) * w, (y1 - y0) * h);
		}
	}

	// Camera space is right-handed: the camera looks down -z there, down +z of its transform in the world.
	public Matrix4x4 worldToCameraMatrix {
		get {
			if (m_CustomView) return m_View;
			Matrix4x4 flip = Matrix4x4.identity; flip.m22 = -1f;
			return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
		}
		set { m_View = value; m_CustomView = true; }
	}

	// OpenGL-style clip space (x, y, z in -1..1), computed from the fields unless the game assigned one.
	public Matrix4x4 projectionMatrix {
		get {
			if (m_CustomProjection) return m_Projection;
			Matrix4x4 m = new Matrix4x4();
			float n = nearClipPlane, f = farClipPlane, a = aspect;
			if (orthographic) {
				m.m00 = 1f / (orthographicSize * a); m.m11 = 1f / orthographicSize;
				m.m22 = -2f / (f - n); m.m23 = -(f + n) / (f - n); m.m33 = 1f;
			} else {
				float c = 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				m.m00 = c / a; m.m11 = c;
				m.m22 = -(f + n) / (f - n); m.m23 = -2f * f * n / (f - n); m.m32 = -1f;
			}
			return m;
		}
		set { m_Projection = value; m_CustomProjection = true; }
	}
	public void ResetProjectionMatrix() { m_CustomProjection = false; }

	static Vector4 Mul(Matrix4x4 m, Vector3 p, float w) {
		return new Vector4(m.m00 * p.x + m.m01 * p.y + m.m02 * p.z + m.m03 * w, m.m10 * p.x + m.m11 * p.y + m.m12 * p.z + m.m13 * w,
			m.m20 * p.x + m.m21 * p.y + m.m22 * p.z + m.m23 * w, m.m30 * p.x + m.m31 * p.y + m.m32 * p.z + m.m33 * w);
	}

	// Screen pixels, z = distance in front of the camera along its view direction.
	public Vector3 WorldToScreenPoint(Vector3 position) {
		Matrix4x4 view = worldToCameraMatrix;
		Vector4 c = Mul(projectionMatrix * view, position, 1f);
		float w = c.w == 0f ? 1e-6f : c.w;
		Rect r = pixelRect;
		float depth = -Mul(view, position, 1f).z;
		return new Vector3(r.x + (c.x / w + 1f) * 0.5f * r.width, r.y + (c.y / w + 1f) * 0.5f * r.height, depth);
	}

	// The point on the line through the screen point at distance z along the view direction: a point
	// deep in the frustum is unprojected, then moved along that pixel's line (perspective) or along
	// the view direction (orthographic) to depth z.
	public Vector3 ScreenToWorldPoint(Vector3 position) {
		Matrix4x4 view = worldToCameraMatrix, camToWorld = view.inverse, proj = projectionMatrix;
		Rect r = pixelRect;
		float nx = r.width > 0f ? (position.x - r.x) * 2f / r.width - 1f : 0f, ny = r.height > 0f ? (position.y - r.y) * 2f / r.height - 1f : 0f;
		Vector4 h = Mul((proj * view).inverse, new Vector3(nx, ny, 0.95f), 1f);
		if (h.w == 0f) return Vector3.zero;
		Vector3 p = new Vector3(h.x / h.w, h.y / h.w, h.z / h.w);
		Vector3 camPos = new Vector3(camToWorld.m03, camToWorld.m13, camToWorld.m23);
		Vector3 fwd = -new Vector3(camToWorld.m02, camToWorld.m12, camToWorld.m22).normalized;
		Vector3 dir = p - camPos;
		float dist = Vector3.Dot(dir, fwd);
		if (Mathf.Abs(dist) < 1e-6f) return camPos;
		bool perspective = proj.m30 != 0f || proj.m31 != 0f || proj.m32 != 0f || proj.m33 != 1f;
		return perspective ? camPos + dir * (position.z / dist) : p - fwd * (dist - position.z);
	}

	public Ray ScreenPointToRay(Vector3 position) {
		Vector3 a = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
		Vector3 b = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
		return new Ray(a, b - a);
	}

	// The first enabled camera on an active GameObject tagged "MainCamera".
	public static Camera main {
		get {
			foreach (Component c in Engine.AllComponents(false)) {
				Camera cam = c as Camera;
				if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy && cam.gameObject.tag == "MainCamera") return cam;
			}
			return null;
		}
	}
}
}
