/*
 * Drives three clock hands from the system time, rotating each around its local x axis. The
 * seconds and minutes hands animate along their curves from their current rotation to a new target
 * whenever the value changes. The hour hand is set directly from the fractional hour every frame.
 */
using System;
using UnityEngine;

public class Clock : MonoBehaviour {

	public AnimationCurve secondsCurve;
	public AnimationCurve minutesCurve;

	float _secondsAnimationTime;
	Quaternion _secondsStartRotation;
	Quaternion _secondsEndRotation;

	float _minutesAnimationTime;
	Quaternion _minutesStartRotation;
	Quaternion _minutesEndRotation;

	public Transform hoursTrans;
	public Transform minutesTrans;
	public Transform secondsTrans;

	/// <summary>
	/// Each constant is degrees per unit: 12 hours × 30 = 360 and 60 × 6 = 360.
	/// </summary>
	const float hoursToDegrees = 30 ; 
	const float minutesToDegrees = 6 ; 
	const float secondsToDegrees = 6 ; 

	/// <summary>
	/// Starting at -1 makes the first Update count as a change and set the targets.
	/// </summary>
	int _secondsAmount = -1;
	int _minutesAmount = -1;

	public void Update()
	{
		var dateTime = DateTime.Now;

		var seconds = dateTime.Second;
		if (seconds != _secondsAmount)
		{
			_secondsAnimationTime = Time.time;
			_secondsStartRotation = secondsTrans.localRotation;
			_secondsEndRotation = Quaternion.Euler(-seconds * secondsToDegrees, 0, 0);
			_secondsAmount = seconds;
		}

		var deltaTimeSeconds = Time.time - _secondsAnimationTime;
		// The curve is evaluated at the seconds elapsed since the last change, and SlerpUnclamped
		// lets curve values above 1 overshoot the target.
		secondsTrans.localRotation = Quaternion.SlerpUnclamped(_secondsStartRotation, _secondsEndRotation, secondsCurve.Evaluate(deltaTimeSeconds));

		var minutes = dateTime.Minute;
		if (minutes != _minutesAmount)
		{
			_minutesAnimationTime = Time.time;
			_minutesStartRotation = minutesTrans.localRotation;
			_minutesEndRotation = Quaternion.Euler(-minutes * minutesToDegrees, 0, 0);
			_minutesAmount = minutes;
		}

		deltaTimeSeconds = Time.time - _minutesAnimationTime;
		minutesTrans.localRotation = Quaternion.SlerpUnclamped(_minutesStartRotation, _minutesEndRotation, minutesCurve.Evaluate(deltaTimeSeconds));

		var timeOfDate = DateTime.Now.TimeOfDay;
		// Fractional hours move the hand smoothly; for example, 3:30 gives 3.5 × 30 = 105 degrees.
		hoursTrans.localRotation = Quaternion.Euler(-(float)timeOfDate.TotalHours * hoursToDegrees, 0, 0);
	}
}
