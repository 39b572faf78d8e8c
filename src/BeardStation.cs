/*
 * Beard station that keeps a flap of extra tools closed until the character has a visible beard,
 * and selects the grow lotion tool while it stays closed. Opening the flap plays its open clips
 * and the intro sound. A pending selection picks the scissors once the flap reaches its open idle
 * clip. On end, the flap closes again if the beard is gone.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class BeardStation : Station
{
	public Animation toolFlap;
	
	public ToolGUI growLotionToolGUI;
	public ToolGUI scissorsToolGUI;
	public List<ToolGUI> toolsInFlap;
	
	public SAEffect beardStationIntroSound;
	
	private float _timeEnteredBeardStation;
	
	private Character _character;
	
	private bool _flapClosed = true;
	private bool _pendingToSelectTool;
	
	public override void Setup()
	{
		base.Setup();
		
		_character = Game.Instance.characterManager.characterInstance;
		
		// With a beard already visible at setup, the inherited default selection is cleared so
		// that update can pick the scissors once the flap is open.
		if (_character.characterHairs.HasVisibleBeard()) {
			selectedToolGUI = null;
			_pendingToSelectTool = true;
		}
	}
	
	public override void OnStationStart()
	{
		base.OnStationStart();
		
		_timeEnteredBeardStation = Time.time;
		
		if (_flapClosed) {
			_flapClosed = !_character.characterHairs.HasVisibleBeard();
			if (_flapClosed) {
				Game.Instance.toolManager.SelectTool(ToolType.BeardGrowingLotion);
			}
			else {
				OpenFlap();
			}
		}
	}
	
	public override void OnStationUpdate()
	{
		base.OnStationUpdate();
		
		// Catches a beard that grows while the station is active.
		if (_flapClosed && _character.characterHairs.HasVisibleBeard()) {
			OpenFlap();
		}
		
		if (Time.time > (_timeEnteredBeardStation + 0.5f) ) {
			_character.characterAnimation.BeardStart();
		}
		
		if (_pendingToSelectTool) {
			if (selectedToolGUI != null) {
				_pendingToSelectTool = false;
			}
			else {
				// Waits for the queued openIdle clip, so the scissors are chosen only after the
				// open clip has finished.
				if (!_flapClosed && toolFlap.IsPlaying("openIdle")) {
					selectedToolGUI = scissorsToolGUI;
					Game.Instance.toolManager.SelectTool(selectedToolGUI.tool);
					_pendingToSelectTool = false;
				}
			}
		}
	}
	
	public override void OnStationEnd()
	{
		base.OnStationEnd();
		
		if (!_flapClosed && !_character.characterHairs.HasVisibleBeard()) {
			toolFlap.CrossFade("close");
			toolFlap.PlayQueued("closeIdle");
			_flapClosed = true;
		}
		
		_character.characterAnimation.BeardEnd();
	}
	
	protected override void SelectToolGUI(ToolGUI selectedToolGUI, STTouch touch = null)
	{
		// While the flap is closed, taps on flap tools are swallowed, and the lotion GUI pokes if
		// it is the selected tool.
		if (_flapClosed) {
			if (toolsInFlap.Contains(selectedToolGUI)) {
				if (this.selectedToolGUI != null && this.selectedToolGUI.tool == ToolType.BeardGrowingLotion) {
					growLotionToolGUI.PokeAnimation();
				}
				return;
			}
			else {
				base.SelectToolGUI(selectedToolGUI, touch);
			}
		}
		else {
			base.SelectToolGUI(selectedToolGUI, touch);
		}
	}
	
	private void OpenFlap()
	{
		_flapClosed = false;
		toolFlap.CrossFade("open");
		toolFlap.PlayQueued("openIdle");
		AudioManager.PlayEffect(beardStationIntroSound);
	}
}
