/*
 * Places an object at a stored x/y offset from a camera viewport point, with that point taken at
 * the depth saved in dist. Start falls back to a GUI camera when none is assigned and then
 * positions the object. UpdateAnchor recomputes dist and Anchor from the object's current
 * position.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ViewportAnchor3D : MonoBehaviour {
	public Vector2 Anchor;
	public float ZOffset;
	public Camera ViewportCamera;
    [IntList(new string[] { "Left", "Center", "Right" }, new int[] { 0, 1, 2 })]
    public int XAnchor;
    [IntList(new string[] { "Bottom", "Center", "Top" }, new int[] { 0, 1, 2 })]
	public int YAnchor;

	public float dist = 0;
	
	// Use this for initialization
	public void Start() {
		if (ViewportCamera == null) {
			ViewportCamera = Game.Instance != null ?
				Game.Instance.cameraManager.guiCamera
				: MainMenuManager.Instance.cameraManager.guiCamera;
		}

		CorrectPosition();
	}
	
	public void CorrectPosition() {
		// centered position
		Vector3 pos = GetViewportToWorldPoint(new Vector2(XAnchor * 0.5f, YAnchor * 0.5f), dist);
		
		// set anchored position
		Vector3 tmp = transform.position;
		tmp.x = pos.x + Anchor.x;
		tmp.y = pos.y + Anchor.y;
		transform.position = tmp;
	}

	private Vector3 GetViewportToWorldPoint (Vector2 point, float z) {
		return ViewportCamera.ViewportToWorldPoint(new Vector3(point.x, point.y, z));
	}
	
	public void UpdateAnchor() {
		// dist is the object's z distance from the camera plus ZOffset, so object z 5, camera z
		// -10 and ZOffset 0 give 15.
		dist = transform.position.z - ViewportCamera.transform.position.z + ZOffset;
		Vector3 pos = GetViewportToWorldPoint(new Vector2(XAnchor * 0.5f, YAnchor * 0.5f), dist);
		Anchor.x = transform.position.x - pos.x;
		Anchor.y = transform.position.y - pos.y;
	}
}
