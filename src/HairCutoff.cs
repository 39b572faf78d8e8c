/*
 * Pooled behaviour that animates a cut-off piece of hair. StartAnimating emits particles, sets a
 * random launch velocity and spin, and loads the piece's mesh and material. Update then applies
 * gravity and rotation every frame. When the piece falls below y -2, RemoveMe releases its info
 * and returns the object to the pool.
 */
using UnityEngine;

public class HairCutoff : PoolableBehaviour<HairCutoff>
{
	public MeshRenderer rend;

	public MeshFilter meshFilter;

	private Mesh _mesh;

	private HairCutOffInfo _hairCutOffInfo;

	private AnimationCurve _fallOffCurve;

	private float _animateStartTime;

	/// <summary>
	/// Downward acceleration in units per second squared.
	/// </summary>
	private float _gravity = 20f;

	private Vector3 _velocity;

	private Quaternion _originalRotation;

	private float _rotationAngle;

	private bool _initiated;

	public void Start()
	{
		_fallOffCurve = RootBehaviour<Game>.Instance.curveManager.hairCutOffFallCurve;
		// A new mesh is created and shared with the filter only when none is assigned.
		if (meshFilter.sharedMesh == null)
		{
			_mesh = new Mesh();
			meshFilter.sharedMesh = _mesh;
		}
		_initiated = true;
	}

	public void StartAnimating(HairCutOffInfo hairCutOffInfo)
	{
		// Runs Start itself when called before Unity has started the object.
		if (!_initiated)
		{
			Start();
		}
		EffectType effectType = hairCutOffInfo.effectType;
		Color hairColor = hairCutOffInfo.GetHairColor();
		float timeOffset = Random.Range(0f, 0.5f);
		if (!hairCutOffInfo.isFacialHair)
		{
			timeOffset += 0.5f;
		}
		// Mathf.Lerp clamps its input and the integer range excludes its top, so a cutLength of 1
		// gives 1 to 4 particles and below 0.5 gives 1.
		int amount = Random.Range(1, Mathf.FloorToInt(Mathf.Lerp(1f, 5f, hairCutOffInfo.cutLength)));
		if (!hairCutOffInfo.isShaved)
		{
			Vector3 offset = new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0f);
			RootBehaviour<Game>.Instance.particleEffectsManager.Emit(effectType, hairCutOffInfo.cutPosition + offset, amount, hairColor * (1f - hairCutOffInfo.wetFactor), timeOffset);
		}
		gameObject.SetActive(true);
		_hairCutOffInfo = hairCutOffInfo;
		_animateStartTime = Time.time;
		_rotationAngle = Random.value;
		// With no cut direction, the spin factor is centred on zero; otherwise its sign is
		// opposite to the cut's x direction.
		if (_hairCutOffInfo.cutDirection.sqrMagnitude == 0f)
		{
			_rotationAngle -= 0.5f;
		}
		else
		{
			_rotationAngle *= 0f - Mathf.Sign(_hairCutOffInfo.cutDirection.x);
		}
		// Converts to degrees; a unit cut direction allows up to 90.
		_rotationAngle *= 60f + 30f * _hairCutOffInfo.cutDirection.magnitude;
		_velocity = Vector3.ClampMagnitude(_hairCutOffInfo.cutDirection, 1f + Random.value);
		_velocity.y += 3f + Random.value;
		_velocity.x += Random.value * Mathf.Sign(_velocity.x);
		_velocity = Vector3.ClampMagnitude(_velocity, 4f);
		// Places the piece slightly in front of the head, or behind it for back hair.
		gameObject.transform.position = _hairCutOffInfo.lineRenderer.transform.position + Vector3.forward * ((!_hairCutOffInfo.isBackHair) ? 0.1f : (-0.1f));
		_originalRotation = _hairCutOffInfo.lineRenderer.transform.rotation;
		gameObject.transform.rotation = _originalRotation;
		_hairCutOffInfo.CopyDataToMesh(_mesh);
		rend.material = _hairCutOffInfo.lineRenderer.hairRenderer.material;
	}

	private void Update()
	{
		float time = Time.time - _animateStartTime;
		float fallOffFactor = _fallOffCurve.Evaluate(time);
		_velocity += Vector3.down * _gravity * Time.deltaTime;
		Vector3 newPosition = base.transform.position + _velocity * Time.deltaTime;
		base.transform.position = newPosition;
		// LerpAngle clamps its time, so the spin completes after one second and then holds.
		base.transform.rotation = _originalRotation * Quaternion.AngleAxis(Mathf.LerpAngle(0f, _rotationAngle, time), Vector3.forward);
		if (newPosition.y < -2f)
		{
			RemoveMe();
		}
	}

	private void RemoveMe()
	{
		gameObject.SetActive(false);
		_hairCutOffInfo.Destroy();
		_hairCutOffInfo = null;
		Free();
	}
}
