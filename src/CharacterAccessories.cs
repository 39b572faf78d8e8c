/*
 * Places accessories dropped on a character onto its body colliders, onto its hair or, for
 * clothing, onto its clothes, and tracks the ones attached. TryPlaceAccessory uses
 * AccessoryManager's priority list to choose whether hair or body is tried first, and both paths
 * judge overlap from the accessory bounds projected onto the character's depth plane. Each placed
 * accessory takes a layer order from the character's layered renderer and joins _accessories;
 * RemoveAccessory gives these back and unparents it, and callers then either free the accessory or
 * let it fall. AddLoadedAccessory rebuilds attachments from saved data, storing body attachments
 * as an index into bodyColliders. Init must run before any other call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Tags a collider with the body part it stands for; AccessoryManager uses the tag to order
/// colliders for each accessory type.
/// </summary>
public class BodyCollider : MonoBehaviour
{
	public enum BodyColliderType
	{
		Head,
		Nose,
		Mouth,
		Ear,
		Neck,
		Body,
		Hair,
		Eyebrow,
		Face,
		Cheek,
		Arm,
		Eye
	}

	public BodyColliderType colliderType;
	public Collider collider;
}

[System.Serializable]
public class CharacterAccessories
{
	/// <summary>
	/// Cap on tracked accessories: placing the 51st drops the oldest one, which then falls off.
	/// </summary>
	public const int maxAccessories = 50;

	public Collider hatCollider;
	public Collider neckCollider;
	public Collider faceCollider;
	public Collider bodyCollider;
	/// <summary>
	/// Order matters: AttachmentTransformToID and AddLoadedAccessory use the array index as the
	/// saved ID.
	/// </summary>
	public BodyCollider[] bodyColliders;

	List<Accessory> _accessories;
	Character _character;
	AccessoryManager _accessoryManager;

	/// <summary>
	/// Returns the index into bodyColliders whose transform matches, or -1 if none does;
	/// AddLoadedAccessory turns the index back into a transform.
	/// </summary>
	public int AttachmentTransformToID(Transform attachmentTransform)
	{
		for (int i = 0; i < bodyColliders.Length; ++i) {
			if (bodyColliders[i].transform == attachmentTransform) {
				return i;
			}
		}
		return -1;
	}

	public List<Accessory> accessories { get { return _accessories; } }

	public int accessoriesCount { get { return _accessories.Count; } }

	public void Init(Character character)
	{
		_character = character;
		_accessories = new List<Accessory>();
		_accessoryManager = AccessoryManager.Instance;
	}

	public void OnDestroy()
	{
		// Only Init sets these, so an instance that was never initialised frees nothing.
		if ((_accessoryManager != null) && (_accessories != null)) {
			for (int i = 0; i < _accessories.Count; ++i) {
				_accessoryManager.FreeAccessory(_accessories[i]);
			}
		}
	}

	public void UpdatePositions()
	{
		for (int i = 0; i < _accessories.Count; ++i) {
			_accessories[i].UpdatePosition();
		}
	}

	public void RemoveAccessory(Accessory accessory)
	{
		// Does not return the accessory to the manager; callers follow with FreeAccessory or
		// AnimateFall.
		_character.layeredRenderer.FreeLayerOrder(accessory.layerOrder);
		accessory.layerOrder = null;
		_accessories.Remove(accessory);
		accessory.StopFollowingHair();
		_accessoryManager.UnparentInMainThread(accessory);
    }

	public void DestroyExistingAccessories()
	{
		// Runs backwards because RemoveAccessory takes each item out of the list being walked.
		for (int i = accessories.Count - 1; i >= 0; --i) {
			var accessory = accessories[i];

			RemoveAccessory(accessory);
			_accessoryManager.FreeAccessory(accessory);
		}
	}

	public bool TryPlaceAccessory(Accessory accessory)
	{
		// place clothings with different method -- related to sprite mesh
		if (accessory.accessoryType == AccessoryType.Clothing) {
			// Clothing is placed by the character's clothes and is neither added to _accessories
			// nor given a layer order here.
			bool cloth_placed = _character.characterClothes.TryPlaceCloth(accessory as ClothAccessory);
            if (cloth_placed) accessory.OnAccessoryAttached();
			return cloth_placed;
		}

		bool placed = false;

		// Expects at least one collider back, since the first entry decides whether hair or body
		// is tried first.
		var prioritizedColliders = _accessoryManager.CharacterCollidersToPrioritizedList(bodyColliders, accessory.accessoryType);

		if (prioritizedColliders[0].colliderType == BodyCollider.BodyColliderType.Hair) {
			placed = AttachAccessoryToHair(accessory);

			if (!placed)
				placed = AttachAccessoryToTransform(accessory, prioritizedColliders);
		}
		else {
			placed = AttachAccessoryToTransform(accessory, prioritizedColliders);

			if (!placed)
				placed = AttachAccessoryToHair(accessory);
		}

		if (placed) {
			// A layer order is assigned only on success, so RemoveAccessory can free it later.
			accessory.layerOrder = _character.layeredRenderer.GetLayerOrder();
			_accessories.Add(accessory);
		}

        // Checked after every call, even a failed one; with 51 tracked, the entry at index 0, the
        // oldest, is removed and falls with no delay.
        if (_accessories.Count > maxAccessories) {
            var accessoryToFall = _accessories[0];
            RemoveAccessory(accessoryToFall);
            _accessoryManager.AnimateFall(accessoryToFall, 0.0f);
        }

		return placed;
	}

	/// <summary>
	/// Picks the hair nearest the projected accessory. It first looks for any hair point within 0.1
	/// of the bounds centre in 2D, keeping the nearest; only while none has matched that way does
	/// it fall back to points whose squared distance to the bounds is under 0.001 (about 0.03
	/// units). Back hair adds 0.02 to both measures, so a back-hair point at 0.05 counts as 0.07
	/// and loses to a front-hair point at 0.06.
	/// </summary>
	bool AttachAccessoryToHair(Accessory accessory)
	{
		int indexClosestHairTransform = -1;
		int indexClosestHairTransformForHead = -1;
		float maxDistanceFromHair = 0.001f;
		float maxDistanceFromPoint = 0.1f;

		var projectedBounds = ProjectAccessoryBounds(accessory);
		Vector2 accessoryCenter = projectedBounds.center;
		int localPointIndex = -1;

		var hairs = _character.characterHairs;

		for (int i = 0; i < hairs.hairCount; ++i) {
			var hair = hairs.hairs[i];
			// Shaved or invisible hair never takes accessories.
			if (hair.isShaved || hair.customLineRenderer.isInvisible)
				continue;

			float hairOffset = hair.isBackHair ? 0.02f : 0.0f;
			var points = hair.customLineRenderer.points;
			for (int j = 0; j < points.Length; ++j) {
				Vector3 point = hair.transform.TransformPoint(points[j].position);
				float currentDistanceFromPoint = Vector2.Distance(point, accessoryCenter) + hairOffset;

				if (currentDistanceFromPoint < maxDistanceFromPoint) {
					maxDistanceFromPoint = currentDistanceFromPoint;
					localPointIndex = j;
					indexClosestHairTransformForHead = i;
				}

				// Once any point has matched the centre test, this stays false for the rest of the
				// search and the bounds test is skipped.
				if (indexClosestHairTransformForHead == -1) {
					float currentDistance = projectedBounds.SqrDistance(point) + hairOffset;
					if (currentDistance < maxDistanceFromHair) {
						localPointIndex = j;
						maxDistanceFromHair = currentDistance;
						indexClosestHairTransform = i;
					}
				}
			}
		}

		int indexClosestHairTransformFinal = -1;
		// A centre match wins over a bounds match.
		if (indexClosestHairTransformForHead != -1) {
			indexClosestHairTransformFinal = indexClosestHairTransformForHead;
		}
		else if (indexClosestHairTransform != -1) {
			indexClosestHairTransformFinal = indexClosestHairTransform;
		}

		if (indexClosestHairTransformFinal > -1) {
			var hair = hairs.hairs[indexClosestHairTransformFinal];
			// Accessories of type Other that land on back hair try every body collider first and
			// only hang on the back hair if none takes them.
			if (hair.isBackHair && accessory.accessoryType == AccessoryType.Other) {
				if (AttachAccessoryToTransform(accessory, bodyColliders))
					return true; // if we cannot attach into back hair end to the head
			}

			accessory.AttachToHair(hair);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Flattens the collider bounds to their centre depth. It then casts rays from the camera
	/// through the min and max corners onto the plane facing Vector3.forward through
	/// characterRootPos, and rebuilds the bounds there. The z size is set to 10 so that depth
	/// differences between the accessory and the body colliders do not stop Contains or Intersects
	/// from matching.
	/// </summary>
	Bounds ProjectAccessoryBounds(Accessory accessory)
	{
		var projectedBounds = accessory.collider.bounds;
		float commonZ = projectedBounds.center.z;
		Vector3 min = projectedBounds.min;
		min.z = commonZ;
		Vector3 max = projectedBounds.max;
		max.z = commonZ;

		Camera mainCamera = Game.Instance.cameraManager.mainCamera;

		Plane wolrdPlane = new Plane(Vector3.forward, _character.characterRootPos);

		Vector3 screenPoint = mainCamera.WorldToScreenPoint(min);

		Ray ray = mainCamera.ScreenPointToRay(screenPoint);
		float outDistance = 0;

		wolrdPlane.Raycast(ray, out outDistance);

		min = ray.GetPoint(outDistance);

		screenPoint = mainCamera.WorldToScreenPoint(max);
		ray = mainCamera.ScreenPointToRay(screenPoint);

		wolrdPlane.Raycast(ray, out outDistance);

		max = ray.GetPoint(outDistance);

		projectedBounds.SetMinMax(min, max);
		Vector3 projectedSize = projectedBounds.size;
		projectedSize.z = 10;
		projectedBounds.size = projectedSize;

		return projectedBounds;
	}

	/// <summary>
	/// Makes two passes in array order, so earlier colliders have priority: first a collider whose
	/// bounds contain the projected centre, then any collider whose bounds intersect the projected
	/// box. Null colliders are skipped, and an empty array returns false.
	/// </summary>
	bool AttachAccessoryToTransform(Accessory accessory, BodyCollider[] colliders)
	{
		var projectedBounds = ProjectAccessoryBounds(accessory);

		Vector3 pointToCheck = projectedBounds.center;

		for (int i = 0; i < colliders.Length; ++i) {
			var col = colliders[i].collider;
			if (col != null) {
				Bounds bounds = col.bounds;
				// Uses the collider's own depth, so only x and y decide containment.
				pointToCheck.z = bounds.center.z;
				if (col.bounds.Contains(pointToCheck)) {
					AttachAccessoryToCollider(accessory, col);
					return true;
				}
			}
		}

		for (int i = 0; i < colliders.Length; ++i) {
			var col = colliders[i].collider;
			if (col != null) {
				if (col.bounds.Intersects(projectedBounds)) {
					AttachAccessoryToCollider(accessory, col);
					return true;
				}
			}
		}

		return false;
	}

	void AttachAccessoryToCollider(Accessory accessory, Collider collider)
	{
		// Glasses always go to the face collider, whatever collider was hit.
		if (accessory.accessoryType == AccessoryType.Glasses)
			accessory.AttachToTransform(faceCollider.gameObject);
		else
			accessory.AttachToTransform(collider.gameObject);
	}

	public void TryRemoveAccessoriesOnHairAboveIndex(Hair hair, int index)
	{
		if (hair.accessories.Count > 0) {
			// Accessories are collected first and removed in a second pass, so nothing is removed
			// while hair.accessories is still being walked.
			List<Accessory> accessoriesToRemove = new List<Accessory>();
			for (int i = 0; i < hair.accessories.Count; ++i) {
				var accessory = hair.accessories[i];
				// Only accessories further along the hair than index are removed; one at exactly
				// index stays.
				if (accessory.pointIndex > index) {
					accessoriesToRemove.Add(accessory);
				}
			}

			for (int i = 0; i < accessoriesToRemove.Count; ++i) {
				var accessory = accessoriesToRemove[i];
				RemoveAccessory(accessory);
				_accessoryManager.AnimateFall(accessory, 0.0f);
			}
		}
	}

	/// <summary>
	/// Returns the BoxCollider's four corners in world space at local depth 0, ordered top-left,
	/// top-right, bottom-left, bottom-right. The matrix is read before the rotation reset, so the
	/// corners keep the real rotation. The reset only makes collider.bounds give unrotated extents,
	/// which are divided by local x and y scale to get local half-sizes. Requires a BoxCollider.
	/// </summary>
	Vector3[] GetCornersOfObject(Accessory accessory)
	{
		var worldMatrix = accessory.transform.localToWorldMatrix;

		var previousRotation = accessory.transform.rotation;
		accessory.transform.rotation = Quaternion.identity;

		Vector3[] corners = new Vector3[4];
		Vector3 extents = accessory.collider.bounds.extents;


		Vector3 old_localScale = accessory.transform.localScale;

		extents.x = extents.x / old_localScale.x;
		extents.y = extents.y / old_localScale.y;

		float depth = 0.0f;

		Vector3 offset = (accessory.collider as BoxCollider).center;

		corners[0] = worldMatrix.MultiplyPoint(new Vector3(offset.x - extents.x, offset.y + extents.y, depth));
		corners[1] = worldMatrix.MultiplyPoint(new Vector3(offset.x + extents.x, offset.y + extents.y, depth));
		corners[2] = worldMatrix.MultiplyPoint(new Vector3(offset.x - extents.x, offset.y - extents.y, depth));
		corners[3] = worldMatrix.MultiplyPoint(new Vector3(offset.x + extents.x, offset.y - extents.y, depth));

		// Restores the rotation that was cleared to read the extents.
		accessory.transform.rotation = previousRotation;

		return corners;
	}

	/// <summary>
	/// Rebuilds one saved accessory. A hairObjectToFollowID of -1 means a body attachment found by
	/// index in bodyColliders; otherwise it means the hair with that hairId. Nothing is created if
	/// the index is out of range or the hair is missing or shaved.
	/// </summary>
	public void AddLoadedAccessory(SerializedAccessory accessoryInfo)
	{
		Accessory accessory = null;
		if (accessoryInfo.hairObjectToFollowID == -1) {
			if (bodyColliders.Length > accessoryInfo.transformToFollowID) {
				accessory = _accessoryManager.InstantiateAccessory(accessoryInfo.accessoryPrefab);

				var attachedTransform = bodyColliders[accessoryInfo.transformToFollowID].transform;
				// The saved offset is local to the body transform and is turned into a world
				// position before parenting.
				var worldPos = attachedTransform.TransformPoint(accessoryInfo.positionOffset);
				accessory.transform.position = worldPos;

				var worldRot = Quaternion.Euler(new Vector3(0.0f, 0.0f, accessoryInfo.angle));

				// Rotation is set after attaching, so the saved angle ends up relative to the body
				// part.
				accessory.AttachToTransform(attachedTransform.gameObject);

				accessory.transform.localRotation = worldRot;
			}
		}
		else {
			Hair hair = null;
			for (int i = 0; i < _character.characterHairs.hairs.Length; ++i) {
				if (_character.characterHairs.hairs[i].hairId == accessoryInfo.hairObjectToFollowID) {
					hair = _character.characterHairs.hairs[i];
					break;
				}
			}

			if (hair != null) {
				if (!hair.isShaved) {
					accessory = _accessoryManager.InstantiateAccessory(accessoryInfo.accessoryPrefab);
					accessory.AttachToHair(hair);

					// we need to attach after attaching to hair 
					accessory.pointIndex = accessoryInfo.pointIndex;
					accessory.positionOffset = accessoryInfo.positionOffset;
					accessory.angle = accessoryInfo.angle;
				}
				else {
					Debug.Log("shaved hair!");
				}
			}
		}

		if (accessory != null) {
			// Saved scale is uniform in x and y; z keeps the prefab's value.
			Vector3 localScale = (Vector3.one * accessoryInfo.scale);
			localScale.z = accessory.transform.localScale.z;
			accessory.transform.localScale = localScale;
			accessory.layerOrder = _character.layeredRenderer.GetLayerOrder();

			_accessories.Add(accessory);
		}
	}
}
