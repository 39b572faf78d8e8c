/*
 * Keeps the list of hair paint gradients and publishes the active one to SharedGameState. Setup
 * pushes the gradient at selectedColorPaintIndex, and SelectColor replaces it with any gradient
 * passed in.
 */
using UnityEngine;

[System.Serializable]
public class ColorManager : SubComponent
{
	// Stores colors of hair
	[System.Serializable]
	public class ColorPaint
	{
		public string name = "NAME_OF_COLOR";
		public Gradient rootToTipGradient;
	}

	public ColorPaint[] colorPaints;

	/// <summary>
	/// NonSerialized, so it is 0 after each load and Setup starts with the first paint; colorPaints
	/// must therefore hold at least one entry.
	/// </summary>
	[System.NonSerialized]
	public int selectedColorPaintIndex;
	public ColorPaint selectedColor { get { return colorPaints[selectedColorPaintIndex]; } }

	public override void Setup()
	{
		SharedGameState.Instance.activeColorGradient = selectedColor.rootToTipGradient;
	}

	public void SelectColor(Gradient gradient)
	{
		SharedGameState.Instance.activeColorGradient = gradient;
	}
}
