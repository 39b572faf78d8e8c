using System;
using UnityEngine;

/// <summary>
/// A cloth to put on the character. In the salon a draggable cloth from ClothManager draws it and
/// follows it. Once placed on the body it animates on for the length of the curve manager's
/// clothPlacedAnimationCurve, then puts itself on and is freed.
/// </summary>
public class ClothAccessory : Accessory
{
	public ClothType clothType;
	public Material clothMaterial;

	[NonSerialized]
	public bool animatingAttachmentToBody;
	/// <summary>
	/// The placed curve's value while animating onto the body; DraggableCloth bends the cloth by it.
	/// </summary>
	[NonSerialized]
	public float attachmentAnimationLerp;

	[NonSerialized]
	GameObject _clothGO;
	[NonSerialized]
	float _attachmentStartTime;

	public new void Start()
	{
		base.Start();
		if (Game.Instance != null) {
			_clothGO = Game.Instance.clothManager.GetClothGOFromClothAccessory(this);
		}
	}

	/// <summary>
	/// Puts this cloth on the character. An instance made from a prefab puts its prefab on, so the
	/// worn cloth outlives the instance.
	/// </summary>
	public void Set(Character character)
	{
		ClothAccessory cloth = this;
		if (accessoryPrefab != null) {
			cloth = (ClothAccessory)accessoryPrefab;
		}
		character.characterClothes.Wear(cloth);
	}

	public override void OnAccessoryAttached()
	{
		animatingAttachmentToBody = true;
		attachmentAnimationLerp = 0f;
		_attachmentStartTime = Time.time;
	}

	void Update()
	{
		if (!animatingAttachmentToBody) {
			return;
		}
		// Picked up again before it was on: the animation stops.
		if (!placed) {
			animatingAttachmentToBody = false;
			attachmentAnimationLerp = 0f;
			return;
		}
		AnimationCurve curve = Game.Instance.curveManager.clothPlacedAnimationCurve;
		float time = Time.time - _attachmentStartTime;
		attachmentAnimationLerp = curve.Evaluate(time);
		if (time >= curve.keys[curve.length - 1].time) {
			animatingAttachmentToBody = false;
			AccessoryManager accessoryManager = Game.Instance.accessoryManager;
			Set(accessoryManager.character);
			accessoryManager.FreeAccessory(this);
		}
	}

	void OnDestroy()
	{
		if (_clothGO != null) {
			Game.Instance.clothManager.FreeGlothGO(_clothGO);
		}
	}
}
