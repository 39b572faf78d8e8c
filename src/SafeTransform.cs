/*
 * Copies a Transform's matrices and position in Update, so later point and direction conversions
 * read those stored values instead of the Transform. Results reflect the last Update; before the
 * first call the matrices are all zero, and conversions return the zero vector.
 */
using UnityEngine;

public class SafeTransform {
	public Matrix4x4 localToWorldMatrix { get; private set;}
	public Matrix4x4 worldToLocalMatrix { get; private set;}
	public Vector3 position { get; private set;}

	public void Update(Transform trans) {
		localToWorldMatrix = trans.localToWorldMatrix;
		worldToLocalMatrix = trans.worldToLocalMatrix;
		position = trans.position;
	}

	public Vector3 InverseTransformPoint(Vector3 pos) {
		return worldToLocalMatrix.MultiplyPoint3x4(pos);
	}

	public Vector3 TransformPoint(Vector3 pos) {
		return localToWorldMatrix.MultiplyPoint3x4(pos);
	}
		
	/// <summary>
	/// The direction methods use MultiplyVector, which ignores translation.
	/// </summary>
	public Vector3 InverseTransformDirection(Vector3 direc) {
		return worldToLocalMatrix.MultiplyVector(direc);
	}
	
	public Vector3 TransformDirection(Vector3 direc) {
		return localToWorldMatrix.MultiplyVector(direc);
	}
}
