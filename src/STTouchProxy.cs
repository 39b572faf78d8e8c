/*
 * Turns Unity's per-frame touches into pooled STTouch objects and submits each one to SimplyTouch.
 * A touch is taken from a pool of 100 when it begins and is matched by finger ID while it moves or
 * holds. It goes back to the pool after its release is submitted. Update reports whether any touch
 * was submitted this frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class STTouchProxy : SimplyTouch.TouchProxy {
	Stack<STTouch> touchPool;
	List<STTouch> touchList;
	SimplyTouch st;

	public STTouchProxy() {
		st = SingleBehaviour<SimplyTouch>.Instance;
		touchPool = new Stack<STTouch>();
		touchList = new List<STTouch>();

		for (int i = 0; i < 100; ++i)
			touchPool.Push(new STTouch());
	}

	public bool Update() {
		bool status = false;
		int actualTouchCount = 0;

		List<STTouch> releaseTouches = null;

		foreach (Touch touch in Input.touches) {
			actualTouchCount++;

			STTouch trackedTouch = null;
			switch (touch.phase) {
			//Press
			case TouchPhase.Began:
				//be sure we don't have too many touches
				if (touchPool.Count == 0)
					continue;

				//get and setup touch
				trackedTouch = touchPool.Pop();

				if (null == trackedTouch)
					continue;

				touchList.Add(trackedTouch);

				// GetTouchById uses fingerId as the key to find this touch in later phases.
				trackedTouch.Index = touch.fingerId;
				trackedTouch.State = STTouchState.Press;
				trackedTouch.UserData = null;
				trackedTouch.FramesDown = 0;
				trackedTouch.Used = false;
				trackedTouch.StartPosition = touch.position;
				trackedTouch.PrevPosition = trackedTouch.StartPosition;
				trackedTouch.StartTime = Time.time;
				
				st.SubmitTouch(trackedTouch);

				status = true;
				break;
				
			//MOVE and HOLD
			case TouchPhase.Moved:
			case TouchPhase.Stationary:
				trackedTouch = GetTouchById(touch.fingerId);

				//can't find it? might be an error
				if (null == trackedTouch)
					continue;
				
				//submit data
				trackedTouch.State = STTouchState.Hold;
				trackedTouch.FramesDown += 1;
				// PrevPosition takes last frame's Position before the bottom of the loop
				// overwrites Position with the new one.
				trackedTouch.PrevPosition = trackedTouch.Position;
				
				st.SubmitTouch(trackedTouch);
				
				status = true;
				break;

			//RELEASE
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				trackedTouch = GetTouchById(touch.fingerId);

				if (null == trackedTouch)
					continue;
				
				//submit data
				trackedTouch.State = STTouchState.Release;
				
				st.SubmitTouch(trackedTouch);
				
				//remove from active touches
				touchList.Remove(trackedTouch);
				
				//be sure the release process is finished
				if (null == releaseTouches)
					releaseTouches = new List<STTouch>();
				
				// Touches go back to the pool only after the loop, so a touch that begins later in
				// this frame cannot reuse an object whose Release state is still in the submitted
				// list.
				releaseTouches.Add(trackedTouch);
				
				status = true;
				break;
			}

			//who knows whats changed
			if (null == trackedTouch)
				continue;
			
			if (trackedTouch.Position != touch.position)
				status = true;
			
			// Runs for every tracked phase, so on Began this also sets the first Position.
			trackedTouch.Position = touch.position;
		}
		
		//clear released touches
		if (null != releaseTouches) {
			foreach (STTouch touch in releaseTouches)
				touchPool.Push(touch);
		}
		
		return status;
	}

	STTouch GetTouchById(int index) {
		foreach (STTouch touch in touchList) {
			if (touch.Index == index)
				return touch;
		}
		return null;
	}
	
	public void ReleaseAllTouches() {
		// Marks each active touch as released and pools it without submitting it.
		// SimplyTouch.ReleaseAll then sends its delegates an empty list.
		foreach(STTouch touch in touchList) {
			touch.State = STTouchState.Release;
			touchPool.Push(touch);
		}
		
		touchList.Clear();
	}
};
