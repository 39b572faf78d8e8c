/*
 * Accessories station that, once started, calls the character's props start animation on every
 * update after half a second has passed, and calls props end when the station ends.
 */
using UnityEngine;

public sealed class AccessoriesStation : Station
{
	private float _timeEnteredAccessoriesStation;
	
	private Character _character;
	
	public override void Setup()
	{
		base.Setup();
		
		_character = Game.Instance.characterManager.characterInstance;
	}
	
	public override void OnStationStart()
	{
		base.OnStationStart();
		_timeEnteredAccessoriesStation = Time.time;
	}
	
	public override void OnStationUpdate()
	{
		base.OnStationUpdate();
		
		if (Time.time > (_timeEnteredAccessoriesStation + 0.5f) ) {
			_character.characterAnimation.PropsStart();
		}
	}
	
	public override void OnStationEnd()
	{
		base.OnStationEnd();
		
		_character.characterAnimation.PropsEnd();
	}
}
