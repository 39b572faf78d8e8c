/*
 * Collects touches from a proxy and hands them to registered delegates. After a short delay it
 * creates a touch or mouse proxy. Each Update clears the active list, lets the proxy refill it
 * through SubmitTouch, and passes that list to each delegate in priority order. When a UI object
 * is selected or the log viewer is enabled, it releases all touches instead. Static FilterTouch
 * helpers return the first unused touch that matches a state, a condition or both, and two helpers
 * map screen positions into world space through MainCamera.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.EventSystems;

public partial class SimplyTouch : SingleBehaviour<SimplyTouch> {
	public delegate void OnTouchDelegate(List<STTouch> touches);

	public delegate bool TouchCondition (STTouch touch);

	struct TouchDelegate {
		public OnTouchDelegate Delegate;
		public int Priority;
		
		public TouchDelegate(OnTouchDelegate dg, int priority) {
			Delegate = dg;
			Priority = priority;
		}
	}

	public interface TouchProxy {
		bool Update();
		void ReleaseAllTouches();
	};

	TouchProxy proxy;
	List<STTouch> activeTouch;
	List<TouchDelegate> touchDelegates;
	public Camera MainCamera;
	public bool ForceTouchMode = false;
	
	bool started = false;
	bool running = false;
	
	public bool IsRunning { 
		get { return running; } 
	}
	
	void Awake() {
		activeTouch = new List<STTouch>();
		touchDelegates = new List<TouchDelegate>();
		_currentEventSystem = UnityEngine.EventSystems.EventSystem.current;
	}
	
	// Use this for initialization
	void Start() {
		StartCoroutine(StartLater());
	}
	
	/// <summary>
	/// Proxy creation waits for two end-of-frame points. Until then Update returns early because
	/// started is false.
	/// </summary>
	IEnumerator StartLater() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		started = true;
		running = true;
		
		// Use a touch proxy
		if (ForceTouchMode) {
			proxy = new STTouchProxy();
		} else {
			// Device types other than Handheld (Desktop, Console, Unknown) read the mouse.
			switch (SystemInfo.deviceType) {
			case DeviceType.Desktop:
			default:
				proxy = new STMouseProxy();
				break;

			case DeviceType.Handheld:
				proxy = new STTouchProxy();
				break;
			}
		}
	}
	
	private EventSystem _currentEventSystem;
	
	// Update is called once per frame
	void Update() {
		if (!started || !running)
			return;
		
		// Cleared before proxy.Update because the proxy adds this frame's touches through
		// SubmitTouch.
		activeTouch.Clear();
		if (proxy.Update()) {
			// In case a button takes the input
			if (ButtonTookTheTouch() || LogViewer.isEnabled) {
				// ReleaseAll already calls every delegate with an empty list, so this return skips
				// the normal dispatch.
				ReleaseAll();
				return;
			}

			for (int i = 0; i < touchDelegates.Count; ++i) {
				touchDelegates[i].Delegate(activeTouch);
			}
		}
	}

	// highest priorities called first
	public void AddTouchDelegate(OnTouchDelegate dg, int priority) {
		// A delegate that is already registered is ignored, even when a different priority is
		// given.
		if (GetIndexOfTouchDelegate(dg) == -1) {
			touchDelegates.Add (new TouchDelegate(dg, priority));
			touchDelegates.Sort ((TouchDelegate a, TouchDelegate b) => {
				if (a.Priority == b.Priority)
					return 0;

				// Sorts in descending priority, so priorities 1, 5, 3 are called as 5, 3, 1.
				// List.Sort is not stable, so delegates with equal priority have no guaranteed
				// order.
				return a.Priority <= b.Priority ? 1 : -1;
			});
		}
	}
	
	public bool RemoveTouchDelegate(OnTouchDelegate dg) {
		int index = GetIndexOfTouchDelegate(dg);

		if (index != -1) {
			touchDelegates.RemoveAt (index);
			return true;
		}
		
		return false;
	}

	// Index of the entry holding this delegate, or -1.
	int GetIndexOfTouchDelegate(OnTouchDelegate dg) {
		return touchDelegates.FindIndex(entry => entry.Delegate == dg);
	}
	
	public void SubmitTouch(STTouch touch) {
		activeTouch.Add(touch);
	}
	
	public static STTouch FilterTouch(List<STTouch> touches, STTouchState state, TouchCondition condition, bool useUsedTouches = false) {
		for (int i = 0; i < touches.Count; ++i) {
			STTouch check = touches[i];
			
			// Touches marked Used are skipped unless useUsedTouches is set. The first match in
			// list order is returned, or null if nothing matches.
			if (!useUsedTouches && check.Used)
				continue;
			
			if (check.State == state && condition(check)) {
				return check;
			}
		}
		
		
		return null;
	}
	
	public static STTouch FilterTouch(STTouchState state, TouchCondition condition, bool useUsedTouches = false) {
		return FilterTouch(Instance.activeTouch, state, condition, useUsedTouches);
	}
	
	public static STTouch FilterTouch(List<STTouch> touches, TouchCondition condition, bool useUsedTouches = false) {
		for (int i = 0; i < touches.Count; ++i) {
			STTouch check = touches[i];
			
			if (!useUsedTouches && check.Used)
				continue;
			
			if (condition(check)) {
				return check;
			}
		}
		
		
		return null;
	}
	
	public static STTouch FilterTouch(List<STTouch> touches, STTouchState state, bool useUsedTouches = false) {
		for (int i = 0; i < touches.Count; ++i) {
			STTouch check = touches[i];
			
			if (!useUsedTouches && check.Used)
				continue;
			
			if (check.State == state) {
				return check;
			}
		}
		
		return null;
	}
	
	public static STTouch FilterTouch(STTouchState state, bool useUsedTouches = false) {
		for (int i = 0; i < Instance.activeTouch.Count; ++i) {
			STTouch check = Instance.activeTouch[i];
			
			if (!useUsedTouches && check.Used)
				continue;
			
			if (check.State == state) {
				return check;
			}
		}
		
		return null;
	}
	
	public void Deactivate() {
		ReleaseAll();
		running = false;
	}
	
	public void Reactivate() {
		running = true;
	}
	
	internal void ReleaseAll() {
		if (null != proxy) {
			proxy.ReleaseAllTouches();
			// A new list is assigned instead of clearing the old one, so delegates get an empty
			// list and any list kept from an earlier call stays as it was.
			activeTouch = new List<STTouch>();
		
			for (int i = 0; i < touchDelegates.Count; ++i) {
				touchDelegates[i].Delegate(activeTouch);
			}
		}
	}
	
	// Returns whether the touch was taken by a button.
	bool ButtonTookTheTouch() {
		// no event system
		if(_currentEventSystem == null)
			return false;
		
		// Any selected UI object counts as having taken the touch, wherever the touch is.
		if (!_currentEventSystem.currentSelectedGameObject)
			return false;

		return true;
	}
	
	public void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus)
			ReleaseAll();
	}
	
	public static Vector3 ScreenPositionAtZ(Vector3 touchPos, float z) {
		// The third component is the distance from the camera that ScreenToWorldPoint expects,
		// given here as the camera's z minus z.
		return Instance.MainCamera.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, Instance.MainCamera.transform.position.z - z));
	}
	
	public static Vector3 ScreenPositionAtZPerspective(Vector3 touchPos, float z) {
		Camera mainCam = Instance.MainCamera;
		// Builds a plane facing +z through (0, 0, z) and returns the point where the camera ray
		// through touchPos meets it.
		Plane plane = new Plane(Vector3.forward, Vector3.forward * z);
		float dist;
		Ray camRay = mainCam.ScreenPointToRay(touchPos);
		plane.Raycast(camRay, out dist);
		return camRay.GetPoint(dist);
	}
};
