/*
 * Keeps an object at a fixed x/y offset from one of nine viewport points of a camera, chosen by
 * XAnchor and YAnchor. UpdateAnchor records the current offset. CorrectPosition reapplies it on
 * Awake and, in the editor while Locked, on every render.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ViewportAnchor : MonoBehaviour {
	public Vector2 Anchor;
	public Camera ViewportCamera;
	public bool PixelCorrect = false;
	[IntList(new string[] { "Left", "Center", "Right" }, new int[] { 0, 1, 2 })]
	public int XAnchor;
	[IntList(new string[] { "Bottom", "Center", "Top" }, new int[] { 0, 1, 2 })]
	public int YAnchor;

	public bool Locked = false;
	
	// Use this for initialization
	void Awake() {
		Locked = false;
		CorrectPosition();
	}
	
	public void CorrectPosition() {
		// centered position
		Vector3 pos = ViewportCamera.ViewportToWorldPoint(new Vector3(XAnchor * 0.5f, YAnchor * 0.5f, transform.position.z));
		
		// set anchored position
		Vector3 tmp = transform.position;
		// XAnchor and YAnchor values of 0, 1 and 2 become viewport 0, 0.5 and 1, and z keeps its
		// current value.
		tmp.x = pos.x + Anchor.x;
		tmp.y = pos.y + Anchor.y;
		
		Vector3 screenPos;
		if (PixelCorrect)
		{
			// To avoid jitter, we'll snap to whole pixel locations
			screenPos = ViewportCamera.WorldToScreenPoint(tmp);
			screenPos.x = Mathf.Floor(screenPos.x);
			screenPos.y = Mathf.Floor(screenPos.y);
			tmp = ViewportCamera.ScreenToWorldPoint(screenPos);
		}
		
		
		transform.position = tmp;
	}
	
	void OnRenderObject() {
		if(Application.isEditor && Locked) {
			CorrectPosition();
		}
	}
	
	public void UpdateAnchor() {
		Vector3 pos = ViewportCamera.ViewportToWorldPoint(new Vector3(XAnchor * 0.5f, YAnchor * 0.5f, 0));
		// The stored Anchor is the object's position minus the anchored viewport point, which
		// CorrectPosition adds back.
		Anchor.x = transform.position.x - pos.x;
		Anchor.y = transform.position.y - pos.y;
	}
}
