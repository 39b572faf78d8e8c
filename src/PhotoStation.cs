/*
 * Photo station that, 0.2 seconds after start, loops the character's photo faces on each update,
 * passing false while the photo GUI reports a photo being taken.
 */
using UnityEngine;

public class PhotoStation : Station
{
	private float _timeEnteredPhotoStation;
	
	private Character _character;
	
	public ToolGUIPhoto photoGUI;
	
	public override void Setup()
	{
		base.Setup();
		
		_character = Game.Instance.characterManager.characterInstance;
	}
	
	public override void OnStationStart()
	{
		base.OnStationStart();

		_timeEnteredPhotoStation = Time.time;
	}

	public override void OnStationUpdate()
	{
		base.OnStationUpdate();
		
		if (Time.time > (_timeEnteredPhotoStation + 0.2f) ) {
			_character.characterAnimation.PhotoFacesLoop(!photoGUI.takingPhoto);
		}
	}
	
	public override void OnStationEnd()
	{
		base.OnStationEnd();
		
		// Infinity keeps the update check false until the next start.
		_timeEnteredPhotoStation = Mathf.Infinity;
		
		_character.characterAnimation.PhotoFacesEnd();
	}
}
