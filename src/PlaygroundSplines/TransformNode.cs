/*
 * Wraps an optional Transform as a spline node; Update must run before the getters, caching the
 * world position, the previous one and the position in the spline's local space.
 */
using UnityEngine;

namespace PlaygroundSplines
{
	[System.Serializable]
	public class TransformNode
	{
		public bool			enabled;

		public Transform	transform;

		bool				isAvailable;


		#region cached datas
		Vector3	position;
		Vector3	inversePosition;
		Vector3 previousPosition;

		public TransformNode ()
		{
		}

		public bool	Update (Transform splineTransform)
		{
			if (enabled && transform != null)
			{
				// Shifting before reading keeps one Update of history for GetPositionDelta.
				previousPosition = position;
				position = transform.position;
				inversePosition	= splineTransform.InverseTransformPoint (transform.position);
				isAvailable = true;

				return true;
			}
			else
			{
				isAvailable = false;
				return false;
			}
		}

		public bool	IsAvailable ()
		{
			return enabled && isAvailable;
		}

		public Vector3	GetPosition ()
		{
			return position;
		}

		public Vector3	GetInvsersePosition ()
		{
			return inversePosition;
		}

		public void	SetPosition (Vector3 newPosition)
		{
			if (transform == null)
				return;
			transform.position = newPosition;
		}

		public void	Translate (Vector3 translation)
		{
			if (transform == null)
				return;
			transform.position += translation;
		}

		public Vector3	GetPositionDelta ()
		{
			// Gives previous minus current, the reverse of the movement: moving from (0,0,0) to
			// (1,0,0) returns (-1,0,0).
			return previousPosition - position;
		}
		#endregion
	}
}
