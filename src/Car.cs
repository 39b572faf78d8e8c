/*
 * Drives one pooled traffic car along the first spline of a lane. StartCar resets the timers and
 * picks a random velocity curve, speed and model. Each UpdateCar call then advances a spline
 * parameter, bobs the chassis and steers a looping engine sound by the car's screen position.
 * UpdateCar returns true once the parameter reaches 1, which is how the lane knows to hand the car
 * back.
 */
using UnityEngine;

[System.Serializable]
public class CarWheel
{
	public Transform pivot;
	public Transform wheel;
}

public class Car : MonoBehaviour
{
	public AnimatedWheels wheels;
	public MeshFilter meshFilter;
	public Mesh[] carMeshes;
	
	public Transform chasisTransform;

	public GameObject[] lightGameObjects;

	private CarManager _carManager;
	private CarLane _laneToFollow;

	private float _startTime;
	private float _positionTime;
	private float _speed;
	private AnimationCurve _velocityCurve;
	private float _velocityDuration;

	private Vector3 _chasisLocalPos;
	public AnimationCurve bobbingCurve;
	private float _bobbingDuration;

	public float tyuvalue;

	public SALoop carSound;
	private SASource _carSoundSource;
	private float _soundBasePitch;
	private int _screenWidth;

	public void Awake()
	{
		// Rest position of the chassis; each frame's bobbing offset is added to this value rather
		// than accumulating.
		_chasisLocalPos = chasisTransform.localPosition;
		if (bobbingCurve.length > 0) {
			_bobbingDuration = bobbingCurve.keys [bobbingCurve.length - 1].time;

		}
		_screenWidth = Screen.width;
	}

	public void StartCar(CarLane lane, CarManager carManager)
	{
		for (int i = 0; i < lightGameObjects.Length; i++) {
			lightGameObjects [i].SetActive (TimeOfDayManager.darkDayTime);
		}

		_carManager = carManager;
		_laneToFollow = lane;
		gameObject.SetActive (true);
		_startTime = 0;
		_positionTime = 0;
		_laneToFollow.curves[0].UpdateSpline (false);
		transform.localScale = _laneToFollow.carScaleTransform.localScale;
		_velocityCurve = _carManager.carVelocityCurves[UnityEngine.Random.Range(0, _carManager.carVelocityCurves.Length)];
		// The curve is sampled modulo its last key time, so it repeats for trips longer than one
		// curve cycle.
		_velocityDuration = _velocityCurve.keys[_velocityCurve.length-1].time;
		_speed = UnityEngine.Random.Range (0.075f, 0.2f);

		// Base pitch grows with speed, so speeds from 0.075 to 0.2 map to pitches from 0.975 to
		// 1.1.
		_soundBasePitch = 0.9f + _speed;

		RandomizeModel ();
		// Runs one step at once so the car is placed on the spline before it is first drawn.
		UpdateCar ();
	}

	public bool UpdateCar()
	{
		_startTime += Time.deltaTime;
		// Spline parameter, 0 at the start and 1 at the end; with speed 0.1 and a curve value of
		// 1, the trip takes 10 seconds.
		_positionTime += Time.deltaTime * _speed * _velocityCurve.Evaluate(_startTime % _velocityDuration);
		Vector3 carPos = _laneToFollow.curves[0].GetPoint (_positionTime);
		transform.position = carPos;

		Vector3 pos = _chasisLocalPos;
		// Dividing by 1/tyuvalue multiplies by tyuvalue, so the chassis bobs tyuvalue times per
		// unit of spline progress, looped over the curve's length.
		pos.y += bobbingCurve.Evaluate ((_positionTime / (1 / tyuvalue)) % _bobbingDuration);
		chasisTransform.localPosition = pos;

		float soundX = RootBehaviour<Game>.Instance.cameraManager.mainCamera.WorldToScreenPoint (carPos).x;
		float pan = AudioManager.GetPan (Mathf.Clamp (soundX, 0, _screenWidth));
		// Volume is 1 at screen centre and 0.5 at either edge. It falls to 0 half a screen width
		// beyond an edge, so cars further out stay silent.
		float volume = 1 - Mathf.Abs (soundX / _screenWidth - 0.5f);
		// Pitch starts 0.2 below the base and rises to the base as the car reaches the end.
		float pitch = Mathf.Clamp01(1 - _positionTime) * 0.2f;
		if (volume > 0 && !RootBehaviour<Game>.Instance.changingScene) {
			// The returned source is kept and passed back next frame so the same loop keeps
			// playing.
			_carSoundSource = AudioManager.PlayLoop(carSound, _carSoundSource, pan, volume, _soundBasePitch - pitch);
		}

		return (_positionTime >= 1);
	}

	public void RandomizeModel()
	{
		meshFilter.sharedMesh = carMeshes [UnityEngine.Random.Range (0, carMeshes.Length)];

		Vector3 scale = Vector3.one;
		scale.x = UnityEngine.Random.Range (0.9f, 1.1f);
		scale.y = UnityEngine.Random.Range (0.9f, 1.1f);
		chasisTransform.transform.localScale = scale;

		wheels.SetWheelsToPivots ();
	}

}
