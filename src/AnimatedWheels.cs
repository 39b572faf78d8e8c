/*
 * Spins every wheel transform about its local up axis at 150 degrees per second, and can snap each
 * wheel onto its pivot position.
 */
using UnityEngine;

public class AnimatedWheels : MonoBehaviour
{

	public CarWheel[] wheels;
	private float speed = 150.0f;

	void Update()
	{

		for (int i = 0; i < wheels.Length; i++) {
			wheels [i].wheel.Rotate (Vector3.up, speed * Time.deltaTime);
		}
	}

	public void SetWheelsToPivots()
	{
		for (int i = 0; i < wheels.Length; i++) {
			wheels [i].wheel.transform.position = wheels [i].pivot.position;
		}
	}
}
