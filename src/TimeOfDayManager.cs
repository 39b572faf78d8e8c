/*
 * Sets up sky and weather visuals from the current date. Setup picks a time-of-day entry by hour
 * and a weighted random weather, then loads prefabs of the same names from the resources folder.
 * It tints the background and sky materials and sets the static darkDayTime flag, which cars read
 * for their lights. The date and the last weather roll are static, so they survive between Setup
 * calls; Unsetup clears the date and restores the materials' original colours.
 */
using UnityEngine;
using System;

public class TimeOfDayManager : MonoBehaviour
{

	[Header("Time of day")]
	public TimeOfDayContent[] timeOfDays;

	[Header("Weather")]
	public WeatherContent[] weathers;

	[System.NonSerialized]
	public static bool darkDayTime;

	public string resourcesFolderName = "TimeOfDays/";

	private TimeOfDayDescriptor _timeOfDayInstance;
	private WeatherDescriptor _weatherInstance;

	private Material _backgroundMaterial;
	private Color _backgroundMaterialOriginalColor;

	private Material _skyMaterial;
	private Color _skyMaterialOriginalColor;

	[NonSerialized]
	public static int _hour = -1;
	[NonSerialized]
	public static int _day = -1;
	[NonSerialized]
	public static int _month = -1;
	[NonSerialized]
	static float lastWeatherUpdateTime = -1000000;
	[NonSerialized]
	static WeatherContent currentWeather;

	public void SetDebugDate(int hour, int day, int month)
	{
	}

	public void Setup(Transform trans)
	{
		BackgroundManager backgroundManager = RootBehaviour<Game>.Instance.backgroundManager;
		_backgroundMaterial = backgroundManager.tintMaterial;
		// Original colours are kept so Unsetup can restore them on the shared materials.
		_backgroundMaterialOriginalColor = _backgroundMaterial.color;

		_skyMaterial = backgroundManager.skyTintMaterial;
		_skyMaterialOriginalColor = _skyMaterial.color;

		// Cleared first; a dark time of day or a dark weather turns it on below.
		TimeOfDayManager.darkDayTime = false;

		//Setup Time of day
		DateTime dateTime = DateTime.Now;
		// -1 means unset; once read, the date stays fixed until Unsetup resets it.
		if (_hour == -1) {
			_hour = dateTime.Hour;
		}
		if (_day == -1) {
			_day = dateTime.Day;
		}
		if (_month == -1) {
			_month = dateTime.Month;
		}
		TimeOfDayContent timeOfDay = null;
		for (int i = 0; i < timeOfDays.Length; i++) {
			timeOfDay = timeOfDays [i];
			// Picks the entry before the first one that starts after the current hour. With start
			// times 6, 12 and 20, hour 14 stops at 20 and steps back to 12. Hour 3 stops at the
			// first entry and wraps to 20. Hour 22 never stops and keeps the last entry. An empty
			// array leaves null, and nothing is loaded.
			if (timeOfDay.startTime > _hour) {
				if (i == 0) {
					i = timeOfDays.Length - 1;
				} else {
					i--;
				}
				timeOfDay = timeOfDays [i];
				break;
			}
		}
		if (timeOfDay != null) {
			TimeOfDayDescriptor timeOfDayDescriptor = Resources.Load<TimeOfDayDescriptor>(resourcesFolderName + timeOfDay.name);
			if (timeOfDayDescriptor != null) {
				_timeOfDayInstance = Utils.InstantiateAndParent(timeOfDayDescriptor.gameObject, trans).GetComponent<TimeOfDayDescriptor>();
				_timeOfDayInstance.transform.position = Vector3.zero;

				backgroundManager.skyMeshFilter.sharedMesh = _timeOfDayInstance.backgroundMesh;
				_backgroundMaterial.color = _timeOfDayInstance.tintColor;

				if (timeOfDayDescriptor.dark) {
					TimeOfDayManager.darkDayTime = true;
				}
			}
		}
		//Setup Weather
		WeatherContent weather = null;
		// Weather rolled within the last 30 seconds of real time is reused, so a quick re-setup
		// keeps the same weather.
		if (Time.realtimeSinceStartup - lastWeatherUpdateTime < 30) {
			weather = currentWeather;
		} else {
			lastWeatherUpdateTime = Time.realtimeSinceStartup;
			// Builds cumulative weights: probabilities 2, 0 and 3 give 2, 2 and 5.
			float totalProbability = 0;
			for (int i = 0; i < weathers.Length; i++) {
				WeatherContent weatherContent = weathers [i];
				float weatherProbability = weatherContent.GetProbability (_month, _day, _hour);
				if (weatherProbability > 0) {
					totalProbability += weatherProbability;
				} else {
					weatherContent.startProbability = -1;
				}
				weatherContent.startProbability = totalProbability;
			}
			float probability = UnityEngine.Random.Range (0.0f, totalProbability);
			for (int i = 0; i < weathers.Length; i++) {
				WeatherContent weatherContent = weathers [i];
				// The first entry whose cumulative weight reaches the roll wins; with the weights
				// above, a roll of 3.1 picks the third and 1.5 the first. A total of 0 picks
				// nothing.
				if (weatherContent.startProbability > 0 && probability <= weatherContent.startProbability) {
					weather = weatherContent;
					break;
				}
			}
		}
		currentWeather = weather;
		if (weather != null) {
			WeatherDescriptor weatherDescriptor = Resources.Load<WeatherDescriptor> (resourcesFolderName + weather.name);
			if (weatherDescriptor != null) {
				_weatherInstance = Utils.InstantiateAndParent<WeatherDescriptor> (weatherDescriptor, trans).GetComponent<WeatherDescriptor> ();
				_weatherInstance.transform.position = Vector3.zero;

				// Weather tint multiplies the time-of-day tint on the background but replaces the
				// sky colour.
				_backgroundMaterial.color *= _weatherInstance.tintColor;
				_skyMaterial.color = _weatherInstance.tintColor;

				if (weatherDescriptor.dark) {
					TimeOfDayManager.darkDayTime = true;
				}
			}
		}
	}

	public void OnPause(bool pause)
	{
		// Moves the last roll far enough back that the next Setup rolls new weather.
		lastWeatherUpdateTime = -10000;
	}

	public void Unsetup()
	{
		_hour = -1;
		_month = -1;
		_day = -1;
		// Material restore and instance destruction happen only in play mode.
		if (Application.isPlaying) {
			if (_backgroundMaterial != null) {
				_backgroundMaterial.color = _backgroundMaterialOriginalColor;
				_backgroundMaterial = null;
			}
			if (_skyMaterial != null) {
				_skyMaterial.color = _skyMaterialOriginalColor;
				_skyMaterial = null;
			}
			if (_timeOfDayInstance != null) GameObject.Destroy (_timeOfDayInstance.gameObject);
			if (_weatherInstance != null) GameObject.Destroy (_weatherInstance.gameObject);
			_weatherInstance = null;
			_timeOfDayInstance = null;
		}
	}
}

[System.Serializable]
public class TimeOfDayContent
{
	public string name;
	public float startTime = -1;
	public bool enabled = true;
}

[System.Serializable]
public class WeatherContent
{
	public string name;
	[System.NonSerialized]
	public float startProbability;
	public ProbabilityTemporalModifier[] probabilityModifiers;
	public float probability = 1.0f;
	public bool enabled = true;

	/// <summary>
	/// Gets the probability.
	/// </summary>
	/// <returns>The probability.</returns>
	/// <param name="month">Month 1-12.</param>
	/// <param name="day">Day 1-31 (depending on the month).</param>
	public float GetProbability(int month, int day, int hour)
	{
		float probability = this.probability;
		if (probabilityModifiers != null) {
			for (int i = 0; i < probabilityModifiers.Length; i++) {
				ProbabilityTemporalModifier ptm = probabilityModifiers [i];
				// The first modifier that contains the date replaces the base probability, and
				// later modifiers are not checked.
				if (ptm.ContainsDate (month, day)) {
					probability = ptm.probability;
					break;
				}
			}
		}
		return probability;
	}
}

[System.Serializable]
public class ProbabilityTemporalModifier
{
	public float probability;
	public CustomDate startDate;
	public CustomDate endDate;

	/// <summary>
	/// dateMonth counts from 1 (January) as DateTime does, MonthEnum from 0, so the enum is shifted
	/// by one to compare.
	/// </summary>
	public bool ContainsDate(int dateMonth, int dateDay)
	{
		// Months and days are compared as separate ranges. Start March 1 and end May 31 accept May
		// 15, because 2+1 <= 5 <= 4+1 and 1 <= 15 <= 31.
		if ((int)startDate.month + 1 <= dateMonth && (int)endDate.month + 1 >= dateMonth && startDate.day <= dateDay && endDate.day >= dateDay) {
			return true;
		}
		return false;
	}

	[System.Serializable]
	public class CustomDate
	{
		public enum MonthEnum {
			None = -1,
			January = 0,
			February = 1,
			March = 2,
			April = 3,
			May = 4,
			June = 5,
			July = 6,
			August = 7,
			September = 8,
			October = 9,
			November = 10,
			December = 11
		}
		public MonthEnum month;
		public int day = -1;
	}
}
