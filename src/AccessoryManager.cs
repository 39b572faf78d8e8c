/*
 * Coordinates accessories between player input and the character. Init registers OnTouch with the
 * touch system and builds the lists; Setup binds to the current character and creates the single
 * AccessoryDragging; Unsetup releases them, and OnTouch needs both Init and Setup first. OnTouch
 * picks up the front-most loose accessory under a new press and feeds that drag one or two
 * touches, while StartPlacing hands in drags that begin at a box. Update handles accessories
 * queued by AnimateFall or UnparentInMainThread, advances each fall and destroys the accessory
 * when its fall ends. It also picks sounds per accessory kind and orders body colliders by attach
 * priority.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class AccessoryTypeAttachingPriority
{
	public AccessoryType accessoryType;
	/// <summary>
	/// Collider types tried from first to last for this accessory type; Hair stands for
	/// hairCollider.
	/// </summary>
	public BodyCollider.BodyColliderType[] higherToLowerPriority;
}

[System.Serializable]
public class AccessorySounds
{
	public AccessorySoundType accessorySoundType;
	public SAEffect takeSound;
	public SAEffect placeSound;
	public SAEffect throwSound;
	public SAEffect characterInSound;
	public SAEffect characterOutSound;
}


public class AccessoryManager : MonoBehaviour
{
	public AccessorySounds[] accessorySounds;
	public AccessoryTypeAttachingPriority[] attachingPriorities;
	public BodyCollider hairCollider;
	Transform _trans;
	CharacterAccessories _characterAccessories;
	Character _character;
	int _accessoryLayer;

	[NonSerialized]
	List<Accessory> _multithreadingAccesoryList;

	[NonSerialized]
	List<AccessoryFalling> _fallingAccessories;
	[NonSerialized]
	List<AccessoryFalling> _finishedFalling;
	[NonSerialized]
	List<Accessory> _accessoriesToUnparent;

	AccessoryDragging _draggedAccessory;
	[NonSerialized]
	List<STTouch> _touches;

	[NonSerialized]
	public float accessoryPlaneZ;

	[NonSerialized]
	public float perAccessoryZInGame = 0.01f;
	[NonSerialized]
	public float perAccessoryZInCharacterSelect = 0.001f;


	/// <summary>
	/// These depth offsets come in game and character-select pairs, and the properties below pick
	/// one by whether Game.Instance exists.
	/// </summary>
	[NonSerialized]
	float accessoriesPlaneZOffsetFromCharacter = 0.1f;
	[NonSerialized]
	float accessoriesPlaneZOffsetFromCharacterInCharacterSelect = 0.02f;
	[NonSerialized]
	float backHairAccessoriesPlaneZOffsetInGame = 0.179f;
	[NonSerialized]
	float backHairAccessoriesPlaneZOffsetInCharacterSelect = 0.0358f;

	public Character character {
		get {
			return _character;
		}
	}

	public static AccessoryManager Instance {
		get{ 
			if (Game.Instance != null)
				return Game.Instance.accessoryManager;
			else
				return MainMenuManager.Instance.accessoryManager;
		}
	}

	public float backHairAccessoriesPlaneZOffset
	{
		get {
			if (Game.Instance != null)
				return backHairAccessoriesPlaneZOffsetInGame;
			else
				return backHairAccessoriesPlaneZOffsetInCharacterSelect;
		}
	}

	public float accessoriesPlaneZOffset
	{
		get {
			if (Game.Instance != null)
				return accessoriesPlaneZOffsetFromCharacter;
			else
				return accessoriesPlaneZOffsetFromCharacterInCharacterSelect;
		}
	}

	public float perAccessoryZ
	{
		get {
			if (Game.Instance != null)
				return perAccessoryZInGame;
			else
				return perAccessoryZInCharacterSelect;
		}
	}

	public float draggingPlaneZ {
		get {
			// Example: accessoryPlaneZ 5.1, three top layers and 0.01 per accessory give 5.13.
			return accessoryPlaneZ + _character.layeredRenderer.GetTopLayerCount () * perAccessoryZ;
		}
	}

	public void Init (Transform trans)
	{
		if (Application.isPlaying) {
			_trans = trans;
			SimplyTouch.Instance.AddTouchDelegate (OnTouch, STTouchPriority.accessory);
			// Layer bit mask for the raycast in OnTouch.
			_accessoryLayer = 1 << LayerMask.NameToLayer ("Accessory");
			_touches = new List<STTouch> (2);
			_multithreadingAccesoryList = new List<Accessory> ();
			_fallingAccessories = new List<AccessoryFalling> ();
			_finishedFalling = new List<AccessoryFalling> ();
			_accessoriesToUnparent = new List<Accessory> ();
		}
	}

	public void UnparentInMainThread (Accessory accessory)
	{
		if (_accessoriesToUnparent != null) {
			_accessoriesToUnparent.Add (accessory);
		}
	}

	public void Setup ()
	{
		_character = Game.Instance.characterManager.characterInstance;
		_characterAccessories = _character.characterAccessories;

		float characterZ = _character.transform.position.z;
		accessoryPlaneZ = characterZ + accessoriesPlaneZOffsetFromCharacter;
		_draggedAccessory = new AccessoryDragging (this);
	}

	public void Unsetup ()
	{
		if (_touches != null) {
			_touches.Clear ();
			_multithreadingAccesoryList.Clear ();
			_fallingAccessories.Clear ();
			_accessoriesToUnparent.Clear ();
			// Set to null so UnparentInMainThread stops queueing until Init runs again.
			_accessoriesToUnparent = null;
			_finishedFalling.Clear ();
			_draggedAccessory = null;
			_touches = null;
			_characterAccessories = null;
			_trans = null;
			_character = null;
		}
	}

	public void OnTouch (List<STTouch> touches)
	{
		// Only looks for a new pickup while no drag is held.
		if (_touches.Count == 0) {
			STTouch touch = (STTouch)SimplyTouch.FilterTouch (STTouchState.Press);
			if (touch != null) {
				Ray ray = touch.ToRay ();
				RaycastHit[] hits = Physics.RaycastAll (ray, 100, _accessoryLayer);
				Accessory nearestHitAccessory = null;
				// Among hits that are neither boxed nor falling, the largest z wins. -10 is the
				// starting bar, so hits at or below it are ignored.
				float closestHitAccessoryZ = -10;
				for (int i = 0; i < hits.Length; i++) {
					var acc = hits [i].collider.gameObject.GetComponent<Accessory> ();
					if (!acc.insideBox && !acc.falling) {
						var accZ = acc.transform.position.z;
						if (accZ > closestHitAccessoryZ) {
							closestHitAccessoryZ = accZ;
							nearestHitAccessory = acc;
						}
					}
				}
				if (nearestHitAccessory != null) {
					_touches.Add (touch);
					touch.Used = true;
					// Detached from the character before the drag starts.
					_characterAccessories.RemoveAccessory (nearestHitAccessory);
					_draggedAccessory.OnDragStart (nearestHitAccessory, touch);
				}
			}
		}

		if (_touches.Count > 0) {
			// Releasing the first finger ends the whole drag, including any second finger;
			// releasing only the second finger drops the gesture.
			if (_touches [0].State == STTouchState.Release) {
				_touches.Clear ();
			} else if (_touches.Count > 1 && _touches [1].State == STTouchState.Release) {
				_touches.RemoveAt (1);
				_draggedAccessory.OnSecondTouchEnd ();
			}
			if (_touches.Count == 0) {
				_draggedAccessory.OnDragEnd ();
			} else if (_touches.Count <= 2) {
				if (_touches.Count < 2) {
					// A further new press joins as the second touch of a two-finger gesture,
					// unless it is the same touch.
					STTouch _secondTouch = (STTouch)SimplyTouch.FilterTouch (STTouchState.Press);
					if (_secondTouch != null && _secondTouch != _touches [0]) {
						_secondTouch.Used = true;
						_touches.Add (_secondTouch);
						_draggedAccessory.OnSecondTouchStart (_touches);
					}
				}
				_draggedAccessory.OnDragUpdate (_touches);
			}
		}
	}

	public AccessoryDragging StartPlacing (Accessory accessory, STTouch touch)
	{
		// Registers the box touch so later OnTouch calls keep updating this drag.
		_touches.Add (touch);
		_draggedAccessory.OnGrabFromBox (accessory, touch);
		return _draggedAccessory;
	}

	public bool TryPlaceAccessoryOnCharacter (Accessory accessory)
	{
		return _characterAccessories.TryPlaceAccessory (accessory);
	}

	public void ReleaseDraggedAccessory (Accessory accessory)
	{
		// A cancelled end never attaches, so the accessory falls.
		_draggedAccessory.OnDragEnd (true);
		_touches.Clear ();
	}

	public bool IsDraggingAccessory ()
	{
		return _draggedAccessory.draggedAccessory != null;
	}


	public void AnimateFall (Accessory accessory, float audioPan = 0)
	{
		accessory.falling = true;
		_multithreadingAccesoryList.Add (accessory);
	}

	public void PlayAccessorySound (AccessorySoundType accessorySoundType, AccessorySoundEventType eventType, float audioPan = 0)
	{
		// The first entry matching the sound type is used; with no match, nothing plays.
		for (int i = 0; i < accessorySounds.Length; i++) {
			if (accessorySounds [i].accessorySoundType == accessorySoundType) {
				SAEffect sound = null;
				switch (eventType) {
				case AccessorySoundEventType.Place:
					sound = accessorySounds [i].placeSound;
					break;
				case AccessorySoundEventType.Take:
					sound = accessorySounds [i].takeSound;
					break;
				case AccessorySoundEventType.Throw:
					sound = accessorySounds [i].throwSound;
					break;
				case AccessorySoundEventType.In:
					sound = accessorySounds [i].characterInSound;
					break;
				case AccessorySoundEventType.Out:
					sound = accessorySounds [i].characterOutSound;
					break;
				}
				AudioManager.PlayEffect (sound,audioPan,-1,-1);
				break;
			}
		}
	}

	public BodyCollider[] CharacterCollidersToPrioritizedList (BodyCollider[] colliders, AccessoryType accessoryType)
	{
		// One spare slot holds hairCollider, which is not among the given colliders.
		var prioritizedColliders = new BodyCollider[colliders.Length + 1];
		var alreadyAdded = new bool[colliders.Length];
		bool hairColliderAlreadyAdded = false;
		AccessoryTypeAttachingPriority attachingPriority = null;
		for (int j = 0; j < attachingPriorities.Length; j++) {
			var attachingPriorityAux = attachingPriorities [j];
			if (attachingPriorityAux.accessoryType == accessoryType) {
				attachingPriority = attachingPriorityAux;
				break;
			}
		}
		// With no priority entry for the type, the result stays all nulls.
		if (attachingPriority != null) {
			int colliderIndex = 0;
			// Example: colliders a (type X) and b (type Y) with priorities Y, Hair give b,
			// hairCollider, a. Listed types come in priority order, then unlisted colliders in
			// their original order, then hair if it was not listed.
			for (int i = 0; i < attachingPriority.higherToLowerPriority.Length; i++) {
				var priorityType = attachingPriority.higherToLowerPriority [i];
				if (priorityType == BodyCollider.BodyColliderType.Hair) {
					prioritizedColliders [colliderIndex] = hairCollider;
					hairColliderAlreadyAdded = true;
					colliderIndex++;
				} else {
					for (int k = 0; k < colliders.Length; k++) {
						if (colliders [k].colliderType == priorityType) {
							alreadyAdded [k] = true;
							prioritizedColliders [colliderIndex] = colliders [k];
							colliderIndex++;
						}
					}
				}
			}
			for (int j = 0; j < alreadyAdded.Length; j++) {
				if (!alreadyAdded [j]) {
					prioritizedColliders [colliderIndex] = colliders [j];
					colliderIndex++;
				}
			}
			if (!hairColliderAlreadyAdded) {
				prioritizedColliders [colliderIndex] = hairCollider;
			}
		}
		return prioritizedColliders;
	}

	public void Update ()
	{
		// Unparenting is deferred to Update and runs before falling starts; Unsetup drops its list.
		if (_accessoriesToUnparent != null && _accessoriesToUnparent.Count > 0) {
			for (int i = 0; i < _accessoriesToUnparent.Count; i++) {
				Accessory accessory = _accessoriesToUnparent [i];
				if (accessory != null) {
					accessory.transform.parent = null;
				}
			}
			_accessoriesToUnparent.Clear ();
		}

		if (_multithreadingAccesoryList.Count > 0) {
			// Copying and clearing first leaves the queue empty before the falls are created.
			List<Accessory> accessories = new List<Accessory> (_multithreadingAccesoryList);
			_multithreadingAccesoryList.Clear ();

			for (int i = 0; i < accessories.Count; i++) {
				_fallingAccessories.Add (new AccessoryFalling (accessories [i]));
			}
		}

		// Finished falls are collected and removed afterwards, so the list is not changed while it
		// is walked.
		for (int i = 0; i < _fallingAccessories.Count; i++) {
			AccessoryFalling falling = _fallingAccessories [i];
			if (falling.Update ()) {
				_finishedFalling.Add (falling);
			}
		}

		if (_finishedFalling.Count > 0) {
			for (int i = 0; i < _finishedFalling.Count; i++) {
				var f = _finishedFalling [i];
				_fallingAccessories.Remove (f);
				FreeAccessory (f.accessory);
			}
			_finishedFalling.Clear ();
		}
	}

	public void FreeAccessory (Accessory accessory)
	{
		if (accessory != null) {
			accessory.insideBox = false;
			accessory.falling = false;
			GameObject.Destroy (accessory.gameObject);
		}
	}

	public Accessory InstantiateAccessory (Accessory accessoryPrefab)
	{
		var newAccessory = Utils.InstantiateAndParent<Accessory> (accessoryPrefab, _trans);
		newAccessory.accessoryPrefab = accessoryPrefab;
		return newAccessory;
	}
}
