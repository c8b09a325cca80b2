// Stand-in for NGUI's UICamera: plain C#, written from the game's calls. Turns touches (or the mouse) on colliders of its eventReceiverMask layers into OnPress/OnDrag/OnClick messages.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour {
	public LayerMask eventReceiverMask = -1;

	static readonly List<UICamera> sList = new List<UICamera>();
	// What each finger (mouse: -1) went down on.
	static readonly Dictionary<int, GameObject> sPressed = new Dictionary<int, GameObject>();
	// The touch being handled and the camera that found its object (read by UISlider).
	internal static Vector2 currentPos;
	internal static Camera currentCamera;

	Camera mCam;

	void OnEnable() { if (!sList.Contains(this)) sList.Add(this); }

	void OnDisable() { sList.Remove(this); }

	void Update() {
		sList.RemoveAll(c => c == null || !c.enabled || !c.gameObject.activeInHierarchy);
		// One camera handles the frame's input for all of them.
		if (sList.Count == 0 || sList[0] != this) return;
		if (Input.touchCount > 0) {
			foreach (Touch t in Input.touches) Process(t.fingerId, t.position, t.deltaPosition, t.phase);
		} else if (Input.GetMouseButtonDown(0)) Process(-1, Input.mousePosition, Vector2.zero, TouchPhase.Began);
		else if (Input.GetMouseButtonUp(0)) Process(-1, Input.mousePosition, Vector2.zero, TouchPhase.Ended);
	}

	static void Process(int id, Vector2 pos, Vector2 delta, TouchPhase phase) {
		currentPos = pos;
		if (phase == TouchPhase.Began) {
			GameObject go = Raycast(pos);
			sPressed[id] = go;
			if (go != null) go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		} else if (phase == TouchPhase.Moved) {
			GameObject go;
			if (sPressed.TryGetValue(id, out go) && go != null) go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		} else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) {
			GameObject go;
			if (!sPressed.TryGetValue(id, out go)) return;
			sPressed.Remove(id);
			if (go == null) return;
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (phase == TouchPhase.Ended && go != null && Raycast(pos) == go)
				go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}

	// The nearest collider under the screen point, asking the deepest camera first.
	static GameObject Raycast(Vector2 pos) {
		List<UICamera> cams = new List<UICamera>(sList);
		cams.Sort((a, b) => a.cam.depth.CompareTo(b.cam.depth) * -1);
		foreach (UICamera uc in cams) {
			Camera cam = uc.cam;
			if (cam == null || !cam.enabled) continue;
			int mask = uc.eventReceiverMask.value;
			if (mask == 0) continue;
			RaycastHit hit;
			Ray ray = cam.ScreenPointToRay(new Vector3(pos.x, pos.y, 0f));
			if (Physics.Raycast(ray, out hit, cam.farClipPlane - cam.nearClipPlane, mask)) { currentCamera = cam; return hit.collider.gameObject; }
		}
		return null;
	}

	Camera cam { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }
}
