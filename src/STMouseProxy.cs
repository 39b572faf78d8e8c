/*
 * Feeds mouse input to SimplyTouch as touches. Each frame Update steps one STTouch per mouse
 * button through Release, Press, Hold and back to Release. It submits a touch while it is held or
 * on the frame its state changes.
 */
using UnityEngine;

public class STMouseProxy : SimplyTouch.TouchProxy
{
	STTouch mouseTouch1;
	STTouch mouseTouch2;
	STTouch mouseTouch3;
	Vector3 holdPos;
	STTouch holdTouch;

	SimplyTouch st;
	
	public STMouseProxy()
	{
		st = SimplyTouch.Instance;
		
		mouseTouch1 = new STTouch();
		mouseTouch2 = new STTouch();
		mouseTouch3 = new STTouch();
		holdTouch = new STTouch();
	}
	
	public bool Update()
	{
		Vector2 pos = Input.mousePosition;
		bool changed = processTouch(ref mouseTouch1, Input.GetMouseButton(0), pos);
		changed |= processTouch(ref mouseTouch2, Input.GetMouseButton(1), pos);
		// The call sits before the || so the third button is always processed and never
		// short-circuited.
		return processTouch(ref mouseTouch3, Input.GetMouseButton(2), pos) || changed;
	}
	
	bool processTouch(ref STTouch mouseTouch, bool isDown, Vector2 pos)
	{
		STTouchState initialState = mouseTouch.State;
		
		switch (mouseTouch.State)
		{
		case STTouchState.Press:
			mouseTouch.State = isDown ? STTouchState.Hold : STTouchState.Release;
			break;
		case STTouchState.Hold:
			mouseTouch.State = isDown ? STTouchState.Hold : STTouchState.Release;
			break;
		case STTouchState.Release:
			mouseTouch.State = isDown ? STTouchState.Press : STTouchState.Release;

			// A new press starts with cleared UserData and Used, so earlier holders don't keep it.
			if (mouseTouch.State == STTouchState.Press)
			{
				mouseTouch.UserData = null;
				mouseTouch.Used = false;
			}
			break;
		}
		
		if (isDown)
		{
			if (mouseTouch.State == STTouchState.Press)
			{
				mouseTouch.StartPosition.x = Mathf.Clamp(pos.x, 0, Screen.width);
				mouseTouch.StartPosition.y = Mathf.Clamp(pos.y, 0, Screen.height);
				mouseTouch.StartTime = Time.time;
				// PrevPosition equals the start on the press frame, so the first movement delta is
				// zero.
				mouseTouch.PrevPosition = mouseTouch.StartPosition;
			}
			else
				mouseTouch.PrevPosition = mouseTouch.Position;
			mouseTouch.Position.x = Mathf.Clamp(pos.x, 0, Screen.width);
			mouseTouch.Position.y = Mathf.Clamp(pos.y, 0, Screen.height);
			mouseTouch.FramesDown ++;
		}
		else
		 	mouseTouch.FramesDown = 0;
		
		if (mouseTouch.State == STTouchState.Hold || initialState != mouseTouch.State)
		{
			st.SubmitTouch(mouseTouch);
			return true;
		}
		else
			return false;
	}
		
	// Force the touch states to be released
	public void ReleaseAllTouches()
	{
		// If a button is still down next frame its touch becomes a fresh Press; if it is up the
		// touch stays Release and nothing is submitted.
		mouseTouch1.State = STTouchState.Release;
		mouseTouch2.State = STTouchState.Release;
		mouseTouch3.State = STTouchState.Release;
		holdTouch.State = STTouchState.Release;
	}
}
