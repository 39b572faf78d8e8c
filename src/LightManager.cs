/*
 * Each Tick maps the station drag position through two curves and writes the results into global
 * shader vectors for the shadow offset and the light position. Setup caches the property IDs, both
 * curves and the character instance. It must run after the character manager has spawned the
 * character, or Tick will fail on the null character.
 */
using UnityEngine;

[System.Serializable]
public class LightManager : SubComponent
{
	public Transform lightTrans;
	public Vector3 shadowOffset;
	
	private Character _character;
	private bool _applyShadowOffsetFix = true;
	
	private int _lightPosID;
	private int _shadowOffsetID;
	
	private AnimationCurve _lightOffsetCurve;
	private AnimationCurve _highlightOffsetCurve;
	
	public override void Setup ()
	{
		_lightPosID = Shader.PropertyToID("hs3_lightPosition");
		_shadowOffsetID = Shader.PropertyToID ("hs3_shadowOffset");

		_lightOffsetCurve = RootBehaviour<Game>.Instance.curveManager.lightOffset;
		_highlightOffsetCurve = RootBehaviour<Game>.Instance.curveManager.hairHighlightOffset;

		_character = RootBehaviour<Game>.Instance.characterManager.characterInstance;

		_applyShadowOffsetFix = true;
	}

	public override void Tick ()
	{
		float time = RootBehaviour<Game>.Instance.stationManager.stationDragging.GetRelativePosition ();

		float extraYOffset = _character.transform.position.x - _character.characterRootPos.x;
		// The extra offset stays active until, after the first two seconds, the character's x
		// matches its root x. From then on it stays switched off for the rest of the scene.
		if (_applyShadowOffsetFix && Time.time > 2.0f && Mathf.Approximately (extraYOffset, 0.0f)) {
			_applyShadowOffsetFix = false;
		}

		if (_applyShadowOffsetFix == false) {
			extraYOffset = 0.0f;
		}

		float lightOffsetT = _lightOffsetCurve.Evaluate (time);
		
		// The curve value is mapped from -1..1 onto 0..1: -1 gives x = 0.06, 0 gives 0 and 1 gives
		// -0.06. y dips toward -0.09 as the absolute value approaches 1.
		shadowOffset.x = Mathf.LerpUnclamped(0.06f, -0.06f, lightOffsetT * 0.5f + 0.5f);
		shadowOffset.y = Mathf.LerpUnclamped(-0.09f, 0.0f, Mathf.Abs(lightOffsetT));
		// Lerp clamps, so z is 1 with no extra offset and reaches 0 once the offset is 0.1 or
		// more; negative offsets keep z at 1.
		shadowOffset.z = Mathf.Lerp (1.0f, 0.0f, extraYOffset * 10.0f);
		Shader.SetGlobalVector (_shadowOffsetID, shadowOffset);
		
		float highlightT = _highlightOffsetCurve.Evaluate (time);
		Vector3 lightPosition = lightTrans.position;
		// A highlight value of -1 shifts the light 5 units left of lightTrans and 1 shifts it 5
		// right. LerpUnclamped lets curve values beyond that range push further.
		lightPosition.x += Mathf.LerpUnclamped(-5f, 5f, highlightT * 0.5f + 0.5f);
		Shader.SetGlobalVector (_lightPosID, lightPosition);
	}
}
