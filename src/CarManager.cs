/*
 * Pools cars for all lanes and ticks every lane each frame. Cars go out through GetCar and come
 * back inactive through FreeCar at the end of the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarManager : SingleBehaviour<CarManager>
{
	public CarLane[] carLanes;
	public Car carPrefab;
	public int carsPerLane = 2;

	public AnimationCurve[] carVelocityCurves;

	private List<Car> _carPool;

	void Start()
	{
		_carPool = new List<Car> (carLanes.Length * carsPerLane);
		for (int i = 0; i < carLanes.Length; i++) {
			for (int k = 0; k < carsPerLane; k++) {
				Car car = Utils.InstantiateAndParent (carPrefab, transform);
				car.gameObject.SetActive (false);
				// Inactive cars are parked 42 units below the origin.
				car.transform.position = Vector3.down * 42;
				_carPool.Add (car);
			}
			carLanes [i].Start (this);
		}
	}

	void Update()
	{
		for (int i = 0; i < carLanes.Length; i++) {
			carLanes [i].Update ();
		}
	}

	public Car GetCar()
	{
		// Takes from the front; an empty pool makes the list indexer throw.
		Car car = _carPool [0];
		_carPool.RemoveAt (0);
		return car;
	}

	public void FreeCar(Car car)
	{
		car.gameObject.SetActive (false);
		_carPool.Add (car);
	}

}
