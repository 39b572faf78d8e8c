using UnityEngine;

/// <summary>
/// Spray can: the drawn points of the strands within the spray's reach take on the active colour
/// gradient, the point at a strand's fraction f along it moving toward the gradient's colour at f.
/// Points near the middle of the spray change fastest.
/// </summary>
public class ToolPaint : Tool
{
	public PaintSizeType paintSize;

	// World radius of the spray, indexed by PaintSizeType (Big is 0).
	private static readonly float[] paintRadius = { 0.3f, 0.15f };
	// Share of the way to the gradient colour a point in the spray's middle moves in one second.
	private const float paintSpeed = 4f;

	private AnimationCurve _sprayAffectanceCurve;
	private Color32[] _paintColors;
	private bool _didPaint;

	public override void Init()
	{
		base.Init();

		_paintColors = new Color32[SharedGameState.numberOfPointsPerHair];
		if (Application.isPlaying) {
			_sprayAffectanceCurve = Game.Instance.curveManager.sprayColorAffectanceCurve;
		}
	}

	public void SetPaintSize(PaintSizeType size)
	{
		paintSize = size;
	}

	public override void Action(ToolAction action)
	{
		float radius = paintRadius[(int)paintSize];
		bool didPaintAnyHair = false;

		for (int i = 0; i < character.characterHairs.hairCount; i++) {
			Hair hair = character.characterHairs.hairs[i];
			if ((hair.locationType & affectedHairLocationTypes) != 0 && Paint(action.touchWorldPos, radius, action.deltaTime, hair)) {
				didPaintAnyHair = true;
			}
		}

		if (didPaintAnyHair) {
			_pendingToApplySmartHair = false;
			_didAffectHair = true;
		}
		_didPaint = didPaintAnyHair;

		// The can hisses as long as it is pressed.
		_triggerActionSound = true;
	}

	/// <summary>
	/// Colours the strand's points within the radius; true when any was reached. A painted strand
	/// remembers how far up from the root its paint starts, so a cut below that takes the paint away.
	/// </summary>
	private bool Paint(Vector3 touchWorldPos, float radius, float deltaTime, Hair hair)
	{
		Vector2 localTouch = hair.trans.InverseTransformPoint(touchWorldPos);
		CustomLineRenderer lineRenderer = hair.customLineRenderer;
		Color32[] colors = lineRenderer.hairRenderer.colors;
		int pointCount = lineRenderer.vertexCount;
		bool painted = false;

		for (int j = 0; j < pointCount; j++) {
			float distance = Vector2.Distance(lineRenderer.points[j].position, localTouch);
			if (distance >= radius) {
				continue;
			}

			float affectance = _sprayAffectanceCurve.Evaluate(distance / radius);
			float t = Mathf.Clamp01(affectance * paintSpeed * deltaTime);
			int index = lineRenderer.indexOffset + j * 2;
			Color32 color = Color32.Lerp(colors[index], _paintColors[j], t);
			// Alpha carries the wetness, so the paint keeps it.
			color.a = colors[index].a;
			colors[index] = color;
			colors[index + 1] = color;

			hair.minLengthToRootPainted = Mathf.Min(hair.minLengthToRootPainted, hair.length * j / (pointCount - 1));
			painted = true;
		}

		if (painted) {
			hair.isPainted = true;
			lineRenderer.hairRenderer.SetDirtyColors();
		}
		return painted;
	}

	/// <summary>
	/// The gradient is sampled here on the main thread, before this frame's Action uses it.
	/// </summary>
	public override void ActionMainThread(ToolAction action)
	{
		Gradient gradient = SharedGameState.Instance.activeColorGradient;
		for (int j = 0; j < _paintColors.Length; j++) {
			_paintColors[j] = gradient.Evaluate((float)j / (_paintColors.Length - 1));
		}

		base.ActionMainThread(action);

		character.characterAnimation.ToolReactionLoop(_didPaint ? ToolType.Paint : ToolType.None);
	}

	public override void ActionEnd(STTouch touch, float deltaTime)
	{
		base.ActionEnd(touch, deltaTime);

		_didPaint = false;
		character.characterAnimation.ToolReactionLoop(ToolType.None);
	}
}
