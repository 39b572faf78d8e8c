/*
 * When playing, moves this object's position, rotation and scale part way toward a reference
 * transform, weighted by the aspect manager's normalized total viewport width, then destroys the
 * reference object and this component.
 */
using UnityEngine;

public class ScreenAspectTransformAnchor : MasterBehaviour
{
	public Transform maxAspectTransform;

	#region implemented abstract members of MasterBehaviour
	public override void Init()
	{
		if (Application.isPlaying == true)
		{
			float totalVP = RootBehaviour<MainMenuManager>.Instance.aspectManager.GetTotalViewportWidthNormalized();

			// Putting the reference under the same parent keeps its localScale comparable to this
			// object's localScale in the blend below.
			maxAspectTransform.parent = this.transform.parent;

			// A weight of 0 keeps the current pose and 1 takes the reference pose, so 0.5 lands
			// midway; Lerp clamps weights outside 0..1.
			var newPosition = Vector3.Lerp(this.transform.position, maxAspectTransform.position, totalVP);
			var newRotation = Quaternion.Lerp(this.transform.rotation, maxAspectTransform.rotation, totalVP);
			var newScale = Vector3.Lerp(this.transform.localScale, maxAspectTransform.localScale, totalVP);

			this.transform.position = newPosition;
			this.transform.rotation = newRotation;
			this.transform.localScale = newScale;

			GameObject.Destroy(maxAspectTransform.gameObject);
			GameObject.Destroy(this);
		}
	}
	#endregion
}
