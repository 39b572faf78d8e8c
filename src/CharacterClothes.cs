using System;
using UnityEngine;

/// <summary>
/// The cloth a character wears. A cloth dragged over the body's drop area can be placed; the worn
/// cloth shows on the body meshes of its type, drawn with its material.
/// </summary>
[Serializable]
public class CharacterClothes
{
	/// <summary>
	/// The body area a dragged cloth is dropped on.
	/// </summary>
	public Collider dropArea;

	/// <summary>
	/// The body's cloth meshes for each cloth type; only the worn type's are shown.
	/// </summary>
	public ClothTypeToMeshData[] bodyMeshes;

	[NonSerialized]
	Character _character;
	[NonSerialized]
	ClothAccessory _cloth;

	/// <summary>
	/// Starts with no cloth worn.
	/// </summary>
	public void Init(Character character)
	{
		_character = character;
		Wear(null);
	}

	/// <summary>
	/// A dropped cloth is placed only over the drop area; the character reacts to it. The cloth
	/// then animates onto the body and puts itself on (ClothAccessory).
	/// </summary>
	public bool TryPlaceCloth(ClothAccessory cloth)
	{
		if (cloth == null || !ClothOverDroppableArea(cloth)) {
			return false;
		}
		cloth.placed = true;
		_character.characterAnimation.ClothReactionExpression();
		return true;
	}

	/// <summary>
	/// The worn cloth, or null.
	/// </summary>
	public ClothAccessory GetCloth()
	{
		return _cloth;
	}

	/// <summary>
	/// Whether the cloth's position lies over the drop area on screen; depth does not count.
	/// </summary>
	public bool ClothOverDroppableArea(ClothAccessory cloth)
	{
		Bounds bounds = dropArea.bounds;
		Vector3 position = cloth.transform.position;
		position.z = bounds.center.z;
		return bounds.Contains(position);
	}

	/// <summary>
	/// Shows the cloth on the body: the meshes of its type take its material and the others hide.
	/// Null takes the worn cloth off.
	/// </summary>
	public void Wear(ClothAccessory cloth)
	{
		_cloth = cloth;
		for (int i = 0; i < bodyMeshes.Length; i++) {
			bool worn = cloth != null && bodyMeshes[i].clothType == cloth.clothType;
			MeshRenderer[] renderers = bodyMeshes[i].meshRenderer;
			for (int j = 0; j < renderers.Length; j++) {
				renderers[j].gameObject.SetActive(worn);
				if (worn) {
					renderers[j].sharedMaterial = cloth.clothMaterial;
				}
			}
		}
	}
}
