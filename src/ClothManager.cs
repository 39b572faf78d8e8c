/*
 * Creates and frees the draggable cloth objects that follow cloth accessories, and holds the
 * material and inertia scale those objects read.
 */
using UnityEngine;

public class ClothManager : MonoBehaviour {

	public DraggableCloth draggableClothPrefab;
	public Material wooblyClothMaterial;

	private Transform _trans;
	public Vector4 innertiaScale = Vector4.one;

	/// <summary>
	/// The parent transform is only stored in play mode; GetClothGOFromClothAccessory parents new
	/// cloths under it, so Init should run first.
	/// </summary>
	public void Init ( Transform trans )
	{
		if( Application.isPlaying )
		{
			_trans = trans;
		}
	}

	public GameObject GetClothGOFromClothAccessory ( ClothAccessory cloth )
	{
		DraggableCloth draggableCloth = Utils.InstantiateAndParent<DraggableCloth>( draggableClothPrefab, _trans );
		draggableCloth.Setup( cloth );
		return draggableCloth.gameObject;
	}

	public void FreeGlothGO( GameObject clothGO )
	{
		Destroy( clothGO );
	}
}
