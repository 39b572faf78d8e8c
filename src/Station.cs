/*
 * Base station that finds its tool GUIs among its children and routes touch rays to them.
 * OnStationStart presses the remembered tool on entry and plays the intro sound on the first visit
 * only. OnStationStart, OnStationUpdate and OnStationEnd each forward the event to every tool GUI.
 * Subclasses override these lifecycle methods, calling base first, and override SelectToolGUI to
 * filter selections.
 */
using UnityEngine;
using System.Collections.Generic;

public class Station : MasterBehaviour
{
	public StationType type;
	[System.NonSerialized]
	public int arrayIndex = -1;
	public BoxCollider collider;
	public ToolGUI selectedToolGUI;
	public SAEffect stationIntroSound;
	
	public bool toolSelectionOnStationEntry = true;
	
	private ToolGUI[] _toolGUIs;
	
	public bool stationStarted { get; private set; }
	
	private StationDragging _stationDragging;
	
	private bool _stationVisited;
	
	public override void Setup()
	{
		stationStarted = false;
		
		_toolGUIs = GetComponentsInChildren<ToolGUI>();
		
		_stationDragging = Game.Instance.stationManager.stationDragging;
		
		// When nothing is preselected, Setup takes the first child ToolGUI as the default, so at
		// least one child ToolGUI must be present.
		if (selectedToolGUI == null) {
			selectedToolGUI = _toolGUIs[0];
		}
	}
	
	public bool SelectToolFromTouchRay(Ray touchRay, STTouch touch, out bool decreaseSensitivityToStartDrag)
	{
		RaycastHit hit;
		// Only colliders on the ToolGUI layer within 100 units count, and the hit is matched to
		// the tool GUI that owns it.
		if (Physics.Raycast(touchRay, out hit, 100.0f, 1 << ToolGUI.layer)) {
			Collider hitCollider = hit.collider;
			for (int i = 0; i < _toolGUIs.Length; i++) {
				ToolGUI toolGUI = _toolGUIs[i];
				if (toolGUI.HasCollider(hitCollider)) {
					SelectToolGUI(toolGUI, touch);
					decreaseSensitivityToStartDrag = toolGUI.decreaseSensitivityToStartDrag;
					return true;
				}
			}
		}
		
		// The out value is false whenever no tool GUI is hit.
		decreaseSensitivityToStartDrag = false;
		return false;
	}
	
	public void ReleaseToolFromTouchRay(Ray touchRay, STTouch touch)
	{
		RaycastHit hit;
		if (Physics.Raycast(touchRay, out hit, 100.0f, 1 << ToolGUI.layer)) {		
			Collider hitCollider = hit.collider;
			for (int i = 0; i < _toolGUIs.Length; i++) {
				ToolGUI toolGUI = _toolGUIs[i];
				if (toolGUI.HasCollider(hitCollider)) {
					ReleaseToolGUI(toolGUI, touch);
					break;
				}
			}			
		}
	}
	
	public virtual void OnStationStart()
	{
		stationStarted = true;
		if (toolSelectionOnStationEntry && selectedToolGUI != null) {
			selectedToolGUI.Press();
		}
		for (int i = 0; i < _toolGUIs.Length; i++) {
			_toolGUIs[i].OnStationStart();
		}
		
		if (!_stationVisited && stationIntroSound != null) {
			AudioManager.PlayEffect(stationIntroSound);
		}
		_stationVisited = true;
	}
	
	public virtual void OnStationUpdate()
	{
		for (int i = 0; i < _toolGUIs.Length; i++) {
			_toolGUIs[i].OnStationUpdate();
		}
	}
	
	public virtual void OnStationEnd()
	{
		// The guard makes repeated ends harmless: tool GUIs receive OnStationEnd once per start.
		if (stationStarted) {
			stationStarted = false;
			for (int i = 0; i < _toolGUIs.Length; i++) {
				_toolGUIs[i].OnStationEnd();
			}
		}
	}
	
	protected virtual void SelectToolGUI(ToolGUI selectedToolGUI, STTouch touch = null)
	{
		// A tool that cannot be remembered clears the selection but still receives the press.
		if (selectedToolGUI.canBeRememberedAsSelectedToolGUI) {
			this.selectedToolGUI = selectedToolGUI;
		}
		else {
			this.selectedToolGUI = null;
		}
		selectedToolGUI.Press(touch);
	}

	protected virtual void ReleaseToolGUI(ToolGUI releasedToolGUI, STTouch touch = null)
	{
		// Releases are ignored while dragging between stations or for a tool other than the
		// selected one; a tool that cannot be remembered left no selection behind its press.
		if (!_stationDragging.IsDragging() && (selectedToolGUI == releasedToolGUI || (selectedToolGUI == null && !releasedToolGUI.canBeRememberedAsSelectedToolGUI))) {
			releasedToolGUI.Release(touch);
		}
	}
	
	/// <summary>
	/// Returns a new list in child order, which is empty before Setup or when nothing matches.
	/// </summary>
	public List<ToolGUI> GetToolGUIsWithToolTypeInArray(List<ToolType> toolTypes)
	{
		List<ToolGUI> toolGUIs = new List<ToolGUI>();
		if (_toolGUIs != null) {
			for (int i = 0; i < _toolGUIs.Length; i++) {
				if (toolTypes.Contains(_toolGUIs[i].tool)) {
					toolGUIs.Add(_toolGUIs[i]);
				}
			}
		}
		return toolGUIs;
	}
}
