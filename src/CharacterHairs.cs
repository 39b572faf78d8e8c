using System;
using UnityEngine;

/// <summary>
/// The character's hair: one Hair strand on each of its hair roots, all drawn by one HairRenderer.
/// Tools move the strands' points, HairUpdate lets them settle (on a worker thread when
/// multithreading), and UpdateHairMeshData turns the points into the mesh on the main thread.
/// </summary>
[Serializable]
public class CharacterHairs
{
	public HairRenderer hairRenderer;
	public CharacterHairsSkinning hairSkinning = new CharacterHairsSkinning ();
	public Transform hairCenterTrans;

	[NonSerialized]
	public Hair[] hairs;
	[NonSerialized]
	public int hairCount;
	// HairUpdate calls still wanted; the tools ask for 10 after each action.
	[NonSerialized]
	public int hairUpdates;

	// Lerp factor RasterizeHair moves the drawn points toward the simulated ones by on each pass;
	// a strand is rebuilt for three passes after it moves, which brings it within 1/8 of the way.
	public static float hairRasterizationDeltaTime = 0.5f;

	/// <summary>
	/// Puts a strand on every root of the character's HairRoots, in hierarchy order, so the same
	/// character always gets the same hairIds and SerializedCharacter can match strands by index.
	/// A prefab's strands are there as soon as it is instantiated (the player's builder calls this
	/// then); SetupHair puts them on a character that has none.
	/// </summary>
	public void InstallHairs (Character character)
	{
		HairRoots[] rootGroups = character.GetComponentsInChildren<HairRoots> ();
		hairCount = 0;
		for (int i = 0; i < rootGroups.Length; i++) {
			if (rootGroups [i].CanUpdateHairRoots ()) {
				hairCount += rootGroups [i].hairRoots.Length;
			}
		}

		hairs = new Hair[hairCount];
		int hairId = 0;
		for (int i = 0; i < rootGroups.Length; i++) {
			HairRoots rootGroup = rootGroups [i];
			if (!rootGroup.CanUpdateHairRoots ()) {
				continue;
			}
			for (int j = 0; j < rootGroup.hairRoots.Length; j++) {
				hairs [hairId] = CreateHair (character, rootGroup, rootGroup.hairRoots [j], hairId);
				hairId++;
			}
		}
	}

	/// <summary>
	/// The mesh is built once every strand is installed, and the first rasterisation is forced so
	/// the hair shows at its set-up shape at once.
	/// </summary>
	public void SetupHair (Character character)
	{
		if (hairs == null) {
			InstallHairs (character);
		}
		HairRoots[] rootGroups = character.GetComponentsInChildren<HairRoots> ();
		hairRenderer.GenerateHairMesh (character);

		// Shapes, uvs and shadows write into the renderer's arrays, so they follow GenerateHairMesh.
		for (int i = 0; i < hairCount; i++) {
			hairs [i].InitialCalculations ();
			hairs [i].UpdateShadowDueToLengthChange ();
		}

		// Neighbours are strands next to each other on the same roots, found from the rest shapes.
		int hairId = 0;
		for (int i = 0; i < rootGroups.Length; i++) {
			if (!rootGroups [i].CanUpdateHairRoots ()) {
				continue;
			}
			int count = rootGroups [i].hairRoots.Length;
			for (int j = hairId; j < hairId + count - 1; j++) {
				SetNeighbours (hairs [j], hairs [j + 1]);
			}
			hairId += count;
		}

		if (character.hairVariation != null) {
			character.hairVariation.Load (character);
		}

		for (int i = 0; i < hairCount; i++) {
			hairs [i].forceRasterisation = true;
		}
		UpdateHairMeshData ();
	}

	private Hair CreateHair (Character character, HairRoots rootGroup, HairInfo root, int hairId)
	{
		GameObject target = root.gameObject;
		Transform rootTransform = root.transform;
		// HairRoots keeps each root's width in its x scale; it goes to the strand, and the scale is
		// reset so the transform, which is the strand's bone, does not squeeze the drawn hair.
		Vector3 scale = rootTransform.localScale;
		float width = scale.x;
		rootTransform.localScale = new Vector3 (1f, scale.y, scale.z);

		CustomLineRenderer lineRenderer = target.AddComponent<CustomLineRenderer> ();
		lineRenderer.hairRenderer = hairRenderer;
		// Each strand owns numberOfPointsPerHair vertex pairs of the shared arrays and one root
		// colour.
		lineRenderer.indexOffset = hairId * SharedGameState.numberOfPointsPerHair * 2;
		lineRenderer.rootColorIndexOffset = hairId;

		Hair hair = target.AddComponent<Hair> ();
		hair.customLineRenderer = lineRenderer;
		hair.character = character;
		hair.hairId = hairId;
		hair.isBackHair = root.isBackHair;
		hair.trans.Update (rootTransform);

		bool beard = root.hairLocation == HairLocationEnum.Beard;
		bool mustache = root.hairLocation == HairLocationEnum.Mustache;
		hair.InstallInTarget (target, rootGroup.maxLength, width, root.rootColor, root.rootToTipGradient, root.hairVariance, beard, mustache, beard || mustache, root.isInnerHair);
		SetNaturalColors (hair, root);
		return hair;
	}

	/// <summary>
	/// Colours the strand's points along its root-to-tip gradient, every channel shifted by one
	/// random amount of up to hairVariance (of 255) so strands side by side differ. The same colours,
	/// two per point, are kept as the strand's natural meshColors.
	/// </summary>
	private void SetNaturalColors (Hair hair, HairInfo root)
	{
		CustomLineVertex[] points = hair.customLineRenderer.points;
		Color32[] meshColors = new Color32[points.Length * 2];
		float shade = UnityEngine.Random.Range (-(float)root.hairVariance, root.hairVariance) / 255f;
		for (int i = 0; i < points.Length; i++) {
			Color color = root.rootToTipGradient.Evaluate ((float)i / (points.Length - 1));
			color.r = Mathf.Clamp01 (color.r + shade);
			color.g = Mathf.Clamp01 (color.g + shade);
			color.b = Mathf.Clamp01 (color.b + shade);
			points [i].color = color;
			meshColors [i * 2] = meshColors [i * 2 + 1] = points [i].color;
		}
		hair.hairColor.meshColors = meshColors;
	}

	/// <summary>
	/// The neighbour whose root lies on a strand's local +x side is its right one. distances holds the
	/// rest distance between the two strands' matching points.
	/// </summary>
	private void SetNeighbours (Hair a, Hair b)
	{
		var aToB = new Hair.NeighborInfo ();
		aToB.h = b;
		aToB.distances = new float[a.hairPointsCount];
		var bToA = new Hair.NeighborInfo ();
		bToA.h = a;
		bToA.distances = aToB.distances;
		for (int i = 0; i < a.hairPointsCount && i < b.hairPointsCount; i++) {
			aToB.distances [i] = Vector2.Distance (a.trans.TransformPoint (a.p [i]), b.trans.TransformPoint (b.p [i]));
		}

		if (a.trans.InverseTransformPoint (b.trans.position).x >= 0) {
			a.rightHairInfo = aToB;
			b.leftHairInfo = bToA;
		} else {
			a.leftHairInfo = aToB;
			b.rightHairInfo = bToA;
		}
	}

	/// <summary>
	/// Main-thread effects: cut-offs start falling and requested particles attach. One strand picked
	/// at random may also drip or bubble each frame, so wet or shampooed hair gives a steady trickle
	/// rather than a burst; those particles belong to the salon.
	/// </summary>
	public void Update ()
	{
		WaitForHairJob ();
		for (int i = 0; i < hairCount; i++) {
			hairs [i].EffectsUpdate ();
		}
		if (hairCount > 0 && RootBehaviour<Game>.Instance != null) {
			Hair hair = hairs [UnityEngine.Random.Range (0, hairCount)];
			hair.UpdateWetParticle ();
			hair.PlayShampooParticle ();
		}
	}

	/// <summary>
	/// Main-thread code waits here before it touches what the update manager's job uses (the
	/// strands, the tool's action). No job runs outside the salon or while its scene changes.
	/// </summary>
	public static void WaitForHairJob ()
	{
		Game game = RootBehaviour<Game>.Instance;
		while (game != null && !game.changingScene && !game.updateManager.IsDoneThread ()) {
			System.Threading.Thread.Sleep (0);
		}
	}

	/// <summary>
	/// Settles the strands: while hairUpdates > 0, each call moves every strand that is still
	/// growing or falling back one step on. A strand still falling keeps hairUpdates from running
	/// out, so none is left halfway. May run on a worker thread: it touches no engine object, only
	/// the strands' points, their SafeTransforms and their hair types' curves.
	/// </summary>
	public void HairUpdate ()
	{
		if (hairUpdates <= 0) {
			return;
		}
		bool settling = false;
		for (int i = 0; i < hairCount; i++) {
			Hair hair = hairs [i];
			if (hair.growFrame > 0 || hair.goDownFramesLeft > 0) {
				hair.UpdateHair ();
				settling = true;
			}
		}
		hairUpdates--;
		if (settling && hairUpdates == 0) {
			hairUpdates = 1;
		}
	}

	/// <summary>
	/// Runs after the animation pose, so each strand's SafeTransform holds this frame's pose for the
	/// tools and HairUpdate.
	/// </summary>
	public void ApplyHairSkinning ()
	{
		for (int i = 0; i < hairCount; i++) {
			hairs [i].trans.Update (hairs [i].transform);
		}
	}

	/// <summary>
	/// True while RasterizeHair still has a strand to rebuild.
	/// </summary>
	public bool WantsHairMeshUpdate ()
	{
		for (int i = 0; i < hairCount; i++) {
			Hair hair = hairs [i];
			if (hair.forceRasterisation || (hair.hairIsDirty && !hair.customLineRenderer.isInvisible)) {
				return true;
			}
		}
		return false;
	}

	public void UpdateHairMeshData ()
	{
		hairRenderer.RasterizeHair (hairRasterizationDeltaTime);
		hairRenderer.UpdateHairMesh ();
	}

	/// <summary>
	/// A beard or mustache strand shows unless it is shaved to stubble or hidden.
	/// </summary>
	public bool HasVisibleBeard ()
	{
		for (int i = 0; i < hairCount; i++) {
			Hair hair = hairs [i];
			if ((hair.isBeard || hair.isMustache) && !hair.isShaved && !hair.customLineRenderer.isInvisible) {
				return true;
			}
		}
		return false;
	}
}
