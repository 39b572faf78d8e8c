using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The items box of an Accessories station tray button (AccessoriesPlacer, ClothChanger). While its
/// tool is selected the accessories of the selector's content rest in the box, one a slot; a press
/// on one takes a new instance of its prefab out, for the accessory manager to place.
/// </summary>
public class ToolItemsBox : Tool
{
	public AppContentSelector accessoriesSelector;
	public Transform[] slots;

	private List<Accessory> _items = new List<Accessory>();

	public override void Select()
	{
		// Selected again while open, the box keeps its items.
		if (_items.Count == 0) {
			Accessory[] accessories = accessoriesSelector.content<AccessoriesListContent>().accessories;
			for (int i = 0; i < accessories.Length; i++) {
				Accessory item = Game.Instance.accessoryManager.InstantiateAccessory(accessories[i]);
				item.transform.position = slots[i].position;
				item.insideBox = true;
				_items.Add(item);
			}
		}
		base.Select();
	}

	public override void Deselect()
	{
		base.Deselect();
		for (int i = 0; i < _items.Count; i++) {
			Game.Instance.accessoryManager.FreeAccessory(_items[i]);
		}
		_items.Clear();
	}

	/// <summary>
	/// The manager's own pick skips items inside the box, so a press on one comes down to the tool.
	/// </summary>
	public override void ActionStart(STTouch touch, float deltaTime)
	{
		RaycastHit hit;
		if (Physics.Raycast(touch.ToRay(), out hit, 100, 1 << LayerMask.NameToLayer("Accessory"))) {
			Accessory item = hit.collider.GetComponent<Accessory>();
			if (item.insideBox) {
				Accessory accessory = Game.Instance.accessoryManager.InstantiateAccessory(item.accessoryPrefab);
				accessory.startinScale = accessory.transform.localScale;
				accessory.transform.position = item.transform.position;
				Game.Instance.accessoryManager.StartPlacing(accessory, touch);
			}
		}
	}

	public override void Action(ToolAction action)
	{
	}
}
