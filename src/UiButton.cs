/*
 * Base class for 3D buttons. Setup finds the collider, animation and renderer on the object or its
 * children, picks a graphics transform and applies hideOnStart. Press, Release and ReleaseOutside
 * update the pressed and on-button flags, optionally play a clip and, for the releases, drop the
 * held touch. They also decide whether later OnIn and OnOut calls, made from UpdateOnButton as a
 * held touch moves on and off the button, replay the press and release-outside clips.
 * InterestedInTouch tests a touch by raycasting the collider from a GUI camera.
 */
using UnityEngine;
using System;

public class UiButton : MasterBehaviour
{
	public bool hideOnStart;
	public bool visible;
	[NonSerialized]
	public bool onButton;
	public Collider ccCollider;
	public Animation ccAnimation;
	[HideInInspector]
	public GameObject ccGameObject;
	public Renderer ccRenderer;
	[HideInInspector]
	public Transform graphicsTransform;
	[NonSerialized]
	public bool isPressed;
	/// <summary>
	/// When true, OnIn and OnOut replay the default press and release-outside clips; each press and
	/// release overload sets it.
	/// </summary>
	bool _animationsPlayOnLogicChange;
	public STTouch touch;
	public float fadeLength = 0.2f;
	/// <summary>
	/// Default clip names used by the bool overloads and by OnIn and OnOut.
	/// </summary>
	static string _pressAnimation = "ButtonPressAnimation";
	static string _releaseAnimation = "ButtonReleaseAnimation";
	static string _releaseOutsideAnimation = "ButtonReleaseOutsideAnimation";
	
	#region MasterBehaviour
	public override void Setup ()
	{	
		ccGameObject = gameObject;
		// The collider is looked up only on this object; the animation and renderer fall back to
		// children when missing here.
		if (ccCollider == null)
		{
			ccCollider = GetComponent<Collider>();
		}
		if (ccAnimation == null)
		{
			ccAnimation = GetComponent<Animation>();
		}
		if (ccRenderer == null)
		{
			ccRenderer = GetComponent<Renderer>();
		}
		if (ccAnimation == null)
		{
			ccAnimation = GetComponentInChildren<Animation>();
		}
		if (ccRenderer == null)
		{
			ccRenderer = GetComponentInChildren<Renderer>();
		}
		/* if there are other children, we take the first one
		 * asuming that is the graphics child :)
		 */
		if (transform.childCount > 0)
		{
			graphicsTransform = transform.GetChild(0);
		}
		else
		{
			// With no children the button's own transform serves as the graphics transform.
			graphicsTransform = transform;
		}
		if (hideOnStart)
		{
			ccGameObject.SetActive(false);
		}
		// After this, Show and Hide change only the flag, not whether the object is active.
		visible = !hideOnStart;
	}
	#endregion
	
	#region VIRTUAL METHODS
	/// <summary>
	/// Plays the given clip at once, without a crossfade, and turns off replays on later in and out
	/// changes.
	/// </summary>
	public virtual void Press (string animationClipName, STTouch touch)
	{
		isPressed = true;
		onButton = true;
		
		_animationsPlayOnLogicChange = false;
		ccAnimation.Play(animationClipName);
	}

	public virtual void Press(bool playAnimation = true, bool activate = true)
	{
		isPressed = true;
		onButton = true;
		
		_animationsPlayOnLogicChange = playAnimation;
		if (playAnimation)
		{
			PlayAnimation (_pressAnimation);
		}
	}
	protected void PlayAnimation(string animationName)
	{
		// A missing Animation or clip is skipped silently; otherwise it crossfades over
		// fadeLength, 0.2 s by default.
		if (ccAnimation != null && ccAnimation[animationName] != null)
		{
			ccAnimation.CrossFade(animationName, fadeLength);
		}
	}	

	public virtual void Release (bool playAnimation = true)
	{
		isPressed = false;
		onButton = false;
		// Unlike the other releases, in and out replays are turned on even when no clip is played.
		_animationsPlayOnLogicChange = true;
		
		if (playAnimation)
		{
			PlayAnimation (_releaseAnimation);
		}
		
		ReleaseTouch ();
	}

	public virtual void Release (string animationClipName)
	{
		isPressed = false;
		onButton = false;
		
		_animationsPlayOnLogicChange = false;
		PlayAnimation (animationClipName);
		
		ReleaseTouch ();
	}

	public virtual void ReleaseOutside (string animationClipName)
	{
		isPressed = false;
		onButton = false;
		
		_animationsPlayOnLogicChange = false;
		PlayAnimation (animationClipName);
		
		ReleaseTouch ();
	}


	/// <summary>
	/// Defaults to no animation, unlike Release, which defaults to playing one.
	/// </summary>
	public virtual void ReleaseOutside(bool playAnimation = false)
	{
		isPressed = false;
		onButton = false;
		
		_animationsPlayOnLogicChange = playAnimation;
		if (playAnimation)
		{
			PlayAnimation (_releaseOutsideAnimation);
		}
		
		ReleaseTouch ();
	}

	public virtual bool IsPressed()
	{
		return isPressed;
	}

	public virtual void SetAnimation (string animationName, float animationTime)
	{
		// Requires the named clip to exist, since its state is read without a check.
		ccAnimation [animationName].time = animationTime;
		ccAnimation.Play(animationName);
	}

	// Called by the manager to say that this guy must take the touch
	public virtual bool RaycastTouch(STTouch touch, Camera camera = null)
	{
		return InterestedInTouch(touch, false, camera);
	}

	public virtual bool InterestedInTouch(STTouch touch, bool ignoreIfHasOne = true, Camera camera = null)
	{
		// With the default ignoreIfHasOne, a button already holding a touch rejects new ones;
		// without a collider the result is always false.
		if (!ignoreIfHasOne || this.touch == null)
		{
			if (ccCollider != null)
			{
				// Camera order: the one passed in, else the game's GUI camera, else the main
				// menu's; the ray is tested up to distance 100.
				Ray ray = touch.ToRay(camera != null ? camera : RootBehaviour<Game>.Instance != null ? RootBehaviour<Game>.Instance.cameraManager.guiCamera : RootBehaviour<MainMenuManager>.Instance.guiManager.guiCamera);
				RaycastHit raycastHit;
				return ccCollider.Raycast (ray, out raycastHit, 100);
			}
		}
		return false;
	}

	// Called by the graphics manager
	public virtual void UpdateTouch()
	{
		// Drops the held touch once it reaches Release.
		if (touch != null && touch.State == STTouchState.Release)
		{
			touch = null;
		}
	}

	public virtual void TakeTouch(STTouch touch)
	{
		this.touch = touch;
	}
	
	public virtual void ReleaseTouch()
	{
		touch = null;
	}

	public virtual bool Compare (Collider other)
	{
		return other == ccCollider;
	}

	public virtual void Show ()
	{
		visible = true;
	}

	public virtual void Hide ()
	{
		visible = false;
	}
	#endregion
	
	#region UiLayoutController
	public virtual void OnOut()
	{
		onButton = false;
		if (_animationsPlayOnLogicChange)
		{
			PlayAnimation (_releaseOutsideAnimation);
		}
	}
	
	public virtual void OnIn()
	{
		onButton = true;
		if (_animationsPlayOnLogicChange)
		{
			PlayAnimation(_pressAnimation);
		}
	}
	
	public virtual bool UpdateOnButton(bool onButton)
	{
		// Only a change of state triggers OnIn or OnOut; the return value is true when the button
		// is hidden.
		if (!this.onButton && onButton)
		{
			OnIn();
		}
		else if (this.onButton && !onButton)
		{
			OnOut();
		}
		return !visible;
	}
	#endregion
	
}
