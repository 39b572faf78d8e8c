/*
 * Drives one character card in the menu. It places and scales the card for the device aspect,
 * tilts it between preset angles, colours its background with a two-colour gradient and fades a
 * tint overlay. The background uses a private mesh copied from the shared one on first use, and
 * the overlay writes to the renderer's own material instance; OnDestroy destroys both while
 * playing. Update advances a tint fade started by StartFadeOutTint along the character loader's
 * ramp curve until StopFadeOutTint is called.
 */
using UnityEngine;

public class PolaroidPicture : MonoBehaviour 
{
	public MinMaxTransformPosition aspectPositions;
	public Transform aspectMoveTransform;

	public Transform parentTransform;
	/// <summary>
	/// Angles in degrees about the z axis; the toggle index cycles through them.
	/// </summary>
	public float[] toggleRotations = new float[]{-10.0f, 10.0f};
	public Collider touchCollider;
	public MeshRenderer frameRenderer;
	public MeshRenderer backgroundRenderer;
	public MeshFilter backgroundMeshFilter;
	public MeshRenderer tintOverlayRenderer;

	[System.NonSerialized]
	public bool canResizeOnTouch = true;

	private Mesh _backgroundMesh;
	private Color32[] _backgroundMeshColor;

	private int _toggleRotationIndex = 0;
	private Quaternion _initialRotation;
	private bool _hasMaterialInstance = false;

	private float _alpha = 0.0f;

	// Overlay fading
	private bool _fadeOutOverlayTint = false;
	private float _fadeOutStartTime = 0.0f;
	private float _fadeOutTintDuration = 0.0f;
	private MainMenuCharacterLoader _characterLoader;

	void Awake ()
	{
		// Captured in Awake, before any toggle changes the rotation, so SetInitialRotation can
		// restore it.
		_initialRotation = parentTransform.rotation;
	}

	void Start ()
	{
		// deviceAspectNormalized picks a point between the min and max transforms; both aspect
		// values are stored by MainMenuManager.Init.
		aspectMoveTransform.position = aspectPositions.GetPosition (SharedGameState.deviceAspectNormalized);
		aspectMoveTransform.localScale = aspectMoveTransform.localScale * SharedGameState.deviceAspectMultiplier;

		_characterLoader = RootBehaviour<MainMenuManager>.Instance.characterLoader;

		GameObject moveGameObject = aspectMoveTransform.gameObject;

		// Only the card whose collider has exactly this name keeps it enabled; on every other card
		// the collider is switched off.
		if (!touchCollider.name.Equals("Pos0-col")) {
			touchCollider.enabled = false;
		}
	}

	void Update ()
	{
		if (_fadeOutOverlayTint) {
			// Example: a 0.5 second fade started at t = 2.0 gives 0.5 at t = 2.25 before the ramp
			// curve. The clamp then holds it at the end value until StopFadeOutTint.
			float t = (Time.time - _fadeOutStartTime)/_fadeOutTintDuration;
			t = Mathf.Clamp01(t);
			t = _characterLoader.cardsRampFadeCurve.Evaluate(t);
			SetTintOverlay(1.0f - t);
		}
	}

	public void SetNextToggleRotation ()
	{
		// Wraps around, so with two angles the index runs 0, 1, 0. The new angle applies only when
		// SetToCurrentToggleRotation is called.
		_toggleRotationIndex = (_toggleRotationIndex + 1)%(toggleRotations.Length);
	}

	public void SetInitialRotation ()
	{
		parentTransform.rotation = _initialRotation;
	}
	

	public void SetToCurrentToggleRotation () 
	{
		// Sets an absolute world rotation about z, replacing the rotation saved in Awake.
		parentTransform.rotation = Quaternion.AngleAxis (toggleRotations [_toggleRotationIndex], Vector3.forward);
	}

	public float GetCurrentRotationAngle ()
	{
		return toggleRotations [_toggleRotationIndex];
	}

	public void GenerateBackgroundMesh (Color32 topColor, Color32 bottomColor)
	{
		// Built once, and later calls only recolour. Working on a copy keeps the shared mesh of
		// other cards unchanged.
		if (_backgroundMesh == null) {
			Mesh originalMesh = backgroundMeshFilter.sharedMesh;

			_backgroundMesh = new Mesh ();
			_backgroundMesh.vertices = originalMesh.vertices;
			_backgroundMesh.triangles = originalMesh.triangles;
			_backgroundMesh.uv = originalMesh.uv;
			
			_backgroundMeshColor = new Color32[originalMesh.vertices.Length];
			_backgroundMesh.MarkDynamic ();
			
			_backgroundMesh.RecalculateNormals ();
			_backgroundMesh.RecalculateBounds ();
			_backgroundMesh.Optimize ();

			backgroundMeshFilter.sharedMesh = _backgroundMesh;
		}
		SetBackgroundColor(topColor, bottomColor);
	}

	private void SetBackgroundColor (Color32 topColor, Color32 bottomColor)
	{
		for (int i = 0; i < _backgroundMeshColor.Length; ++i) {
			// Vertices 0 and 3 take the bottom colour and all others the top, so the gradient's
			// direction follows the source mesh's vertex order.
			if (i == 0 || i == 3) {
				_backgroundMeshColor[i] = bottomColor;
			} else {
				_backgroundMeshColor[i] = topColor;
			}
		}
		_backgroundMesh.colors32 = _backgroundMeshColor;
	}

	public void StartFadeOutTint(float duration)
	{
		_fadeOutStartTime = Time.time;
		_fadeOutTintDuration = duration;
		_fadeOutOverlayTint = true;
	}

	public void StopFadeOutTint()
	{
		_fadeOutOverlayTint = false;
	}

	public void SetTintOverlay(float alpha)
	{
		_alpha = alpha;
		// Reading .material gives this renderer its own material instance, which OnDestroy
		// releases.
		tintOverlayRenderer.material.SetFloat ("_Alpha", alpha);
		_hasMaterialInstance = true;
	}

	public bool AlphaIsZero ()
	{
		// A disabled overlay counts as zero alpha, while AlphaIsOne also requires the renderer to
		// be enabled.
		return !tintOverlayRenderer.enabled || Mathf.Approximately (_alpha, 0.0f);
	}

	public bool AlphaIsOne ()
	{
		return tintOverlayRenderer.enabled && Mathf.Approximately (_alpha, 1.0f);
	}

	void OnDestroy ()
	{
		if (Application.isPlaying) {
			if (tintOverlayRenderer != null) {
				Destroy (tintOverlayRenderer.material);
			}
			if (_backgroundMesh != null) {
				Destroy (_backgroundMesh);
			}
		}
	}
}

[System.Serializable]
public class MinMaxTransformPosition
{
	public Transform min;
	public Transform max;
	
	/// <summary>
	/// 0 gives min's position and 1 gives max's; Vector3.Lerp clamps, so values outside 0..1 stick
	/// to the ends.
	/// </summary>
	public Vector3 GetPosition (float time)
	{
		return Vector3.Lerp(min.position, max.position, time);
	}
}
