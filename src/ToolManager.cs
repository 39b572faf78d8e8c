/*
 * Holds the tool set, keeps one selected tool and routes ticks and touches to it. Tools that still
 * need updates while not selected register through RequestPendingUpdates. They are ticked after
 * the selected one until FinishPendingUpdates removes them. Setup needs the character instance and
 * creates the pending list, so it must run before Tick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ToolManager : SubComponent
{
	public Tool [] tools;

	private List<Tool> _toolWithPendingUpdates;

	public Tool selectedTool { get; private set; }
	public ToolType selectedToolType {
		get {
			return selectedTool.type;
		}
	}

	public override void Setup ()
	{
		Character character = RootBehaviour<Game>.Instance.characterManager.characterInstance;
		for (int i = 0; i < tools.Length; i++) {
			tools [i].Setup (character);
		}
		_toolWithPendingUpdates = new List<Tool> (tools.Length);

		if (selectedTool == null) {
			// Falls back to the tool whose type is None; it stays null if there is no such tool.
			selectedTool = ToolTypeToTool (ToolType.None);
		}

		// Touches then arrive through OnTouch at tool priority.
		SingleBehaviour<SimplyTouch>.Instance.AddTouchDelegate(OnTouch, STTouchPriority.tool);
	}

	public void Unsetup()
	{
		for (int i = 0; i < tools.Length; i++) {
			tools [i].Unsetup ();
		}
	}

	public override void Tick ()
	{
		if (selectedTool != null) {
			selectedTool.Tick ();
		}
		for (int i = 0; i < _toolWithPendingUpdates.Count; i++) {
			Tool tool = _toolWithPendingUpdates [i];
			// A tool that is both selected and pending is ticked only once.
			if (selectedTool != tool) {
				tool.Tick ();
			}
		}
	}

	public void RequestPendingUpdates(Tool tool)
	{
		// Duplicates are ignored, so one FinishPendingUpdates call removes the tool.
		if (!_toolWithPendingUpdates.Contains (tool)) {
			_toolWithPendingUpdates.Add (tool);
		}
	}

	public void FinishPendingUpdates(Tool tool)
	{
		_toolWithPendingUpdates.Remove (tool);
	}

	public bool HasTool ()
	{
		return selectedTool != null;
	}

	public void OnTouch(List<STTouch> touches)
	{
		if (selectedTool != null) {
			selectedTool.OnTouch (touches, Time.smoothDeltaTime);
		}
	}

	public void PassTouchFromStation(STTouch touch)
	{
		if (selectedTool != null) {
			selectedTool.OnTouchPassedFromStation (touch, Time.smoothDeltaTime);
		}
	}

	public void SelectTool(ToolType toolType)
	{
		Tool tool = ToolTypeToTool (toolType);
		// Tell the current tool that we will deselect it (unless it's the same tool)
		// The deselect is implicit since the selected tool will be updated after this call is made
		if (selectedTool != null && tool != null && tool.type != selectedTool.type) {
			DeselectTool (selectedTool);
		}
		selectedTool = tool;
		if (selectedTool != null) {
			selectedTool.Select ();
		}
	}

	public void ReleaseTool(ToolType toolType)
	{
		if (selectedTool != null) {
			selectedTool.Release ();
		}
	}

	public bool HasTouch()
	{
		return selectedTool != null && selectedTool.HasTouch ();
	}

	public STTouch FirstTouch()
	{
		// Null when no tool is selected or the selected tool holds no touch.
		if (!HasTouch () || !HasTool ()) {
			return null;
		} else {
			return selectedTool.GetTouch (0);
		}
	}

	private void DeselectTool(Tool tool)
	{
		if (tool != null) {
			tool.Deselect ();
		}
	}

	public Tool ToolTypeToTool(ToolType toolType)
	{
		for (int i = 0; i < tools.Length; i++) {
			Tool tool = tools [i];
			if (tool.type == toolType) {
				return tool;
			}
		}
		return null;
	}

	public List<ToolType> GetUnimplementedToolTypes()
	{
		List<ToolType> unimplementedToolTypes = new List<ToolType> ();
		for (int i = 0; i < tools.Length; i++) {
			// A type counts as unimplemented when its tool is a ToolEmpty.
			if (tools [i] is ToolEmpty) {
				unimplementedToolTypes.Add (tools [i].type);
			}
		}
		return unimplementedToolTypes;
	}
}
