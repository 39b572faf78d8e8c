/*
 * Holds the per-object state of a draggable accessory and keeps it in place once dropped.
 * AttachToHair or AttachToTransform records where it sits relative to its new parent.
 * UpdatePosition then reapplies that pose, with a depth taken from layerOrder, which must be set
 * beforehand. On hair it tracks one point of the hair's line and the slope of the segment ending
 * there, so it moves and turns with the strand. The virtual hooks let subclasses opt out of
 * two-finger scaling and layering, which AccessoryDragging and AccessoryFalling check.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Accessory : MonoBehaviour
{
	[NonSerialized]
	public int itemsToSpawnLeft;
	public int itemsToSpawnWhilePlacing = 1;//this to check if to add an extra one during object placement or not.
	//needed so itemsBox can respawn its own accessory.
	[NonSerialized]
	public Accessory accessoryPrefab;

	[NonSerialized]
	public Collider collider;
	[NonSerialized]
	public bool placed;
	[NonSerialized]
	public bool insideBox;
	[NonSerialized]
	public bool falling = false;
	[NonSerialized]
	public bool validDrag;
	[NonSerialized]
	public bool isDraggedFromBox;
	[NonSerialized]
	public Vector3 startinScale;
	[NonSerialized]
	public Vector3 startingPosition;
	/// <summary>
	/// Applied to x and y of startinScale to give the size the accessory grows to while being
	/// pulled out of its box.
	/// </summary>
	public float scaleMultiplierOutOfBox = 1f;

	public AccessoryType accessoryType;
	public AccessorySoundType accessorySoundType;

	[NonSerialized]
	public LayerOrder layerOrder;
	[NonSerialized]
	float _individualExtraZOffset;

	// Used when an accessory is being placed and sticks to the hair
	[NonSerialized]
	public Hair hairObjectToFollow;
	[NonSerialized]
	public Vector3 positionOffset;
	[NonSerialized]
	public int pointIndex;
	[NonSerialized]
	public float angle;
	/// <summary>
	/// Raw touch movement of the last drag frame with z zeroed. OnDragEnd only tries to attach when
	/// its length is under 0.1, and a zero length makes AccessoryFalling pop the accessory upward.
	/// </summary>
	[NonSerialized]
	public Vector3 deltaVelocity;
	/// <summary>
	/// Accessory movement of the last drag frame with z zeroed. AccessoryFalling divides it by the
	/// frame time to get the throw velocity.
	/// </summary>
	[NonSerialized]
	public Vector3 deltaMovement;
	[NonSerialized]
	Vector3 localToParentPosition;

	public void Awake ()
	{
		collider = GetComponent<Collider> ();
		placed = false;
		insideBox = false;
		falling = false;
		validDrag = false;
		isDraggedFromBox = false;
	}

	public void Start ()
	{
		// Outside a running game, gives the first child renderer found a SetRenderQueue component,
		// or logs a warning when there is none.
		if (Game.Instance == null) {
			var renderer = GetComponentInChildren<Renderer> ();
			if (renderer != null) {
				renderer.gameObject.AddComponent<SetRenderQueue> ();
			} else {
				Debug.Log ("Could not find renderer for " + gameObject.name +
				". This can potentially make accessories visible outside of character select polaroids.", gameObject);
			}
		}
	}

	// This is called when the accessory is dropped on the character
	public void AttachToHair (Hair hair)
	{
		placed = true;
		transform.parent = hair.transform;

		if (!hair.accessories.Contains (this))
			hair.accessories.Add (this);
		
		// Finds the hair-line point nearest the drop in the hair's local XY plane. Only points
		// closer than one unit count; otherwise index 1 stays chosen.
		float minDistance = 1f;
		int bestIndex = 1;

		Vector3 localPos = hair.transform.InverseTransformPoint(transform.position);
		localPos.z = 0;

		for (int i = 0; i<hair.customLineRenderer.vertexCount; i++) {
			float distance = Vector2.Distance (hair.customLineRenderer.points [i].position, localPos);
			if (distance < minDistance) {
				minDistance = distance;
				bestIndex = i;
			}
		}
		// Keeps pointIndex at least 2 so ComputeHairRotation can read point pointIndex - 1.
		if (bestIndex < 2)
			bestIndex = 2;

		positionOffset = localPos - hair.customLineRenderer.points [bestIndex].position;
		positionOffset.z = 0;
		pointIndex = bestIndex;
		hairObjectToFollow = hair;

		float accessoryRotation = transform.rotation.eulerAngles.z;

		// Stores segment angle minus the accessory's own angle, and UpdatePosition subtracts it
		// again. Example: a segment at 30° and an accessory at 10° give 20, so when the segment
		// turns to 50° the accessory is set to 30°.
		angle = ComputeHairRotation () - accessoryRotation;

		// Back-hair accessories get an extra depth shift of minus backHairAccessoriesPlaneZOffset,
		// whose value differs between game and character select.
		if (hair.isBackHair) {
			_individualExtraZOffset = -AccessoryManager.Instance.backHairAccessoriesPlaneZOffset;
		} else {
			_individualExtraZOffset = 0;
		}
	}

	// This is called when the accessory is dropped on another object
	public void AttachToTransform (GameObject target)
	{
		placed = true;
		transform.parent = target.transform;
		positionOffset = transform.localPosition;
		// The world point is kept in the parent's space so UpdatePosition follows the parent's
		// movement and scale.
		localToParentPosition = transform.parent.InverseTransformPoint (transform.position);
		angle = transform.localEulerAngles.z;
		_individualExtraZOffset = 0;
	}


	public void UpdatePosition ()
	{
		float zPosition = layerOrder.renderZOffset + _individualExtraZOffset;

		if (hairObjectToFollow == null) {
			var position = transform.parent.TransformPoint (localToParentPosition);
			position.z = zPosition;
			transform.position = position;
		} else {
			Vector3 pos = hairObjectToFollow.customLineRenderer.transform.TransformPoint (hairObjectToFollow.customLineRenderer.points [pointIndex].position + positionOffset);
			pos.z = zPosition;
			transform.position = pos;
			transform.rotation = Quaternion.Euler (0, 0, ComputeHairRotation () - angle);
		}
	}


	public void StopFollowingHair ()
	{
		if (hairObjectToFollow != null && hairObjectToFollow.accessories.Contains(this))
			hairObjectToFollow.accessories.Remove (this);
		placed = false;
		hairObjectToFollow = null;
	}


	float ComputeHairRotation ()
	{
		var lineTransform = hairObjectToFollow.customLineRenderer.transform;
		Vector3 point0 = lineTransform.TransformPoint (hairObjectToFollow.customLineRenderer.points [pointIndex - 1].position);
		Vector3 point1 = lineTransform.TransformPoint (hairObjectToFollow.customLineRenderer.points [pointIndex].position);
		// Angle in degrees of the world-space vector from point pointIndex to point pointIndex -
		// 1.
		return Mathf.Atan2 (point0.y - point1.y, point0.x - point1.x) * Mathf.Rad2Deg;
	}

	public virtual void OnAccessoryDrag ()
	{

	}

	public virtual void OnAccessoryAttached ()
	{
	}


	/// <summary>
	/// When false, two-finger gestures are ignored while dragging, and a falling accessory keeps
	/// its current scale.
	/// </summary>
	public virtual bool SupportsMultiTouchScaleRotation ()
	{
		return true;
	}

	/// <summary>
	/// When false, dragging eases the accessory toward accessoryPlaneZ instead of the layered
	/// dragging plane.
	/// </summary>
	public virtual bool SupportsLayering ()
	{
		return true;
	}
}
