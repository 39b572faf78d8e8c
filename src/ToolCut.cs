using UnityEngine;

/// <summary>
/// Scissors: a stroke that crosses a strand cuts it there. The part beyond the cut falls as a
/// cut-off and the strand keeps the part from its root to the cut.
/// </summary>
public class ToolCut : Tool
{
	/// <summary>
	/// Cuts made since the count was last cleared; each action clears it before cutting. Only the
	/// first SharedGameState.numberOfCutoffs cuts of an action drop a falling cut-off.
	/// </summary>
	public static int cutoffs;

	// A strand is never cut shorter than this, and one already this short is not cut.
	private const float minLength = 0.1f;

	public override void Action(ToolAction action)
	{
		bool didCutAnyHair = false;
		cutoffs = 0;

		for (int i = 0; i < character.characterHairs.hairCount; i++) {
			Hair hair = character.characterHairs.hairs[i];

			if ((hair.locationType & affectedHairLocationTypes) != 0 && Cut(action.touchWorldPos, action.prevTouchWorldPos, action.deltaTime, hair)) {
				didCutAnyHair = true;
			}

			hair.RemoveAttachedParticleAt(action.touchWorldPos);
		}

		if (didCutAnyHair) {
			_pendingToApplySmartHair = false;
			_didAffectHair = true;
			_triggerActionSound = true;

			// More cut-offs in one stroke make the big expression likelier.
			if (character.characterAnimation.CanPlayExpression(action.time)) {
				TriggerCharacterReactionExpression(0.5f, 0.1f * cutoffs);
			}
		}
	}

	/// <summary>
	/// Cuts the strand where the stroke from prevTouchWorldPos to touchWorldPos crosses its points,
	/// at the crossing nearest the root; true when it cut. The strand's length shrinks by the share
	/// of it beyond the cut, its colours and shadow follow the new length, and accessories beyond
	/// the cut fall. May run on the hair worker.
	/// </summary>
	public static bool Cut(Vector3 touchWorldPos, Vector3 prevTouchWorldPos, float deltaTime, Hair hair)
	{
		if (hair.isShaved || hair.length <= minLength) {
			return false;
		}

		Vector2 touchLocal = hair.trans.InverseTransformPoint(touchWorldPos);
		Vector2 prevTouchLocal = hair.trans.InverseTransformPoint(prevTouchWorldPos);

		float strandLength = 0f;
		float lengthToCut = -1f;
		for (int i = 0; i < hair.hairPointsCount - 1; i++) {
			float segmentLength = Vector2.Distance(hair.p[i], hair.p[i + 1]);
			float t;
			if (lengthToCut < 0f && SegmentsCross(hair.p[i], hair.p[i + 1], prevTouchLocal, touchLocal, out t)) {
				lengthToCut = strandLength + segmentLength * t;
			}
			strandLength += segmentLength;
		}

		if (lengthToCut < 0f) {
			return false;
		}

		float newLength = Mathf.Max(hair.length * lengthToCut / strandLength, minLength);
		float percentage = newLength / hair.length;
		// The drawn point where the cut falls; the cut-off is built from it to the tip.
		int cutIndex = Mathf.RoundToInt(percentage * (hair.lengthOfLineRenderer - 1));

		if (cutoffs < SharedGameState.Instance.numberOfCutoffs) {
			// The cut-off flies off along the stroke.
			Vector3 cutDirection = (touchWorldPos - prevTouchWorldPos) / deltaTime;
			cutDirection.z = 0f;
			hair.CutOffHairFromIndex(cutDirection, cutIndex);
		}
		cutoffs++;

		hair.length = newLength;
		hair.LimitLength();
		hair.UpdateHairTypeBasedOnCut();
		hair.UpdateColorDueToCutAtPercentage(percentage);
		hair.UpdateShadowDueToLengthChange();
		hair.UpdateVisualsBasedOnHairTypeFactor();
		hair.UpdatePositions();
		hair.TryRemoveAccessoriesAboveIndex(cutIndex);

		return true;
	}

	/// <summary>
	/// True when segment a0-a1 crosses segment b0-b1; t is where along a0-a1 (0 to 1). Parallel or
	/// zero-length segments never cross.
	/// </summary>
	private static bool SegmentsCross(Vector2 a0, Vector2 a1, Vector2 b0, Vector2 b1, out float t)
	{
		Vector2 r = a1 - a0;
		Vector2 s = b1 - b0;
		Vector2 d = b0 - a0;
		float denominator = r.x * s.y - r.y * s.x;
		t = 0f;
		if (denominator == 0f) {
			return false;
		}
		t = (d.x * s.y - d.y * s.x) / denominator;
		float u = (d.x * r.y - d.y * r.x) / denominator;
		return t >= 0f && t <= 1f && u >= 0f && u <= 1f;
	}
}
