/*
 * Turns touches from SimplyTouch into press, release, cancel and hover events for this object's
 * collider. Start registers OnTouch with SimplyTouch at the given Priority, and each call runs
 * ProcessTouches. ProcessTouches either tries to capture one touch by raycasting it against the
 * collider or, while a touch is held, follows that touch until it is released. A captured touch is
 * marked Used so other buttons skip it, and Disable or ReleaseTouch clear that mark.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class STColliderButton : MonoBehaviour
{
	public delegate void STColliderButtonDelegate(STColliderButton button, STTouch touch=null);
	
	public event STColliderButtonDelegate OnSTColliderButtonRelease;
	public event STColliderButtonDelegate OnSTColliderButtonCancel; // Called when released outside the button
	public event STColliderButtonDelegate OnSTColliderButtonPress;
	public event STColliderButtonDelegate OnSTColliderButtonMouseout;
	public event STColliderButtonDelegate OnSTColliderButtonMousein;
	public event STColliderButtonDelegate OnSTColliderButtonMouseMove;  // fires when hold is over the button
	
	private Collider coll;
	
	public bool AllowRollover;
	public bool AllowRollout;  // Use this to allow press or release events to fire outside this button's collider
	public bool AllowMouseout;  // Use this to generate mousein and mouseout events.  Will also allow mouse out to fire mouse release events when used in conjunction with AllowRollout
	[HideInInspector]
	public Camera MainCamera;
	public int Priority = 0;  // higher priority means button will get input first and can block lower priority buttons
	public int HolderLayer = 0;
	
	[HideInInspector]
	public bool Rollover;


	private STTouch touch = null;
	private bool isInside = false;

	[HideInInspector]
	public bool enabled = false;

	public bool IsDown {
		get { return touch != null; }
	}
	
	void Start()
	{
		if (MainCamera == null)
			MainCamera = SimplyTouch.Instance.MainCamera;

		coll = GetComponent<Collider>();
		SimplyTouch.Instance.AddTouchDelegate(OnTouch, Priority);
	}
	
	void OnDestroy()
	{
		if (SimplyTouch.Instance == null)
			return;
		
		SimplyTouch.Instance.RemoveTouchDelegate(OnTouch);
	}
	
	void OnPriorityTouch(List<STTouch> touches)
	{
		if (!enabled)
			return;
		ProcessTouches(touches);
	}
	
	void OnTouch(List<STTouch> touches)
	{
		if (!enabled)
			return;
		ProcessTouches(touches);
	}
	
	public void Enable()
	{
		enabled = true;
	}
	
	public void Disable()
	{
		// Clearing Used lets another button capture the same touch; no event fires here.
		if (touch != null)
			touch.Used = false;
		touch = null;
		enabled = false;
	}

	public void ReleaseTouch()
	{
		if (touch != null)						// if they have a touch, release it
		{
			touch.Used=false;
		}

		// Mouseout fires with the touch still set, before the reference is dropped.
		if (OnSTColliderButtonMouseout != null)
			OnSTColliderButtonMouseout(this, touch);

		this.touch=null;
	}

	public void CaptureTouch(STTouch touch)		// force this collider button to take a touch
	{
		// Runs the normal capture path, so the touch is taken only if nothing is held yet and its
		// state and raycast qualify.
		List<STTouch> touches = new List<STTouch>();
		touches.Add(touch);
		ProcessTouches(touches);
	}

	private void ProcessTouches(List<STTouch> touches)
	{
		if (touch == null)
		{
			foreach (STTouch touch in touches)
			{
				// Without AllowRollover only a fresh, unused press can be captured; with it any
				// press or hold may roll onto the button, and Rollover records that it arrived as
				// a hold.
				if (((AllowRollover == false) && (touch.State == STTouchState.Press) && (!touch.Used)) ||
					(AllowRollover && (touch.State != STTouchState.Release)))
				{
					Rollover = (touch.State != STTouchState.Press);
					Ray ray = MainCamera.ScreenPointToRay(touch.Position);
					RaycastHit hit;
					// Hits farther than 100 units along the ray are ignored, here and in the other
					// raycasts.
					if (coll.Raycast(ray, out hit, 100f))
					{
						this.touch = touch;
						this.touch.Used = true;
						this.touch.HolderLayer = this.gameObject.layer;
						isInside = true;
						
						if (OnSTColliderButtonPress != null)
							OnSTColliderButtonPress(this, this.touch);
						break;
					}
				}
				else
				if ((touch.State == STTouchState.Hold) && (this.gameObject.layer == touch.HolderLayer))
				{
					Ray ray = MainCamera.ScreenPointToRay(touch.Position);
					RaycastHit hit;
					if (coll.Raycast(ray, out hit, 100f))
					{
						this.touch = touch;
						this.touch.Used = true;
						isInside = true;
						
						if (OnSTColliderButtonPress != null)
							OnSTColliderButtonPress(this, this.touch);
						break;
					}
				}
			}
		}
		else
		if (touch.State == STTouchState.Release)
		{
			Ray ray = MainCamera.ScreenPointToRay(touch.Position);
			RaycastHit hit;
			// With AllowRollout any release counts as a release; otherwise lifting off outside the
			// collider reports a cancel.
			if ((coll.Raycast(ray, out hit, 100f)) || (AllowRollout))
			{
				if (OnSTColliderButtonRelease != null)
					OnSTColliderButtonRelease(this, null);
			}
			else
			{
				if (OnSTColliderButtonCancel != null)
					OnSTColliderButtonCancel(this, null);
			}
			touch = null;
		}
		else
		if ((touch.State == STTouchState.Hold) && (AllowMouseout))
		{
			Ray ray = MainCamera.ScreenPointToRay(touch.Position);
			RaycastHit hit;
			if (coll.Raycast(ray, out hit, 100f))
			{
				if ((!isInside) && (OnSTColliderButtonMousein != null))
						OnSTColliderButtonMousein(this, touch);
				else
				if (OnSTColliderButtonMouseMove != null)
						OnSTColliderButtonMouseMove(this, touch);
				isInside = true;
			}
			else
			{
				if ((isInside) && (OnSTColliderButtonMouseout != null))
					OnSTColliderButtonMouseout(this, touch);
				isInside = false;
			}
		}
	}
}
