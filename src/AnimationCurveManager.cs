/*
 * Holds inspector-tuned animation curves, grouped by feature, that other code reads through the
 * static Instance accessor. Instance returns the curveManager field of the Game root if one
 * exists, else that of the MainMenuManager root, else null. Comb hair curves are kept as a named
 * array, and currentCombHairCurve returns the entry picked by a runtime-only index.
 */
using UnityEngine;

public class AnimationCurveManager : MasterBehaviour
{
	[Header("Bands")]
	public AnimationCurve bandSnapStartCurve;
	public AnimationCurve bandSnapEndCurve;

	[Header("Braids")]
	public AnimationCurve braidSnapStartCurve;
	public AnimationCurve braidDistanceMoveCurve;
	public AnimationCurve braidUVRemap;

	[Header("Hair cut off")]
	public AnimationCurve hairCutOffFallCurve;

	[Header("Grow animation")]
	public AnimationCurve growAnimateWidthCurve;
	public AnimationCurve growAnimateComplexWidthCurve;
	public AnimationCurve growAnimateLengthCurve;

	[Header("Spray coloring")]
    public AnimationCurve sprayColorAffectanceCurve;
    public AnimationCurve colorInCansTransferenceCurve;
	public AnimationCurve colorInCanFadeInAfterTouchMoveCurve;
	public AnimationCurve colorIndicatorOnTouchStartCurve;
	public AnimationCurve colorIndicatorOnTouchMoveCurve;
	public AnimationCurve colorIndicatorOnTouchEndCurve;
	public AnimationCurve colorIndicatorMoveAcceleration;

	[Header("Hair transitions")]
	public AnimationCurve hairWidthChangeCurve;
	
	[Header("Accessories")]
	public AnimationCurve accessoryAppearCurve;
	public AnimationCurve accessoryGrabCurve;
	public AnimationCurve accessoryPlaceCurve;
    public AnimationCurve accessoryPlaceScaleCurve;
	public AnimationCurve accessoryFallOffCurve;

	[Header("Cloth")]
	public AnimationCurve clothPlaceRotationCurve;
	public AnimationCurve clothOnCharacterScaleCurve;
	public AnimationCurve clothPlacedAnimationCurve;
	
    [Header("Chair")]
    public AnimationCurve raiseChair;
    public AnimationCurve lowerChair;
    public AnimationCurve moveChair;

	[Header("Lights")]
	public AnimationCurve lightOffset;
	public AnimationCurve hairHighlightOffset;

	[Header("Dots")]
	public AnimationCurve dotStartDrag;
	public AnimationCurve dotEndDrag;
	public AnimationCurve dotsAppear;
	public AnimationCurve dotsGroupAppear;
	public AnimationCurve movingDotAppear;

	[Header("Enter salon")]
	public AnimationCurve enterSalonCameraPan;

	[Header("Particles touch lerp")]
	public AnimationCurve touchLerpCurve;

	/// <summary>
	/// Serializable so each entry of combHairCurves can be edited in the inspector as a name, a
	/// curve and a length that defaults to 1.
	/// </summary>
	[System.Serializable]
	public class CombHairCurve
	{
		public string name;
		public AnimationCurve curve;
		public float length = 1.0f;
	}

	public CombHairCurve[] combHairCurves;

	/// <summary>
	/// NonSerialized, so it starts at 0 on every load. currentCombHairCurve indexes combHairCurves
	/// with it, so it must stay below the array length or the getter throws.
	/// </summary>
	[System.NonSerialized]
	public int currentCombHairCurveIndex = 0;
	public CombHairCurve currentCombHairCurve 
	{
		get
		{
			return combHairCurves[currentCombHairCurveIndex];
		}
	}

	/// <summary>
	/// Game is checked first, so when both roots exist the salon's curves win over the menu's.
	/// </summary>
	public static AnimationCurveManager Instance {
		get {
			if(null!=RootBehaviour<Game>.Instance)
			{
				return RootBehaviour<Game>.Instance.curveManager;
			}
			if(null!=RootBehaviour<MainMenuManager>.Instance)
			{
				return RootBehaviour<MainMenuManager>.Instance.curveManager;
			}
			return null;
		}
	}
}
