using UnityEngine;
using System;
using System.Collections.Generic;

public static class Utils {
	
	/// <summary>
	/// Zero turns off DrawWireCube; any other value turns it on.
	/// </summary>
	public static float debugDraw = 0.0f;

	public delegate void OnSomethingDelegate();
	public delegate void OnSomethingChangedDelegate<T>(T value);

	/// <summary>
	/// One shared instance for coroutines, so no new object is allocated on each yield.
	/// </summary>
	public static WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();

	public static Vector3 UnclampedLerp(Vector3 a, Vector3 b, float t) {
		return a + (b - a) * t;
	}

	public static float UnclampedLerp(float a, float b, float t) {
		return a + (b - a) * t;
	}

	public static Vector3 Clamp ( Vector3 inValue, Vector3 minClamping, Vector3 maxClamping ) {
		return new Vector3 (
			Mathf.Clamp(inValue.x, minClamping.x, maxClamping.x),
			Mathf.Clamp(inValue.y, minClamping.y, maxClamping.y),
			Mathf.Clamp(inValue.z, minClamping.z, maxClamping.z)
		);
	}
	
	// is current vector a vector with Float.Nan?
	public static bool IsNaN(this Vector3 vec) {
		return float.IsNaN(vec.x) || float.IsNaN(vec.y) || float.IsNaN(vec.z);
	}
	
	// is current vector a vector with Float.Nan?
	public static bool IsNaN(this Quaternion vec) {
		return float.IsNaN(vec.x) || float.IsNaN(vec.y) || float.IsNaN(vec.z) || float.IsNaN(vec.w);
	}

	// return component vector for x and y (and z=0)
	public static Vector3 XY(this Vector3 vec) {
		vec.z = 0;
		return vec;
	}

	// return component vector for x and z (and y=0)
	public static Vector3 XZ(this Vector3 vec) {
		vec.y = 0;
		return vec;
	}

	// interpolate angle without Mathf.Lerp() magic
	public static float UnclampedLerpAngle(float a, float b, float t) {
		// Takes the shortest signed difference in the range (-180, 180], e.g. a=350, b=10 gives
		// delta=20, so the angle goes through 360. A t outside 0..1 extrapolates.
		float delta = Mathf.Repeat (b - a, 360);
		if (delta > 180) {
			delta -= 360;
		}
		return a + delta * t;
	}

	// random point in defined bounds
	public static Vector3 RandomPosWithinBounds(Bounds bounds) {
		Vector3 pos = bounds.center;
		Vector3 extents = bounds.extents;
		
		pos += new Vector3(
			UnityEngine.Random.Range(-extents.x, extents.x),
			UnityEngine.Random.Range(-extents.y, extents.y),
			UnityEngine.Random.Range(-extents.z, extents.z)
		);

		return pos;
	}

	public static Vector3 RandomVector3(float min, float max) {
		return new Vector3(
			UnityEngine.Random.Range(min, max),
			UnityEngine.Random.Range(min, max),
			UnityEngine.Random.Range(min, max)
		);
	}

	public static Quaternion RandomRotation() {
		return Quaternion.Euler(RandomVector3(0, 360));
	}

	// Debug draws a wire cube with all sides using Debug.DrawLine
	public static void DrawWireCube(Vector3 center, Vector3 size, Color col) {
		if (debugDraw == 0)
			return;//regard this as a preprocessor directive
		//find the corners
		Vector3 start1 = center-size*0.5f;
		// Corners go anticlockwise from the min corner on the near face, and from the max corner
		// on the far face.
		Vector3 end1=start1 + Vector3.right*size.x;
		Vector3 end2=end1 + Vector3.up*size.y;
		Vector3 end3=end2 - Vector3.right*size.x;

		Vector3 start4 = center+size*0.5f;
		Vector3 end4=start4 - Vector3.right*size.x;
		Vector3 end5=end4 - Vector3.up*size.y;
		Vector3 end6=end5 + Vector3.right*size.x;
		
		
		//near side
		Debug.DrawLine(start1,end1,col);
		Debug.DrawLine(end3,end2,col);
		Debug.DrawLine(end3,start1,col);
		Debug.DrawLine(end2,end1,col);
		
		//far side
		Debug.DrawLine(end5,end6,col);
		Debug.DrawLine(end4,start4,col);
		Debug.DrawLine(end4,end5,col);
		Debug.DrawLine(start4,end6,col);
		
		//join
		Debug.DrawLine(start4,end2,col);
		Debug.DrawLine(end4,end3,col);
		Debug.DrawLine(end6,end1,col);
		Debug.DrawLine(end5,start1,col);
	}

	// instantiate a prefab and set parent. Set localposition and rotation to identity (ie. no offset)
	public static GameObject InstantiateAndParent(GameObject prefab, Transform parent) {
		GameObject instance = GameObject.Instantiate(prefab) as GameObject;
		Transform t = instance.transform;
		// Setting parent keeps the world transform, so the local values are reset afterwards.
		t.parent = parent;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		
		return instance;
	}

	// same as above, but with generic type
	public static T InstantiateAndParent<T>(T prefab, Transform parent) where T : MonoBehaviour {
		T instance = GameObject.Instantiate(prefab) as T;
		Transform t = instance.gameObject.transform;
		t.parent = parent;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		
		return instance;
	}

	// fisher yates shuffle
	public static void ShuffleArray<T>(T[] arr) {
		for (int i = arr.Length - 1; i > 0; i--) {
			// Range with ints excludes the max, so i+1 lets an element stay in place.
			int r = UnityEngine.Random.Range(0, i + 1);
			T tmp = arr[i];
			arr[i] = arr[r];
			arr[r] = tmp;
		}
	}

	// get the distance between a point and a line segment (Really fast!!)
	public static float SegmentToPointDistance(Vector2 segmentStart, Vector2 segmentEnd, Vector2 point) {
		// A zero-length segment divides by zero and gives NaN.
		Vector2 segV = segmentEnd - segmentStart;
		float len2d = segV.magnitude;
		segV = segV / len2d;
		
		Vector2 pV = point - segmentStart;
		float dist = Vector2.Dot(pV, segV);
		if (dist < 0) {
			return pV.magnitude;
		} else if (dist > len2d) {
			Vector2 segVR = segmentEnd - point;
			return segVR.magnitude;
		}
		
		// The projection falls inside the segment, so the perpendicular distance is used.
		return (segmentStart + dist * segV - point).magnitude;
	}

	public static Vector2 ClosestPointToSegment(Vector2 segmentStart, Vector2 segmentEnd, Vector2 point) {
		Vector2 segV = segmentEnd - segmentStart;
		float len2d = segV.magnitude;
		segV = segV / len2d;
		
		Vector2 pV = point - segmentStart;
		float dist = Vector2.Dot(pV, segV);
		if (dist < 0) {
			return segmentStart;
		} else if (dist > len2d) {
			return segmentEnd;
		}

		return segmentStart + dist * segV;
	}

	// distance from ray to a point
	public static float RayToPointDistance (Ray ray, Vector3 point) {
		// This is the perpendicular distance only when ray.direction is unit length, which Ray
		// normalizes.
		return Vector3.Cross(ray.direction, (point - ray.origin)).magnitude;
	}
	
	// get closets point on a ray to a point
	public static Vector3 ClosestPointInRayToPoint (Ray ray, Vector3 point) {
		return ray.origin + ray.direction * Vector3.Dot(ray.direction, point - ray.origin);
	}
	
	// on tap animations can use this instead of the same gradient we're using elsewhere
	public static Gradient CreateGradientInstance (ref Gradient gradient) {
		GradientColorKey[] originalColorKeys = gradient.colorKeys;
		GradientAlphaKey[] originalAlphaKeys = gradient.alphaKeys;
		
		Gradient clonedGradient = new Gradient();
		
		GradientColorKey[] clonedColorKeys = new GradientColorKey[originalColorKeys.Length];
		GradientAlphaKey[] clonedAlphaKeys = new GradientAlphaKey[originalAlphaKeys.Length];
		
		Array.Copy(originalColorKeys, clonedColorKeys, originalColorKeys.Length);
		Array.Copy(originalAlphaKeys, clonedAlphaKeys, originalAlphaKeys.Length);
		
		// The original key arrays are assigned. The Gradient setters take the arrays by value, so
		// the result is still independent of the source.
		clonedGradient.colorKeys = originalColorKeys;
		clonedGradient.alphaKeys = originalAlphaKeys;
		
		return clonedGradient;
	}

	// the farther away the closer to min max
	public static float SoftClamp(float value, float delta, Vector2 minMax, float dampeningDistance = 1.0f) {
		float newVal = value + delta;
		float finVal = Mathf.Clamp(value + delta, minMax.x, minMax.y);
		float dist = finVal - newVal;
		// The clamped step shrinks toward zero as the overshoot nears dampeningDistance. E.g.
		// value=9, delta=2, range 0..10, damping 2: overshoot 1 gives 9+lerp(1,0,0.5)=9.5.
		return value + Mathf.Lerp(finVal - value, 0.0f, Mathf.Abs(dist) / dampeningDistance);
	}

	public static Transform FindChildRecursively(Transform trans, string name) {
		List<Transform> nodesToVisit = new List<Transform>();
		nodesToVisit.Add(trans);
		
		// Breadth-first search, so the shallowest match wins and trans itself is checked first.
		while (nodesToVisit.Count > 0) {
			Transform current = nodesToVisit[0];
			
			if (current.name.Equals(name))
				return current;
			
			nodesToVisit.RemoveAt(0);
			foreach (Transform child in current) {
				nodesToVisit.Add(child);
			}
		}
		
		return null;
	}
};
