/*
 * Plays the logo light animation and, every frame, pushes the activation value into its material
 * and shows or hides the depth overlay according to the main menu's screen and transition state.
 */
using UnityEngine;

public class Logo : MonoBehaviour
{
	public Animator animator;
	public float activation;
	public Renderer depthOverlayRenderer;
	public Material activationMaterial;
	
	MainMenuManager _mainMenuManager;
	int _activationID;
	
	// Use this for initialization
	void Start ()
	{
		// Arriving from a lower level index plays the full LightLogo; any other arrival goes
		// straight to idle.
		if (SharedGameState.previousLoadedLevel < Application.loadedLevel)
		{
			animator.Play("LightLogo");
		}
		else
		{
			animator.Play("LightIdle");
		}
		_activationID = Shader.PropertyToID("_activation");
		_mainMenuManager = RootBehaviour<MainMenuManager>.Instance;
	}
	
	// Update is called once per frame
	void Update ()
	{
		activationMaterial.SetFloat(_activationID, activation);
		// During a transition the overlay can only be switched on, when not in the start screen;
		// outside transitions it simply follows the start-screen state.
		if (_mainMenuManager.IsInTransition())
		{
			if (!_mainMenuManager.IsInStartScreen())
			{
				depthOverlayRenderer.enabled = true;
			}
		}
		else
		{
			depthOverlayRenderer.enabled = _mainMenuManager.IsInStartScreen();
		}
	}
	
	public void AppearGUI()
	{
		_mainMenuManager.ShowStartScreenGUI();
	}
}
