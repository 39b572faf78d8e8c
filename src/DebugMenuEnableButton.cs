/*
 * A touchable button that toggles the debug overlay: the parameter tweaker plus the FPS counter
 * and vertex graph objects found in the scene. The on/off state is static, so it carries over
 * between scene loads, and Setup resets it to off and hides both objects unless the previously
 * loaded level index is higher than the current one. Touches come from SimplyTouch at tool
 * priority; one press over the collider toggles once and is held as used until released.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugMenuEnableButton : MasterBehaviour
{
	STTouch _touch;
	Collider _touchCollider;
	FPSCounter _fpsCounter;
	VertGraphUpdater _vertGraph;

	static bool active;

	public override void Setup ()
	{
		_touchCollider = GetComponent<Collider>();
		SimplyTouch.Instance.AddTouchDelegate( OnTouch, STTouchPriority.tool );

		// True on first load (previous level -1) or when the previous level index is not above the
		// current one; for example, going from level 2 back to level 1 keeps the current state.
		bool showInfo = SharedGameState.previousLoadedLevel == -1 || SharedGameState.previousLoadedLevel <= Application.loadedLevel;
		if ( showInfo )
		{
			active = false;
		}
		
		_fpsCounter = FindObjectOfType<FPSCounter>();

		if ( showInfo && _fpsCounter != null )
		{
			_fpsCounter.gameObject.SetActive( false );
			FPSCounter.active = false;
		}

		_vertGraph = FindObjectOfType<VertGraphUpdater>();

		if ( showInfo && _vertGraph != null )
		{
			_vertGraph.gameObject.SetActive( false );
			VertGraphUpdater.active = false;
		}

	}

	/// <summary>
	/// A press only counts if a ray from the GUI camera through it hits this collider within 100
	/// units; the touch is then marked used and kept, so no new press is taken until that one
	/// reaches Release.
	/// </summary>
	void OnTouch( List< STTouch > touches )
	{
		if ( _touch == null )
		{
			STTouch newTouch = SimplyTouch.FilterTouch( STTouchState.Press, false );

			if ( newTouch != null )
			{
				Ray r = newTouch.ToRay( RootBehaviour<MainMenuManager>.Instance.guiManager.guiCamera );

				RaycastHit hit;
				if ( _touchCollider.Raycast( r, out hit, 100 ) )
				{
					active = ! active;
					ParameterTweaker.enabled = active;

					if ( _fpsCounter != null )
					{
						FPSCounter.active = active;
						_fpsCounter.gameObject.SetActive( active );
					}

					if ( _vertGraph != null )
					{
						VertGraphUpdater.active = active;
						_vertGraph.gameObject.SetActive( active );
						_vertGraph.enabled = active;
					}
						
					_touch = newTouch;
					_touch.Used = true;
				}
			}
		}
		else
		{
			if ( _touch.State == STTouchState.Release )
			{	
				_touch.Used = false;
				_touch = null;
			}
		}
	}
}
