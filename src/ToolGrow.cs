using UnityEngine;

/// <summary>
/// Grow and the beard-growing lotion: a strand under the held touch grows back toward its installed
/// length (maxLength), a few frames at a time through Hair.growFrame, and its natural colours
/// follow the new length. A shaved strand grows back too and is no longer shaved.
/// </summary>
public class ToolGrow : Tool
{
	// What Hair.UpdateHair adds to a strand's length each frame it grows.
	private const float growPerFrame = 0.005f;
	// Frames of growth a touched strand is given, so it grows on a little after the touch moves away.
	private const int growFrames = 10;
	// How near the touch one of a strand's points must be, in the strand's own space.
	private const float reach = 0.2f;

	private bool _didGrow;

	public override void Action(ToolAction action)
	{
		_didGrow = false;
		for (int i = 0; i < character.characterHairs.hairCount; i++) {
			Hair hair = character.characterHairs.hairs[i];
			if ((hair.locationType & affectedHairLocationTypes) == 0) {
				continue;
			}
			// Frames left before the strand would pass its maxLength.
			int framesToMaxLength = Mathf.FloorToInt((hair.maxLength - hair.length) / growPerFrame);
			if (framesToMaxLength > 0 && IsUnderTouch(hair, action.touchWorldPos)) {
				if (hair.growFrame <= 0) {
					hair.hairGrowStartAnimationTime = action.time;
				}
				hair.growFrame = Mathf.Min(growFrames, framesToMaxLength);
				if (hair.isShaved) {
					hair.isShaved = false;
					hair.UpdateVisualsBasedOnHairTypeFactor();
				}
				_didGrow = true;
			}
			if (hair.growFrame > 0) {
				hair.UpdateColorDuetoGrow();
				hair.UpdateShadowDueToLengthChange();
			}
		}

		if (_didGrow) {
			character.characterHairs.hairUpdates = growFrames;
			_didAffectHair = true;
			_triggerActionSound = true;
		}
	}

	public override void ActionMainThread(ToolAction action)
	{
		base.ActionMainThread(action);

		character.characterAnimation.ToolReactionLoop(_didGrow ? type : ToolType.None);
	}

	public override void ActionEnd(STTouch touch, float deltaTime)
	{
		base.ActionEnd(touch, deltaTime);

		_didGrow = false;
		character.characterAnimation.ToolReactionLoop(ToolType.None);
	}

	// Also where the blow-dryer blows.
	internal static bool IsUnderTouch(Hair hair, Vector3 touchWorldPos)
	{
		Vector2 localTouch = hair.trans.InverseTransformPoint(touchWorldPos);
		for (int j = 0; j < hair.hairPointsCount; j++) {
			if (Vector2.Distance(hair.p[j], localTouch) < reach) {
				return true;
			}
		}
		return false;
	}
}
