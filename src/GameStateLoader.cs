/*
 * On Awake, selects the configured starting station through the game's station manager; the hour,
 * day and month fields are only stored here.
 */
using UnityEngine;

public class GameStateLoader : MasterBehaviour {
	
	[Header("Station")]
	public StationType startingStation = StationType.Cutting;
	
	[Header("Time of day")]
	public int hour = -1;
	public int day = -1;
	public ProbabilityTemporalModifier.CustomDate.MonthEnum month;
	
	public void Awake()
	{
		Game game = RootBehaviour<Game>.Instance;
		game.stationManager.Select(startingStation);
	}
}
