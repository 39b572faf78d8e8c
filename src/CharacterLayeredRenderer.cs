using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One render layer in front of the character. order is its place in the stack, 0 at the bottom,
/// and renderZOffset the world z its items are drawn at; subLayerItems counts the items that
/// share it.
/// </summary>
public class LayerOrder
{
	public int order;
	public float renderZOffset;
	public int subLayerItems;
}

/// <summary>
/// Stacks the render layers handed to placed accessories and attached particles, so each newer
/// item draws in front of the older ones.
/// </summary>
[Serializable]
public class CharacterLayeredRenderer
{
	/// <summary>
	/// The order a freed layer is left with. It is no stack index, so a holder comparing it with
	/// the top index always asks for a new layer.
	/// </summary>
	const int freedOrder = int.MinValue;

	[NonSerialized]
	Character _character;
	[NonSerialized]
	List<LayerOrder> _layers = new List<LayerOrder>();

	public void Init(Character character)
	{
		_character = character;
		_layers = new List<LayerOrder>();
	}

	/// <summary>
	/// Puts a new layer on top of the stack.
	/// </summary>
	public LayerOrder GetLayerOrder()
	{
		LayerOrder layerOrder = new LayerOrder();
		layerOrder.order = _layers.Count;
		_layers.Add(layerOrder);
		layerOrder.renderZOffset = LayerZ(layerOrder.order);
		return layerOrder;
	}

	/// <summary>
	/// Takes the layer out of the stack; the layers above it move down one place. A null or an
	/// already freed layer changes nothing.
	/// </summary>
	public void FreeLayerOrder(LayerOrder layerOrder)
	{
		if (layerOrder == null || !_layers.Remove(layerOrder)) {
			return;
		}
		layerOrder.order = freedOrder;
		for (int i = 0; i < _layers.Count; i++) {
			_layers[i].order = i;
		}
	}

	/// <summary>
	/// The number of layers in use; the top one's order is one less.
	/// </summary>
	public int GetTopLayerCount()
	{
		return _layers.Count;
	}

	/// <summary>
	/// Refreshes the depth of every live layer from the character's current position, so items
	/// follow the character and close up when a layer below them was freed.
	/// </summary>
	public void UpdateLayerOrder()
	{
		for (int i = 0; i < _layers.Count; i++) {
			_layers[i].order = i;
			_layers[i].renderZOffset = LayerZ(i);
		}
	}

	/// <summary>
	/// Layer 0 lies on the accessory plane in front of the character, and each layer one
	/// per-accessory step nearer the camera, as AccessoryManager.draggingPlaneZ expects.
	/// </summary>
	float LayerZ(int order)
	{
		AccessoryManager accessoryManager = AccessoryManager.Instance;
		return _character.transform.position.z + accessoryManager.accessoriesPlaneZOffset + order * accessoryManager.perAccessoryZ;
	}
}
