/*
 * Holds three animation curves, one per axis, each defaulting to a flat zero line from time 0 to
 * 1. Evaluate samples only x and y, and the Vector3 it builds is narrowed to a Vector2.
 */
using UnityEngine;
[System.Serializable]
public class Vector3Curve {
	public AnimationCurve x;
	public AnimationCurve y;
	public AnimationCurve z;

	public Vector3Curve() {
		x = new AnimationCurve(new Keyframe[] { new Keyframe(0, 0), new Keyframe(1, 0) });
		y = new AnimationCurve(new Keyframe[] { new Keyframe(0, 0), new Keyframe(1, 0) });
		z = new AnimationCurve(new Keyframe[] { new Keyframe(0, 0), new Keyframe(1, 0) });
	}

	public Vector2 Evaluate(float time) {
		return new Vector3(x.Evaluate(time), y.Evaluate(time));
	}
}
