/*
 * Places a number of HairInfo placer objects as children spread along a spline and copies this
 * component's hair settings onto each. GenerateHairRoots replaces the children and then calls
 * UpdateHairRoots to reposition them, and UpdateHairRoots regenerates whenever the child count no
 * longer matches rootAmount. Width and scatter both draw from one seeded System.Random handed to
 * rootModifier, so the same seed gives the same layout. The component also runs in edit mode,
 * which is why destruction uses DestroyImmediate outside play mode.
 */
using UnityEngine;
using PlaygroundSplines;

[ExecuteInEditMode]
public class HairRoots : MasterBehaviour
{
  public int hairColorVariance = 40;
  public PlaygroundSpline spline;
  public HairInfo hairBasePrefab;
  public RootModifier rootModifier;
  public HairLocationEnum hairLocation;
  public Gradient rootToTipGradient;
  public Color32 rootColor;
  public bool isBackHair;
  public bool isInnerHair;
  [Range(1f, 100f)]
  public int rootAmount = 10;
  public int randomSeed = 0;
  public float maxLength = 1f;
  public HairInfo[] hairRoots;
  private System.Random _random;

  public void GenerateHairRoots()
  {
    rootAmount = Mathf.Clamp(rootAmount, 1, 100);
    if (hairRoots != null && hairRoots.Length > 0)
      DestroyHairRoots();
    hairRoots = new HairInfo[rootAmount];
    for (var index = 0; index < hairRoots.Length; ++index)
    {
      var gameObject = Instantiate(hairBasePrefab.gameObject);
      hairRoots[index] = gameObject.GetComponent<HairInfo>();
      gameObject.transform.parent = transform;
      gameObject.name = "HairRootPlacer_" + index;
    }

    UpdateHairRoots();
  }

  public void UpdateHairRoots()
  {
    var hasSpline = spline != null;
    randomSeed = Mathf.Clamp(randomSeed, 0, 100);
    // A fresh generator per call restarts the sequence. Draws happen per root in index order,
    // scatter before width, so changing that order changes the layout.
    _random = new System.Random(randomSeed);
    rootModifier.SetRandom(ref _random);
    // After GenerateHairRoots the counts match, so the nested UpdateHairRoots call takes the else
    // branch instead of regenerating again.
    if (!CanUpdateHairRoots() || rootAmount != hairRoots.Length)
    {
      GenerateHairRoots();
    }
    else
    {
      if (hasSpline)
        spline.UpdateSpline(false);
      var applyScatter = rootModifier.applyScatter && rootModifier.scatterAmount != Vector2.zero && hasSpline;
      for (var index = 0; index < hairRoots.Length; ++index)
      {
        var hairInfo = hairRoots[index];
        var position = !hasSpline ? transform.position : RootPositionOnSpline(index);
        var rotation = !hasSpline ? transform.rotation : RootRotationOnSpline(index);
        if (applyScatter)
        {
          // Scatter pushes the root along its rotated up axis.
          position += rotation * Vector3.up * RootScatterOnSpline(index);
        }

        var hairTransform = hairInfo.transform;
        hairTransform.position = position;
        hairTransform.rotation = rotation;
        // Only the x scale is set, from the width curve at the root's spline position times a
        // random factor.
        hairTransform.localScale = new Vector3(rootModifier.EvaluateWidth(IndexToTime(index)), hairTransform.localScale.y, hairTransform.localScale.z);
        hairInfo.hairLocation = hairLocation;
        hairInfo.hairVariance = hairColorVariance;
        hairInfo.rootToTipGradient = rootToTipGradient;
        hairInfo.rootColor = rootColor;
        hairInfo.isBackHair = isBackHair;
        hairInfo.isInnerHair = isInnerHair;
        hairInfo.thisGameObject = hairInfo.gameObject;
        hairInfo.thisRenderer = hairInfo.GetComponent<Renderer>();
      }
    }
  }

  public void DestroyHairRoots()
  {
    if (hairRoots == null || hairRoots.Length == 0)
      return;
    // Destroy is deferred in play mode. The array itself is not cleared, so callers replace it.
    if (Application.isPlaying)
    {
      foreach (var hairRoot in hairRoots)
        Destroy(hairRoot.gameObject);
    }
    else
    {
      foreach (var hairRoot in hairRoots)
        DestroyImmediate(hairRoot.gameObject);
    }
  }

  public bool CanUpdateHairRoots()
  {
    return hairRoots != null && hairRoots.Length > 0;
  }

  private Vector3 RootPositionOnSpline(int index)
  {
    var t = IndexToTime(index);
    return spline.GetPoint(t);
  }

  private Quaternion RootRotationOnSpline(int index)
  {
    var offsetRotation = Quaternion.Euler(rootModifier.eulerRotationOffset);
    if (rootModifier.rotationModifierType == RootModifierType.SplineVelocity)
      return Quaternion.LookRotation(spline.GetVelocity(IndexToTime(index)), rootModifier.rootUp) * offsetRotation;
    // Without SplineVelocity, only the offset is returned, ignoring both the spline and this
    // transform.
    return offsetRotation;
  }

  private float RootScatterOnSpline(int index)
  {
    if (rootModifier.scatterModifierType == RootScatterType.RandomSeed)
      return rootModifier.Random(rootModifier.scatterAmount.x, rootModifier.scatterAmount.y) * rootModifier.splineScatterMultiplier.Evaluate(IndexToTime(index));
    // Non-random scatter alternates: odd roots take scatterAmount.x and even roots take
    // scatterAmount.y, each scaled by the curve at that root.
    return (index % 2 != 0 ? rootModifier.scatterAmount.x : rootModifier.scatterAmount.y) * rootModifier.splineScatterMultiplier.Evaluate(IndexToTime(index));
  }

  private float IndexToTime(int index)
  {
    // Spreads roots evenly from 0 to 1, capped at 0.999: with 5 roots, index 2 gives 0.5 and index
    // 4 gives 0.999.
    return Mathf.Min(index * 1f / (rootAmount - 1), 0.999f);
  }
}
