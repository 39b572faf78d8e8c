using System.Collections.Generic;
using UnityEngine;

namespace PlaygroundSplines
{
	/// <summary>
	/// A chain of cubic Bezier curves: control points 0 to 3 make the first curve, 3 to 6 the next,
	/// and so on, so a spline of n curves has 3n + 1 points, kept in this object's local space. In
	/// Transform mode a point whose node is available follows that node's transform. GetPoint and
	/// GetVelocity answer in world space from the points cached by UpdateSpline, with t running 0 to 1
	/// over the whole chain.
	/// </summary>
	public class PlaygroundSpline : MonoBehaviour
	{
		public SplineMode mode;
		public List<Vector3> ctrlPoints = new List<Vector3> ();
		// Matched to ctrlPoints by index; read in Transform mode only.
		public List<TransformNode> transformNodes = new List<TransformNode> ();

		private Vector3[] _worldPoints;
		private Matrix4x4 _cachedLocalToWorld;

		/// <summary>
		/// Refreshes the nodes, then the cached world points when forced, when the point count
		/// changed, or when this object or a node moved since the last refresh. Points edited in
		/// code need a forced refresh.
		/// </summary>
		public void UpdateSpline (bool forceUpdate)
		{
			bool changed = forceUpdate || _worldPoints == null || _worldPoints.Length != ctrlPoints.Count || transform.localToWorldMatrix != _cachedLocalToWorld;
			if (mode == SplineMode.Transform) {
				for (int i = 0; i < transformNodes.Count && i < ctrlPoints.Count; i++) {
					TransformNode node = transformNodes [i];
					if (node.Update (transform)) {
						ctrlPoints [i] = node.GetInvsersePosition ();
						changed |= node.GetPositionDelta () != Vector3.zero;
					}
				}
			}
			if (!changed) {
				return;
			}

			_cachedLocalToWorld = transform.localToWorldMatrix;
			if (_worldPoints == null || _worldPoints.Length != ctrlPoints.Count) {
				_worldPoints = new Vector3[ctrlPoints.Count];
			}
			for (int i = 0; i < _worldPoints.Length; i++) {
				_worldPoints [i] = _cachedLocalToWorld.MultiplyPoint3x4 (ctrlPoints [i]);
			}
		}

		public Vector3 GetPoint (float t)
		{
			int i = CurveStart (ref t);
			return Bezier.GetPoint (_worldPoints [i], _worldPoints [i + 1], _worldPoints [i + 2], _worldPoints [i + 3], t);
		}

		/// <summary>
		/// The derivative along the whole chain's t, so each curve's own derivative is scaled by the
		/// number of curves.
		/// </summary>
		public Vector3 GetVelocity (float t)
		{
			int i = CurveStart (ref t);
			return Bezier.GetFirstDerivative (_worldPoints [i], _worldPoints [i + 1], _worldPoints [i + 2], _worldPoints [i + 3], t) * ((_worldPoints.Length - 1) / 3);
		}

		/// <summary>
		/// Turns t over the whole chain into the index of its curve's first point and t within that
		/// curve. t is clamped to 0..1; at 1 it is the end of the last curve.
		/// </summary>
		private int CurveStart (ref float t)
		{
			int curveCount = (_worldPoints.Length - 1) / 3;
			if (t >= 1f) {
				t = 1f;
				return (curveCount - 1) * 3;
			}
			t = Mathf.Clamp01 (t) * curveCount;
			int curve = (int)t;
			t -= curve;
			return curve * 3;
		}
	}
}
