/*
 * Blob shadow that follows the combined bounds of toolBase's mesh renderers. Start records the
 * original position and scale, plus the ratio of that scale to the bounds size. Each LateUpdate
 * moves the shadow halfway toward the bounds centre at its original height and scales it with the
 * bounds size. It also shrinks and fades the shadow as the tool rises.
 */
using UnityEngine;

public class ToolGUIShadow : MonoBehaviour 
{
	public Transform toolBase;

	private MeshRenderer[] _rendererToFollow;
	private Material _material;
	private int _alphaID;
	private float _originalBoundsY;
	private Vector3 _originalPos;
	private Vector3 _originalCastingSize;
	private Vector3 _originalScale;

	private void Start()
	{
		_alphaID = Shader.PropertyToID("_Alpha");
		// Renderer.material gives this object its own material instance, which OnDestroy releases.
		_material = GetComponent<Renderer>().material;
		_rendererToFollow = toolBase.gameObject.GetComponentsInChildren<MeshRenderer>();

		_originalPos = transform.position;
		_originalScale = transform.localScale;
		var bounds = GetCombinedBounds();
		_originalBoundsY = bounds.center.y;
		_originalCastingSize = bounds.size;
		// Stores scale per unit of bounds size, for example scale 2 over bounds 4 gives 0.5.
		// Multiplying the current bounds by this ratio reproduces the original scale.
		_originalCastingSize.x = _originalScale.x / _originalCastingSize.x;
		_originalCastingSize.y = _originalScale.y / _originalCastingSize.y;
		_originalCastingSize.z = _originalScale.z / _originalCastingSize.z;
	}

	private void LateUpdate()
	{
		var bounds = GetCombinedBounds();
		var pos = bounds.center;
		// Clamped before dividing, so the range is 0–10. Lerp clamps t, so the effect saturates at
		// a rise of 0.1; for example, a rise of 0.05 gives scale ×0.9 and alpha 0.8.
		float dY = Mathf.Clamp01(pos.y - _originalBoundsY) / 0.1f;

		pos.y = _originalPos.y;
		transform.position = Vector3.Lerp(_originalPos, pos, 0.5f);
		Vector3 newScale = Vector3.Scale(_originalCastingSize, bounds.size * Mathf.Lerp(1, 0.8f, dY));
		newScale.y = _originalScale.y;
		// The width and depth never shrink below 70% of the original.
		newScale.x = Mathf.Max(newScale.x, _originalScale.x * 0.7f);
		newScale.z = Mathf.Max(newScale.z, _originalScale.z * 0.7f);
		transform.localScale = newScale;
		_material.SetFloat(_alphaID, Mathf.Lerp(1, 0.6f, dY));
	}

	private Bounds GetCombinedBounds()
	{
		// Needs at least one MeshRenderer under toolBase.
		var bounds = _rendererToFollow[0].bounds;
		for(int i = 1; i < _rendererToFollow.Length; i++)
		{
			bounds.Encapsulate(_rendererToFollow[i].bounds);
		}

		return bounds;
	}

	private void OnDestroy()
	{
		Destroy(_material);
	}
}
