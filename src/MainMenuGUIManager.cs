/*
 * Routes touches on the main menu to the start, random and back buttons and to a polaroids
 * collider. A press captures one touch and records the collider it went down on. Later calls track
 * whether the touch is still over that same button, and a release acts only when lifted over it:
 * start opens character select, random throws in cards, back returns to the start screen. All
 * input is ignored during menu transitions. The other methods show and remove each screen's
 * buttons, and the gameObject field holds the tip object attached to the random button.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenuGUIManager : MasterBehaviour
{
	public Camera guiCamera;
	public UiAnimationCurveButton startButton;
	public UiAnimationCurveButton backButton;
	public Collider polaroidsButton;
	public UiAnimationCurveRotationButton randomButton;
	public OverlayTransition overlay;
	public StencilOverlay stencilOverlay;
	STTouch _touch;
	[System.NonSerialized]
	MainMenuManager _mainMenuManager;
	Collider _touchDownButtonCollider;
	public GameObject gameObject;
	
	public override void Setup ()
	{
		_mainMenuManager = RootBehaviour<MainMenuManager>.Instance;
		// Touches are delivered at gui priority, 18, the highest of the named levels in
		// STTouchPriority.
		SingleBehaviour<SimplyTouch>.Instance.AddTouchDelegate (OnTouch, STTouchPriority.gui);
		// Moves both character-select buttons down by 1.1 once, at setup.
		backButton.transform.localPosition -= new Vector3(0, 1.1f, 0);
		randomButton.transform.localPosition -= new Vector3(0, 1.1f, 0);
	}
	
	public void OnTouch (List<STTouch> touches)
	{
		// A captured touch stays in _touch through a transition and is handled by the first call
		// after it.
		if (_mainMenuManager.IsInTransition())
		{
			return;
		}
		
		bool inStart = _mainMenuManager.IsInStartScreen ();
		if (_touch == null)
		{
			// A new touch is taken only when nothing is captured and no button is recorded as
			// pressed.
			STTouch touch = SimplyTouch.FilterTouch(STTouchState.Press, false);
			if (touch != null && _touchDownButtonCollider == null)
			{
				if (inStart)
				{
					// The polaroids count only while the start button is enabled; either hit
					// presses the start button, and the recorded collider tells which one was
					// touched.
					bool onPolaroids = startButton.IsEnabled() && PolaroidButtonInterestedInTouch (touch);
					if (startButton.InterestedInTouch(touch) || onPolaroids)
					{
						startButton.Press(true);
						_touch = touch;
						_touch.Used = true;
						_touchDownButtonCollider = onPolaroids ? polaroidsButton : startButton.ccCollider;
					}
				}
				else
				{
					// Random is tested first, so a touch over both buttons goes to random.
					if (randomButton.InterestedInTouch(touch))
					{
						randomButton.Press(true);
						_touch = touch;
						_touch.Used = true;
						_touchDownButtonCollider = randomButton.ccCollider;
					}
					else if (backButton.InterestedInTouch(touch))
					{
						backButton.Press(true);
						_touch = touch;
						_touch.Used = true;
						_touchDownButtonCollider = backButton.ccCollider;
						// Pressing back hides the tip object straight away.
						gameObject.SetActive(false);
					}
				}
			}
		}
		else
		{
			// Each flag requires the right screen, the touch still hitting the button, and the
			// press having begun on that same button; passing false skips the button's own
			// held-touch check.
			bool inButtonStart = inStart && 
				((_touchDownButtonCollider == startButton.ccCollider && startButton.InterestedInTouch (_touch, false)) ||
				 (_touchDownButtonCollider == polaroidsButton && PolaroidButtonInterestedInTouch(_touch)));
			bool inButtonRandom = !inStart && randomButton.InterestedInTouch (_touch, false) && _touchDownButtonCollider == randomButton.ccCollider;
			bool inButtonBack = !inStart && backButton.InterestedInTouch (_touch, false) && _touchDownButtonCollider == backButton.ccCollider;
			bool gotoStartScreen = false;
			if (_touch.State == STTouchState.Release)
			{
				if (inStart)
				{
					if (inButtonStart)
					{
						startButton.Release(true);
						_mainMenuManager.GotoCharacterSelect();
					}
					else
					{
						startButton.ReleaseOutside(false);
					}
				}
				else
				{
					if (inButtonRandom)
					{
						randomButton.Release(true);
						_mainMenuManager.characterLoader.ThrowInCards();
					}
					else
					{
						randomButton.ReleaseOutside(false);
					}
					
					if (inButtonBack)
					{
						gotoStartScreen = true;
					}
					else
					{
						backButton.ReleaseOutside(false);
					}
				}
				// The capture is cleared before the back action runs, so the next call starts with
				// no touch held.
				_touchDownButtonCollider = null;
				_touch = null;
				if (gotoStartScreen)
				{
					backButton.Release(true);
					_mainMenuManager.GotoStartScreen(false);
				}
				return;
			}
			else
			{
				// While the touch is held, each button's pressed look follows whether it is still
				// over it, through OnIn and OnOut.
				startButton.UpdateOnButton(inButtonStart);
				randomButton.UpdateOnButton(inButtonRandom);
				backButton.UpdateOnButton(inButtonBack);
			}
		}
	}
	
	bool PolaroidButtonInterestedInTouch (STTouch touch)
	{
		Ray ray = touch.ToRay (guiCamera);
		RaycastHit hit;
		// The ray comes from the GUI camera and is tested against the polaroids collider up to
		// distance 10.
		return polaroidsButton.Raycast (ray, out hit, 10);
	}
	
	public void AppearCharacterSelectGUI ()
	{
		// Replaces the gameObject field with the new tip instance, which becomes a child of the
		// random button; the tip it held is destroyed.
		AssetBundle bundle = AssetBundle.LoadFromFile(Application.dataPath + "!assets/btntip");
		Object.Destroy(gameObject);
		gameObject = Object.Instantiate<GameObject>(bundle.LoadAsset<GameObject>("btntip"));
		gameObject.transform.SetParent(randomButton.transform);
		// Finds the text inside the new clone by its path and moves it down by 160.
		GameObject.Find("btntip(Clone)/Canvas/Text").transform.localPosition -= new Vector3(0, 160f, 0);
		// Unload(false) frees the bundle while keeping the instantiated object.
		bundle.Unload(false);
		backButton.Appear ();
		randomButton.Appear ();
	}
	
	public void AppearStartScreenGUI ()
	{
		startButton.Appear ();
		MelreDor.Facade.ShowGUI (true);
	}
	
	public void RemoveCharacterSelectGUI ()
	{
		backButton.Remove ();
		randomButton.Remove ();
		// Hides the tip object along with the two buttons.
		gameObject.SetActive (false);
	}
	
	public void RemoveStartScreenGUI ()
	{
		// Only the facade GUI is hidden here; the start button is left as it is.
		MelreDor.Facade.HideGUI (true);
	}
}
