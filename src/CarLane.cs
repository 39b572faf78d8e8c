/*
 * Schedules and advances cars on one lane, borrowing them from CarManager. After a spawn the timer
 * is set to infinity, so a lane runs at most one car, and the next spawn is timed 5 to 10 seconds
 * after that car finishes.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CarLane
{

	public PlaygroundSplines.PlaygroundSpline[] curves;

	public Transform carScaleTransform;

	private CarManager _carManager;

	private List<Car> _cars = new List<Car>();
	private float _spawnNextCarTime;

	public void Start(CarManager carManager)
	{
		_carManager = carManager;
		_spawnNextCarTime = Time.time + Random.Range(5f, 8f);
		carScaleTransform.gameObject.SetActive (false);
	}

	public void Update()
	{
		// Iterates backwards so RemoveAt does not skip the following car.
		for (int i = _cars.Count-1; i >= 0; i--) {
			Car car = _cars [i];
			if (car.UpdateCar ()) {
				_cars.RemoveAt (i);
				_carManager.FreeCar (car);
				_spawnNextCarTime = Time.time + Random.Range (5f, 10f);
			}
		}
		if (Time.time > _spawnNextCarTime) {
			Car car = _carManager.GetCar ();
			car.StartCar (this, _carManager);
			_cars.Add (car);
			_spawnNextCarTime = float.PositiveInfinity;
		}
	}

}
