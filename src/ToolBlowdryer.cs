using UnityEngine;

/// <summary>
/// The blow-dryer: strands under the held touch dry at the towel's rate and their colour follows;
/// the character plays its blow-dry loop while it blows at a strand.
/// </summary>
public class ToolBlowdryer : Tool
{
	private bool _didBlow;

	public override void Action(ToolAction action)
	{
		_didBlow = false;
		for (int i = 0; i < character.characterHairs.hairCount; i++) {
			Hair hair = character.characterHairs.hairs[i];
			if ((hair.locationType & affectedHairLocationTypes) != 0 && ToolGrow.IsUnderTouch(hair, action.touchWorldPos)) {
				hair.wetFactor -= 0.12f * action.deltaTime;
				hair.UpdateColors();
				_didBlow = true;
			}
		}
		_triggerActionSound = _didBlow;
	}

	public override void ActionMainThread(ToolAction action)
	{
		base.ActionMainThread(action);

		character.characterAnimation.ToolReactionLoop(_didBlow ? ToolType.Blowdryier : ToolType.None);
	}

	public override void ActionEnd(STTouch touch, float deltaTime)
	{
		base.ActionEnd(touch, deltaTime);

		_didBlow = false;
		character.characterAnimation.ToolReactionLoop(ToolType.None);
	}
}
