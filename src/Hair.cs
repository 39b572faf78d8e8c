/*
 * Simulates and draws one strand of hair as a short chain of 2D control points p, which ResetHair
 * lays out from the origin and a CustomLineRenderer draws. InstallInTarget must run first, because
 * it sets the type manager that the hairType setter queries and the type data that Start and most
 * methods read; InitialCalculations then lays the strand out. Each frame, UpdateHair applies
 * growth, a bounce or the fall-back after a touch, and UpdatePositions flags the strand dirty.
 * UpdateMesh then evaluates the control points at every renderer point with a Lagrange polynomial.
 * Cuts, attached particles and pop transitions queue work that EffectsUpdate plays later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using Unity.IL2CPP.CompilerServices;

[Serializable]
public class Hair : MonoBehaviour
{
	public CustomLineRenderer customLineRenderer;
	[NonSerialized]
	public int hairPointsCount = 4;

	[NonSerialized]
	public float minLengthToRootPainted = Mathf.Infinity;
	public List<HairAttachedParticle> attachedParticles = new List<HairAttachedParticle> (8);
	public List<Accessory> accessories = new List<Accessory>();

	private HairTypeManager _hairTypeManager;
	[NonSerialized] 
	public Character character;
	public int lengthOfLineRenderer;
	public int hairId;
	public float length;
	private float _originalLength;

	private HairType _originalHairType;
	private float _originalHairTypeFactor;

	// Used to change the hair type at runtime
	private HairTypeEnum _hairType;
	private HairType _hairTypeData;
	private HairTypeEnum _prevHairType;

	private HairTypeEnum _targetHairType;
	private HairType _targetHairTypeData;

	public float hairTypeFactor;
	private float _zpos;
	public float wetFactor;
	public float shampooFactor;
	public float shaveFactor;

	public float baseWidth;
	public float width;

	public bool isShaved;
	public bool isPainted;
	private int _goDownTotalFrames;
	public bool wasGrabbedLastFrame;
	public float grabbedTime;

	public bool isBackHair;
	/// <summary>
	/// Control points in local space. ResetHair spaces them 0.25 * length apart, which is the
	/// segment length LimitLength caps at and EnsureMinimumLength pulls back toward.
	/// </summary>
	public Vector2[] p;
	public Vector2[] lerpedP;
	/// <summary>
	/// Per-point touch offsets that GoDownStraight turns into lift and damps by 0.8 on each call.
	/// </summary>
	public Vector2[] deltaP;

	private bool _hiddenHairMesh;
	public Vector2 pushDirec;
	public bool pulling;
	public NeighborInfo leftHairInfo, rightHairInfo;
	public bool neighbourHairUpdate = false;

	public HairColor hairColor;

	public float maxLength;
	private GameObject _particleObject;
	private GameObject _dropParticleObject;
	/// <summary>
	/// Starting at negative infinity makes the elapsed time infinite, so no pop animation runs
	/// until StartPopTransition sets a real start.
	/// </summary>
	private float _popAnimationStartTime = Mathf.NegativeInfinity;
	public float hairGrowStartAnimationTime = -1;
	public SafeTransform trans = new SafeTransform();
	public System.Random rand = new System.Random();
	/// <summary>
	/// Shared by every strand, so consecutive pops across the head climb in pitch instead of each
	/// strand starting over.
	/// </summary>
	private static float popCrescendoPitch = 0f;

	[Il2CppSetOption (Option.NullChecks, false)]
	[Il2CppSetOption (Option.ArrayBoundsChecks, false)]
	[Il2CppSetOption (Option.DivideByZeroChecks, false)]
	public void UpdatePositions ()
	{
		// Only the visibility change does work here. Hiding collapses the vertices once, and
		// showing marks the strand dirty for three frames; positions themselves are computed by
		// UpdateMesh.
		if (customLineRenderer.isInvisible) {
			if (!_hiddenHairMesh) {
				_hiddenHairMesh = true;
				// Front and back strands pass the same magnitude with opposite sign.
				customLineRenderer.HideVerts ((!isBackHair) ? 42 : -42);
				dirtyFrames = -1;
				hairIsDirty = false;
				forceRasterisation = true;
				var points = customLineRenderer.points;
				for (int i = 0; i < points.Length; i++) {
					// Flattens depth so hidden points keep no leftover z offset.
					points [i].position.z = 0;
				}
			}
			return;
		} else {
			_hiddenHairMesh = false;
			hairIsDirty = true;
			dirtyFrames = 3;
		}
	}

	[Il2CppSetOption (Option.ArrayBoundsChecks, false)]
	[Il2CppSetOption (Option.NullChecks, false)]
	[Il2CppSetOption (Option.DivideByZeroChecks, false)]
	public void UpdateMesh ()
	{
		float sum = 0;
		// Parameter step per renderer point. With 10 points each step advances the curve parameter
		// by 0.1.
		float lastValue = 1f / lengthOfLineRenderer;
		var head = p [1].normalized;
		if (!isBackHair) {
			// A root direction pointing straight up (head.y = 1) gives 0, so the plain root colour
			// is used; pointing straight down gives 1, the full first-vertex colour.
			float factor = (-head.y + 1f) * 0.5f;
			UpdateRootColor (factor);
		} else {
			UpdateRootColor (1f); //always keep colored
		}

		// The whole strand is shifted against its root direction by this offset: half for beards,
		// not at all for mustaches.
		Vector2 shadowOffset = head * 0.04f;
		if (isBeard) {
			shadowOffset = shadowOffset * 0.5f;
		} else if (isMustache) {
			shadowOffset = shadowOffset * 0.0f;
		}

		float depthFactor = 0.0011f;
		if (isShaved) {
			depthFactor = 0;
			if (isMustache) {
				lastValue *= 0.5f;
			}
		}

		var currentPos = new Vector3 (0, 0, 0);
		for (int j = 0; j < lengthOfLineRenderer; j++) {
			currentPos.x = 0;
			currentPos.y = 0;
			if (j > 0) {
				// The first point after the root sits a fixed 0.04 units along the hair instead of
				// 1/lengthOfLineRenderer. For length 2 that is parameter 0.02, and later points
				// step on from there.
				if (!isShaved && j < 2) {
					sum = (float)j * 0.04f / length;
				}
				int count = hairPointsCount;
				float lastDist = 0;
				// Nodes sit at u * step in [0, 1]. With 4 points they are 0, 1/3, 2/3 and 1, and
				// control point i belongs to node i * step.
				float step = 1f / (count - 1f);
				float dist = step;
				for (int i = 1; i < count; i++) {
					float dest = 1f;
					Vector2 currP = p [i];
					// p[0] and any control point exactly at the origin add nothing, so the root
					// contributes no term.
					if (currP.x != 0 || currP.y != 0) {
						for (int u = 0; u < count; u++) {
							if (i != u) {
								// lastDist walks the nodes as u * step, so the product is the
								// Lagrange basis weight of point i at parameter sum. At sum = 1/3
								// with 4 points, the weight is 1 for p[1] and 0 for the others.
								float numerator = (sum - lastDist);
								float denom = (dist - lastDist);
								dest = dest * (numerator) / (denom);
							}
							if (dest == 0) {
								// Once a factor is zero the product stays zero, so the remaining
								// nodes are skipped.
								break;
							}
							lastDist += step;
						}
						lastDist = 0;

						currentPos.x += currP.x * dest;
						currentPos.y += currP.y * dest;
					}
					dist += step;
				}
			}
			currentPos.x -= shadowOffset.x;
			currentPos.y -= shadowOffset.y;
			currentPos.z = j * depthFactor * length;

			if (hairType == HairTypeEnum.Braid) {
				// Lerp clamps its factor, so braid depth is unscaled for the first 20% of points
				// and rises toward 1.5. With 10 points, j = 2 keeps 1.0 and j = 9 gives 1.4375.
				currentPos.z = currentPos.z * Mathf.Lerp (1f, 1.5f, (j - lengthOfLineRenderer * 0.2f) / (lengthOfLineRenderer * 0.8f));
			}
			customLineRenderer.points [j].position = currentPos;
			sum += lastValue;
		}
		hairIsDirty = false;
	}

	private static Color32 _blackColor32 = new Color32 (0, 0, 0, 255);
	public void UpdateRootColor (float factor)
	{
		if (!isShaved) {
			// Blends from the root colour toward the colour already stored at the strand's first
			// vertex. Wet hair is then pulled toward black by wetFactor.
			Color32 color = Color32.LerpUnclamped (hairColor.rootColor, customLineRenderer.hairRenderer.colors [customLineRenderer.indexOffset], factor);
			if (wetFactor > 0) {
				color = Color32.LerpUnclamped (color, _blackColor32, wetFactor);
			}
			customLineRenderer.SetRootColor(color);
		}
	}

	public void UpdateHairTypeBasedOnCut ()
	{
		forceRasterisation = true;
		if (_hairTypeData.hairType == HairTypeEnum.Braid) {
			// if it's a braid, when it cuts it should pop out
			StartPopTransition(false);
			// The hairType setter stores Braid as the new previous type.
			hairType = _prevHairType;
			if (hairType == HairTypeEnum.Straight) {
				// turn into straight right away
				hairTypeFactor = 0;
			} else {
				// uniqueRandom01 lies in [0.5, 1], so curl restarts between 0.55 and 0.6.
				hairTypeFactor = 0.5f + uniqueRandom01 * 0.1f;
			}
		}
	}

	public int goDownFramesLeft { 
		get;
		private set;
	}
	/// <summary>
	/// Assigning the total restarts the fall-back countdown that UpdateHair consumes one frame at a
	/// time.
	/// </summary>
	public int goDownTotalFrames {
		get { return _goDownTotalFrames; }
		set {
			goDownFramesLeft = value;
			_goDownTotalFrames = value;
		}
	}

	public EffectType effectType {
		// Reads the current type's data, so it changes when hairType changes.
		get { return _hairTypeData.hairCutEffectType; }
	}

	public void InstallInTarget (GameObject target, float _length, float width, Color32 rootColor, Gradient rootToTipGradient, float hairVariance, bool beard, bool mustache, bool isFacial, bool isInnerHair)
	{
		SetHairPoints(hairPointsCount);
		// Must be set before any hairType assignment below, because the setter looks the type data
		// up through it.
		_hairTypeManager = HairTypeManager.Instance;

		isBeard = beard;
		isMustache = mustache;
		this.isInnerHair = isInnerHair;

		lengthOfLineRenderer = SharedGameState.numberOfPointsPerHair;
		customLineRenderer.width = width;
		customLineRenderer.hairHighlightChannelFactor = (isMustache || isBeard) ? 0 : 1;

		// The existing comment gives the frame width. Each stubble variant is 8 frames wide, a
		// quarter of the atlas, so a mustache (factor 2) starts at U = 0.5.
		float frameWidth = 32/1024f; // 32 pixels in the original texture
		float atlasDivider = 8f;
		float stubbleTypeFactor;
		if (isMustache) {
			stubbleTypeFactor = 2;
		} else if (isBeard) {
			stubbleTypeFactor = 1;
		} else {
			// The hairType read here is whatever was set before this call, or the enum default on
			// a fresh strand.
			if (hairType == HairTypeEnum.Afro) {
				stubbleTypeFactor = 3;
			} else {
				stubbleTypeFactor = 0;
			}
		}
		customLineRenderer.stubbleTypeUVOffset = frameWidth * atlasDivider * stubbleTypeFactor;

		length = _length;
		maxLength = length;
		hairColor = new HairColor (rootColor, rootToTipGradient, hairVariance);
		baseWidth = width;
		this.width = width;
		// Range 0.5 to 1 makes the per-strand delays and width bumps derived from this value never
		// vanish.
		uniqueRandom01 = UnityEngine.Random.Range(0.5f, 1.0f); // avoid 0 to avoid lucky hair
 
		_randGoDown = UnityEngine.Random.Range(0.8f, 1f);
		// The first install always loads Straight data, since the setter also runs when no data is
		// cached.
		if (_hairTypeData == null) {
			hairType = HairTypeEnum.Straight;
		}
		locationType = (isMustache || isBeard) ? HairLocationType.FacialHair : HairLocationType.HeadHair;
	}

	public void InitialCalculations ()
	{
		// Order matters: lay the strand out straight, clamp segment lengths, then flag it dirty
		// and derive sprite frame and width from the type.
		hairIsDirty = true;
		dirtyFrames = 1;
		ResetHair ();
		LimitLength (1);
		UpdatePositions ();


		UpdateVisualsBasedOnHairTypeFactor (false);
	}

	public void Start ()
	{
		// Snapshots length, type and curl so SetNaturalHair can restore them. A braid records the
		// type it was braided from.
		_originalLength = length;
		if (_hairTypeData.hairType == HairTypeEnum.Braid) {
			_originalHairType = _hairTypeManager.GetHairType (_prevHairType);
		} else {
			_originalHairType = _hairTypeData;
		}
		_originalHairTypeFactor = hairTypeFactor;
	}
	private int _lagrangeDegree = 4;

	public void SetLagrangeDegree (int degreeNum)
	{
		_lagrangeDegree = degreeNum;
	}

	public void SetHairPoints (int count)
	{
		hairPointsCount = count;
		Vector2[] prevP = p;
		float[] prevDistances = distances;
		p = new Vector2[count];
		deltaP = new Vector2[count];
		lerpedP = new Vector2[count];
		distances = new float[count];
		hairBandOriginalLocalPos = new Vector2[count];
		hairBandModifiedLocalPos = new Vector2[count];
		if (prevP != null) {
			// Resamples the old arrays onto the new count. Going from 4 to 8 points gives a factor
			// of 0.5, so point 3 takes the midpoint of old points 1 and 2, and the last old point
			// is reused when no next one exists.
			float percentageFactor = (float)prevP.Length/hairPointsCount;
			for (int i = 0; i < hairPointsCount; i++) {
				var percentage = (percentageFactor*i)%1;
				var floorIndex = Mathf.FloorToInt(percentageFactor*i);
				var nextIndex = floorIndex != prevP.Length -1 ? floorIndex +1 : floorIndex;
				p[i] = Vector2.Lerp (prevP[floorIndex], prevP[nextIndex], percentage);
				distances[i] = Mathf.Lerp(prevDistances[floorIndex], prevDistances[nextIndex], percentage);
			}
		}
		// ResetHair lays p out again as a straight line, so of the resampled data only distances
		// keep their interpolated values.
		ResetHair ();
	}

	public void UpdateAnimatedWidth (float sinusoidalFactor = 0)
	{
		customLineRenderer.animateSinusoidalGrowFactor = sinusoidalFactor;
	}

	private void DeanimateWidthUpdate ()
	{
		if (width != baseWidth) {
			// The step shrinks as the countdown runs. With 10 of 20 frames left, width moves at
			// most 0.5 toward baseWidth.
			width = Mathf.MoveTowards (width, baseWidth, (float)goDownFramesLeft / (float)_goDownTotalFrames);
			customLineRenderer.width = width;
		}
	}

	public float uniqueRandom01 = 0;
	private float _popAnimationDuration = 0;
	private AnimationCurve _popAnimationCurve;
	private bool _doPopSound;

	public float hairBandStartAnimationTime;
	public int hairBandClosestIndex;
	public Vector2[] hairBandOriginalLocalPos;
	public Vector2[] hairBandModifiedLocalPos;

	public void UpdateHair ()
	{
		// Only one motion runs per call, in priority order: growth first, then bounce, then the
		// fall-back after a touch.
		if (growFrame > 0) {
			length += 0.005f;
			growFrame--;
			EnsureMinimumLength ();
			UpdatePositions ();
		} else if (_bounceFrame > 0) {
			// The loop body runs once, for the last control point only. Frames 10 to 6 stretch the
			// last segment by 3% each and frames 5 to 1 shrink it by the same factor, so it ends
			// at its starting length.
			for (int i = hairPointsCount - 1; i > hairPointsCount - 2; i -= 1) {
				Vector2 dir = p [i] - p [i - 1];
				if (_bounceFrame > 5) {
					dir *= 1.03f;
				} else {
					dir /= 1.03f;
				}
				p [i] = p [i - 1] + dir;
			}
			_bounceFrame--;
			UpdatePositions ();
		} else if (goDownFramesLeft > 0) {
			goDownFramesLeft -= 1;
			GoDownUpdate ();
			LimitLength ();
			UpdatePositions ();
		}
	}

	[Il2CppSetOption (Option.ArrayBoundsChecks, false)]
	[Il2CppSetOption (Option.NullChecks, false)]
	[Il2CppSetOption (Option.DivideByZeroChecks, false)]
	public void LimitLength (float lengthMultiplier = 1)
	{
		float effectiveLength = length * lengthMultiplier;
		for (int i = 0; i < hairPointsCount - 1; i++) {
			float l = Vector2.Distance (p [i], p [i + 1]);
			if (l > 0.25f * effectiveLength) {
				// Pulls the next point back along the same direction so the segment is exactly
				// 0.25 * effectiveLength. Points beyond it are measured from the moved point in
				// the next iteration.
				p [i + 1] = p [i] + ((p [i + 1] - p [i]) * 0.25f * effectiveLength / l);
			}	
			if (hairType == HairTypeEnum.Afro && i >= 2) {
				if (l < 0.2f * effectiveLength) {
					// stretchFactor is 0 at 20% of maxLength and 1 at 40%. Lerp clamps it, so short afro
					// segments are left alone below 20% and fully stretched to 0.2 of the length
					// from 40% on.
					float stretchFactor = (length - maxLength * 0.2f) / (maxLength * 0.2f);
					// For example, a segment at 0.1 of the effective length with stretchFactor 0.5
					// is scaled by Lerp(1, 2, 0.5) = 1.5, to 0.15 of it.
					p [i + 1] = p [i] + ((p [i + 1] - p [i]) * Mathf.Lerp (1, 0.2f * effectiveLength / l, stretchFactor));

				}
			}
		}
	}

	private float _randGoDown;

	public void PlayParticleSystemAtPosition (Vector3 position)
	{
	}

	private IEnumerator RemoveParticleSystem ()
	{
		yield return new WaitForSeconds(0.8f);
		if (_particleObject != null && _particleObject.active) {
			_particleObject.SetActive (false);
			GameObject.Destroy(_particleObject);
			_particleObject = null;
		}
	}

	public void PlayShampooParticle ()
	{
		// Emits one bubble at the first shampoo particle found. Back hair and strands without
		// particles emit nothing.
		if (attachedParticles.Count == 0 || isBackHair) {
			return;
		}
		for (int i = 0; i < attachedParticles.Count; i++) {
			HairAttachedParticle attPart = attachedParticles [i];
			if (attPart.type == HairAttachedParticleType.Shampoo) {
				RootBehaviour<Game>.Instance.particleEffectsManager.Emit(EffectType.ShampooBubble, attPart.position, 1);
				break;
			}
		}
	}

	public void UpdateWetParticle ()
	{
		// Emits only while no drop object is held. Long hair drips from 70% along its points and
		// short hair from the tip, so with 10 points that is index 7 or index 9.
		if (wetFactor > 0.35f && _dropParticleObject == null && !isBackHair) {
			int pointIndex;
			if (length > 1.5f) {
				pointIndex = (int)(lengthOfLineRenderer * 0.7f);
			} else {
				pointIndex = lengthOfLineRenderer - 1;
			}
			Vector3 worldPos = customLineRenderer.transform.TransformPoint(customLineRenderer.points[pointIndex].position);
			RootBehaviour<Game>.Instance.particleEffectsManager.Emit(EffectType.HairDripping, worldPos, 1);
		}
	}

	public int growFrame;
	public float[] distances;

	public void ResetHair ()
	{
		for (int i = 0; i < hairPointsCount; i++) {
			// The tip lands at (count - 1) / count of the length. With 4 points and length 2, the
			// points are at y = 0, 0.5, 1 and 1.5.
			p [i] = new Vector2 (0, ((float)i / (float)(hairPointsCount)) * length);
		}
	}

	public void SetNaturalHair ()
	{
		if (customLineRenderer != null && hairColor != null) {
			isPainted = false;
			minLengthToRootPainted = Mathf.Infinity;
			// Clears paint and regrows colours against the length recorded in Start. It passes 1
			// where UpdateColorDuetoGrow passes Game.deltaTime * 10.
			customLineRenderer.RemapColorGrowthAtPercentage (length / _originalLength, hairColor.meshColors, 1f);
		}
		hairType = _originalHairType.hairType;
		hairTypeFactor = _originalHairTypeFactor;
	}

	public void UpdateColorDuetoGrow ()
	{
		if (customLineRenderer != null && hairColor != null && !isPainted) {
			customLineRenderer.RemapColorGrowthAtPercentage (length / _originalLength, hairColor.meshColors, Game.deltaTime * 10);
		}
	}

	public void UpdateColorDueToCutAtPercentage (float percentage)
	{
		// Paint is dropped once the hair is cut shorter than the length it was painted down to.
		// Infinity marks an unpainted strand.
		if (isPainted && length < minLengthToRootPainted) {
			isPainted = false;
			minLengthToRootPainted = Mathf.Infinity;
		}
		customLineRenderer.RemapColorDueToCutAtPercentage (percentage);
	}

	public void UpdateShadowDueToLengthChange ()
	{
		if (!isBackHair) {
			float shadowFactor = 0;
			if (isMustache) {
				shadowFactor = (length - 0.2f) / (maxLength - 0.2f);
			} else {
				// Not clamped from below, so very short hair can pass a negative factor. With
				// maxLength 2 and length 0.4, head hair gives 0.3 / 0.5 = 0.6.
				shadowFactor = (length - 0.1f) / (maxLength * 0.25f);
			}
			shadowFactor = Mathf.Min (1, shadowFactor);
			customLineRenderer.UpdateShadow (shadowFactor);
		}
	}

	int _bounceFrame;

	public void BounceHair ()
	{
		if (_bounceFrame <= 0) {
			// A bounce already under way is not restarted, and the first frame is applied
			// immediately.
			_bounceFrame = 10;
		}
		UpdateHair ();

	}

	public class NeighborInfo
	{
		public float[] distances;
		public Hair h;
	}

	private HairCutOffInfo _hairCuttOffInfo;
	public AttachedParticleInfo particleInfo;

	public void EffectsUpdate ()
	{
		// Each queued cut or particle is consumed once and then cleared, inside PlayHairCutOff and
		// PlayParticle.
		if (_hairCuttOffInfo != null) {
			PlayHairCutOff ();
		}
		if (particleInfo != null) {
			PlayParticle ();
		}
		float currentAnimationTime = Game.time - _popAnimationStartTime;
		if (currentAnimationTime >= 0 && currentAnimationTime < _popAnimationDuration) {
			UpdateHairWidthBasedOnLength (true);
		}

		if (_doPopSound) {
			// Pop-in is recognised by the queued curve being the current type's pop-in curve.
			bool popIn = (_popAnimationCurve == _hairTypeData.popInCurve);
			if (Game.time >= _popAnimationStartTime) {
				_doPopSound = false;
				// lastSoundPopFrame is shared by all strands, so after one pop sound the others
				// stay silent for 2 to 4 frames.
				if (Time.frameCount >= lastSoundPopFrame) {
					lastSoundPopFrame = Time.frameCount + UnityEngine.Random.Range (2, 5);
					var clip = popIn ? RootBehaviour<Game>.Instance.audioManager.audioHub.popHair : RootBehaviour<Game>.Instance.audioManager.audioHub.unPopHair;
					// The offset climbs 0.05 to 0.1 per sound and wraps below 0.5. Pop-in plays at
					// 0.9 plus it and pop-out at 1.4 minus it, so an offset of 0.3 gives 1.2 and
					// 1.1.
					popCrescendoPitch = (popCrescendoPitch + UnityEngine.Random.Range (0.05f, 0.1f)) % 0.5f;
					AudioManager.PlayEffect (clip, 0, -1, 0.9f + (popIn ? popCrescendoPitch : (0.5f - popCrescendoPitch)));
				}
			}
		}
	}

	public void AddParticleAtIndex (int index, Vector4 uvStartEnd, HairAttachedParticleDescriptor descriptor)
	{
		if (particleInfo == null) {
			int countOfParticlesSimilarParticleInSameHair = 0;
			// Converts the renderer index to a control-point index. With 4 points, index 9 maps to
			// 2.
			int hairPointIndex = index / hairPointsCount;
			for (int i = 0; i < attachedParticles.Count; i++) {
				HairAttachedParticle part = attachedParticles [i];
				if (part.type == descriptor.particleType && part.hairPointIndex == hairPointIndex) {
					countOfParticlesSimilarParticleInSameHair++;
				}
			}
			// Only one particle request can be pending, and none is requested once this point
			// already holds the per-index maximum of the same type.
			if (countOfParticlesSimilarParticleInSameHair < HairAttachedParticlesManager.maxParticlesPerIndex) {
				particleInfo = RootBehaviour<Game>.Instance.hairAttachedParticlesManager.GetParticleInfo (this, index, uvStartEnd, descriptor);
			}
		}
	}

	public bool isBeard;
	public bool isMustache;
	public bool isInnerHair;
	public HairLocationType locationType;

	[Il2CppSetOption (Option.DivideByZeroChecks, false)]
	[Il2CppSetOption (Option.NullChecks, false)]
	[Il2CppSetOption (Option.ArrayBoundsChecks, false)]
	public void EnsureMinimumLength ()
	{
		for (int i = 0; i < hairPointsCount - 1; i++) {
			float l = Vector2.Distance (p [i], p [i + 1]);
			if (l < 0.25f * length) {
				// Moves the next point a fraction Game.deltaTime * 10 of the way toward 0.25 *
				// length from p[i]. At 60 frames per second that is one sixth per frame.
				p [i + 1] += ((p [i] + ((p [i + 1] - p [i]) * 0.25f * length / l)) - p [i + 1]) * Game.deltaTime * 10f;
			}	
		}
	}

	public void PlayHairCutOff ()
	{
		_hairCuttOffInfo.Animate ();
		_hairCuttOffInfo = null;
	}

	public void CutOffHairFromIndex ([Optional] Vector3 cutDirection, int hairIndex = -1)
	{
		// A second cut before EffectsUpdate plays the first one is ignored.
		if (_hairCuttOffInfo == null) {
			_hairCuttOffInfo = RootBehaviour<Game>.Instance.hairTypeManager.GetHairCutoffInfo (this, cutDirection, hairIndex);
		}
	}

	public void PlayParticle ()
	{
		HairAttachedParticle part = particleInfo.ToAttachedParticle ();
		particleInfo = null;
		if (part != null) {
			attachedParticles.Add (part);
			// Attaching a particle sets shampooFactor to 60. RemoveAllShampooMovingAwayFrom acts
			// only once it has dropped below zero.
			shampooFactor = 60;
		}
	}

	public Vector2 deltaLocalTouch;
	public int touchDownFrames;

	void GoDownAfro ()
	{
		// Runs from 0 to 1 as the countdown ends, and the type's fall-off curve maps it to this
		// frame's strength.
		float bounceUpFactor = 1f - ((float)goDownFramesLeft / (float)_goDownTotalFrames);
		float factor = _hairTypeData.hairFallOffCurve.Evaluate (bounceUpFactor);
		Vector2 gravityForce = trans.InverseTransformDirection (Vector3.down * 0.012f);

		float lengthThreshold = maxLength * 0.1f;
		// Gravity is zero at or below 10% of maxLength and full from 20% on.
		gravityForce *= Mathf.Clamp01 ((length - lengthThreshold) / lengthThreshold);

		for (int i = 1; i < hairPointsCount; i++) {
			// Each point is drawn 5% toward its predecessor, scaled by the per-strand random and
			// the curve. Only points from index 3 on also sag under gravity.
			p [i] += (p [i - 1] - p [i]) * 0.05f * _randGoDown * factor;
			if (i > 2) {
				p [i] += gravityForce;
			}
		}
		if (goDownFramesLeft == 0) {
			deltaLocalTouch *= 0;
		}
	}

	void GoDownStraight ()
	{
		Vector2 xForce = trans.InverseTransformDirection (Vector3.down) * 0.04f;

		// A brief, slow touch (under 10 frames, speed under 0.1) scales the downward pull by how
		// long it was held; otherwise the release speed decides, and both are capped at 1.
		float deltaSpeed = Mathf.Min (deltaLocalTouch.sqrMagnitude / Game.deltaTime / 10, 1f);
		float touchFactor = touchDownFrames / 10f;
		float releaseCoeficient = ((touchFactor) < 1 && deltaSpeed < 0.1f) ? touchFactor : deltaSpeed;
		xForce *= Mathf.Lerp (0f, 0.9f, releaseCoeficient);
		float factor = _hairTypeData.hairFallOffCurve.Evaluate (1f - ((float)goDownFramesLeft / (float)_goDownTotalFrames));

		float deltaFactor = 1;
		for (int i = 1; i < hairPointsCount; i++) {
			Vector2 dir = (p [i] - p [i - 1]).normalized;
			Vector2 perpDir = new Vector2 (-dir.y, dir.x);
			// Touch offsets lift the point sideways by x and along the segment by positive y only.
			Vector2 deltaUp = deltaP [i].x * perpDir + (Mathf.Max (0, deltaP [i].y)) * dir * factor;
			deltaUp *= deltaFactor;


			Vector2 gravityForce = ((p [i - 1] - p [i]) * 0.01f);
			p [i] += (gravityForce + xForce + deltaUp * 0.8f) * factor;
			// Later points get less touch lift (1, 0.8, 0.6 …) and a pull that falls by a quarter
			// per point.
			deltaFactor -= 0.2f;
			xForce *= 0.75f;
			deltaP [i] *= 0.8f;
		}
		if (goDownFramesLeft == 0) {
			deltaLocalTouch *= 0;
		}
	}

	public void GoDownUpdate ()
	{
		if (hairType == HairTypeEnum.Afro) {
			GoDownAfro ();
		} else {
			GoDownStraight ();
		}
	}

	public void DebugDraw ()
	{
		if (hairType == HairTypeEnum.Afro || length < maxLength * 0.1f) {
			for (int i = 0; i < hairPointsCount - 1; i++) {
				// Colours run red at the root to green. With 4 points the three segments use 0,
				// 0.5 and 1.
				Debug.DrawLine (this.transform.TransformPoint ((Vector3)p [i]), this.transform.TransformPoint ((Vector3)p [i + 1]), Color.Lerp (Color.red, Color.green, (float)i / (float)(hairPointsCount - 2)));
			}
		}
	}

	public void StartPopTransition (bool usePopInCurve = true)
	{
		// Without the game instance or its curve manager no pop is scheduled and no sound is
		// armed.
		var animationCurveManager = RootBehaviour<Game>.Instance == null ? null : RootBehaviour<Game>.Instance.curveManager;
		if (animationCurveManager != null) {
			float delayToStart = 0;
			_doPopSound = true;
			if (usePopInCurve) {
				_popAnimationCurve = _hairTypeData.popInCurve;
				_popAnimationDuration = _hairTypeData.popInDuration;
				if (hairType != HairTypeEnum.Braid) {
					// Pop-in starts 0.1 to 0.2 time units late per strand, given the range of
					// uniqueRandom01, except for braids; pop-out waits 0.05 to 0.1.
					delayToStart = uniqueRandom01 * 0.2f;
				}
			} else {
				_popAnimationCurve = _hairTypeData.popOutCurve;
				_popAnimationDuration = _hairTypeData.popOutDuration;
				delayToStart = uniqueRandom01 * 0.1f;
			}
			_popAnimationStartTime = Game.time + delayToStart;
		}
	}

	public void TryRemoveAccessoriesAboveIndex (int index)
	{
		if (attachedParticles.Count > 0) {
			for (int i = attachedParticles.Count - 1; i >= 0; --i) {
				HairAttachedParticle part = attachedParticles [i];
				// Accessory indices are in renderer points, so the control-point index is scaled.
				// Index 2 with 10 points per strand removes particles past point 20. The list is
				// walked backward so RemoveAt skips nothing.
				if (part.pointIndex > index * lengthOfLineRenderer) {
					part.Remove ();
					attachedParticles.RemoveAt (i);
				}
			}
		}
		character.characterAccessories.TryRemoveAccessoriesOnHairAboveIndex (this, index);
	}

	public void RemoveAllShampooMovingAwayFrom (Vector3 worldPosition)
	{
		if (shampooFactor < 0 && attachedParticles.Count > 0) {			
			for (int i = 0; i < attachedParticles.Count; i++) {
				attachedParticles [i].RemoveMovingAwayFrom (worldPosition);
			}
			attachedParticles.Clear ();
		}
	}

	public void RemoveAttachedParticleAt (Vector3 pos, int particlesToRemoveMask = -1)
	{
		if (attachedParticles.Count > 0) {
			for (int i = attachedParticles.Count - 1; i >= 0; --i) {
				HairAttachedParticle attPar = attachedParticles [i];
				if (((int)attPar.type & particlesToRemoveMask) != 0) {
					// Distance is compared in x and y only. The default mask of -1 matches every
					// particle type.
					if (Vector2.SqrMagnitude (pos - attPar.position) < HairAttachedParticle.minDistToRemoveSqr) {
						attachedParticles [i].Remove ();
						attachedParticles.RemoveAt (i);
					}
				}
			}
		}
	}

	#region Animations

	public HairTypeEnum hairType { 
		get { 
			return _hairType;
		} 

		set { 
			// A null cache also forces the lookup, so the first assignment loads data even when
			// the value equals the current one.
			if (value != _hairType || _hairTypeData == null) {
				_prevHairType = _hairType;
				_hairType = value;
				_hairTypeData = _hairTypeManager.GetHairType(_hairType);
			}
		} 

	}

	public HairTypeEnum prevHairType { 
		get { 
			return _prevHairType;
		} 

		set { 
			// Sets both types without reloading _hairTypeData.
			_prevHairType = value;

			_hairType = value;
		} 

	}

	public HairTypeEnum targetHairType { 
		get { 
			return _targetHairType;
		} 

		set { 
			if (value != _targetHairType || _targetHairTypeData == null) {
				// Choosing any target other than Braid clears braidHair.
				if (braidHair && value != HairTypeEnum.Braid) {
					braidHair = false;
				}
				_targetHairType = value;
				_targetHairTypeData = _hairTypeManager.GetHairType(_targetHairType);
			}
		} 
	}

	[NonSerialized]
	public bool hairIsDirty;
	private static int lastSoundPopFrame = 0;
	[NonSerialized]
	public float hairMovementTime;
	[NonSerialized]
	public bool forceRasterisation;
	public int dirtyFrames;

	public void UpdateVisualsBasedOnHairTypeFactor (bool updateMesh = false)
	{
		customLineRenderer.hairHighlightChannelFactor = (hairType == HairTypeEnum.Braid || (!isMustache && !isBeard)) ? 1 : 0;

		if (isShaved) {
			// The shave factor picks one of the shaved frames. At 0.5 it selects frame 4.
			customLineRenderer.SetShavedFrame ((int)(shaveFactor * 8));
		} else {
			const int straightU = 0;
			const int wavyU = 1;
			const int curlU = 2;
			const int afroU = 3;
			int stage;
			switch (hairType) {
			case HairTypeEnum.Afro:
				stage = afroU;
				break;
			case HairTypeEnum.Wavy:
				stage = wavyU;
				break;
			case HairTypeEnum.Braid:
				stage = curlU;
				break;
			default:
				stage = straightU;
				break;
			}

			// Each curl stage owns 64 sprite frames. Wavy at factor 0.5 gives 31 + 64 = 95.
			int indOfSpriteSheet = (int)(hairTypeFactor * 63) + stage * 64;

			if (hairType == HairTypeEnum.Straight) {
				indOfSpriteSheet = 0;
			}
			bool usePopCurveTransition = _hairTypeData.popTransition;
			if (usePopCurveTransition) {
				if (hairTypeFactor > HairType.afroFactorToTransitionAt) {
					// Above the transition factor, the stage's first frame is used.
					indOfSpriteSheet = stage * 64;
				} else {
					if (usePopCurveTransition) {
						// Below it, the strand keeps showing the wavy or straight range of the
						// type it came from: straight only when that type was Curly.
						stage = _prevHairType != HairTypeEnum.Curly ? wavyU : straightU;
					} else {
						stage = _targetHairType != HairTypeEnum.Curly ? wavyU : straightU;
					}
					indOfSpriteSheet = (int)(hairTypeFactor * 63) + stage * 64;
				}
			}
			customLineRenderer.SetCurlFrame (indOfSpriteSheet);
		}
		UpdateHairWidthBasedOnLength(updateMesh);
	}

	public void UpdateHairWidthBasedOnLength(bool updateMesh = false) {
		if (isShaved) {
			customLineRenderer.SetWidthMultiplier (1);
		} else {
			HairType.HairTypeWidthModifier wd = _hairTypeData.GetHairWidthModifier (this);
			// Lerp clamps, so the type's width limits apply fully from hairTypeFactor 0.25 upward.
			// At 0 the bounds are -10 and 10 and the multiplier is 1.
			float minWidth = Mathf.Lerp (-10f, wd.widthMin, hairTypeFactor * 4);
			float maxWidth = Mathf.Lerp (10, wd.widthMax, hairTypeFactor * 4);
			float mult = Mathf.Lerp(1, wd.widthMultiplier, hairTypeFactor*4);
			width = customLineRenderer.GetWidthMultiplierWithMinMaxWidthOf(mult, minWidth, maxWidth);
			// Falls back to hairTypeFactor * 2 when there is no game instance to supply the curve.
			float widthChangeFactor = RootBehaviour<Game>.Instance != null ? RootBehaviour<Game>.Instance.curveManager.hairWidthChangeCurve.Evaluate (hairTypeFactor) : hairTypeFactor * 2;
			float breakAdd = 0;
			var animationTime = Game.time - _popAnimationStartTime;
			if (_popAnimationCurve != null && animationTime > 0 && animationTime <= _popAnimationDuration) {				
				float curveFactor = _popAnimationCurve.Evaluate (animationTime);
				// While a pop plays, width gets an extra bump scaled by how long the strand is
				// relative to its maximum and by the strand's random value.
				breakAdd += (length / maxLength) * uniqueRandom01 * curveFactor;
			}
			customLineRenderer.SetWidthMultiplier (Mathf.Lerp (1, width, widthChangeFactor) + breakAdd);
		}
		if (updateMesh) {
			UpdatePositions ();
		}
	}

	public bool braidHair;
	public Vector3 braidTouchWorldPos;

	public void UpdateColors ()
	{
		// Clamping to 0.4 keeps vertex alpha at 153 or above (255 * 0.6).
		if (wetFactor > 0.4f) {
			wetFactor = 0.4f;
		} else if (wetFactor < 0) {
			wetFactor = 0;
		}

		for (int i = 0; i < customLineRenderer.vertexCount; i++) {
			// Every renderer point owns two colour slots. Both receive the first slot's colour
			// with the new alpha.
			int index = customLineRenderer.indexOffset + i * 2;
			Color32 color32 = customLineRenderer.hairRenderer.colors [index];
			color32.a = (byte)(255 * (1 - wetFactor));
			customLineRenderer.hairRenderer.colors[index] = color32;
			customLineRenderer.hairRenderer.colors[index + 1] = color32;
		}
		customLineRenderer.hairRenderer.SetDirtyColors ();
	}
	#endregion

	public UnityEngine.Color32 CombineColors (UnityEngine.Color color1, UnityEngine.Color color2, float colorOffset, float dt)
	{
		float breakPoint = 0.5f;
		// Each channel averages color1 with color2 raised by colorOffset and is then capped at 1;
		// alpha is kept from color1. For example, r1 = 0.2, r2 = 0.6 and offset 0.1 give 0.45.
		color1.r = (color1.r) * (1 - breakPoint) + (color2.r + colorOffset) * breakPoint; //color1 is used mostly to increase alpha
		color1.g = (color1.g) * (1 - breakPoint) + (color2.g + colorOffset) * breakPoint;
		color1.b = (color1.b) * (1 - breakPoint) + (color2.b + colorOffset) * breakPoint;
		if (color1.r > 1) {
			color1.r = 1f;
		}
		if (color1.g > 1) {
			color1.g = 1f;
		}
		if (color1.b > 1) {
			color1.b = 1f;
		}
		return color1;
	}
}
