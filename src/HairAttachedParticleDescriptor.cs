/*
 * Holds the inspector settings for one kind of hair particle: its sprite range, type, scale and
 * three two-axis curves. Init must run before particles read the durations, which otherwise stay 0
 * because they are not serialized.
 */
using UnityEngine;

public class HairAttachedParticleDescriptor : MonoBehaviour {


	[Header("Sprite info")]
	public int spriteStart;
	public int spriteCount;
	public int totalSpritesInTexture;


	[Header("General")]
	public HairAttachedParticleType particleType;
	public Vector3Curve createAnimationCurve;
	public Vector3Curve bounceAnimationCurve;
	public Vector3Curve destroyAnimationCurve;
	public float scale = 0.12f;
	
	[System.NonSerialized]
	public float createAnimationDuration;
	[System.NonSerialized]
	public float bounceAnimationDuration;
	[System.NonSerialized]
	public float destroyAnimationDuration;
	
	public void Init() {		
		createAnimationDuration = GetCurveDuration(createAnimationCurve);
		bounceAnimationDuration = GetCurveDuration(bounceAnimationCurve);
		destroyAnimationDuration = GetCurveDuration(destroyAnimationCurve);
	}

	private float GetCurveDuration(Vector3Curve curve) {
		// The duration is the later of the last key times on the x and y curves; z is ignored. For
		// example, x ending at 0.3 and y at 0.5 gives 0.5. A curve with no keys indexes -1 and
		// throws.
		return Mathf.Max(curve.y.keys[curve.y.length-1].time, curve.x.keys[curve.x.length-1].time);
	}
}
