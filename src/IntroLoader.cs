/*
 * Runs the intro loading screen as a state machine that advances one step per LateUpdate. It fades
 * in and asks IntroManager to start loading. It then plays the scissor end clip from the loop's
 * current phase and starts the fade-out. Finally it applies the fade and lets the loaded scene
 * activate. The fade and scissorFade values are written into renderers through a single reused
 * MaterialPropertyBlock, so the shared materials themselves are never changed.
 */
using UnityEngine;

public class IntroLoader : MonoBehaviour
{
	enum IntroStates
	{
		FadeIn,
		LoadingScene,
		ScissorEnd,
		FadeOut,
		FinishLoadingScene
	}
		
	public Animation loaderAnimation;
	public Animation scissorAnimation;
	public Renderer fadeQuadRenderer;
	public Renderer[] scissorRenderers;
	[HideInInspector]
	public float fade;
	[HideInInspector]
	public float scissorFade;
	/// <summary>
	/// Awake replaces this initial value with FadeIn.
	/// </summary>
	IntroStates state = IntroStates.LoadingScene;
	IntroManager _introManager;
	
	MaterialPropertyBlock _materialBlock;
	int _colorID;
	
	Color _fadeColor;
	Color _scissorFadeColor;
		
	public void Awake ()
	{
		_introManager = SingleBehaviour<IntroManager>.Instance;
		
		_colorID      = Shader.PropertyToID("_Color");
		_materialBlock = new MaterialPropertyBlock();
		// Only the alpha comes from fade; the rest of the colour is read from the quad's shared
		// material.
		_fadeColor = fadeQuadRenderer.sharedMaterial.GetColor (_colorID);
		_fadeColor.a = fade;
		
		// The scissor colour is read from the first renderer only and then applied to all of them.
		_scissorFadeColor = scissorRenderers[0].sharedMaterial.GetColor (_colorID);
		
		_materialBlock.SetColor(_colorID, _fadeColor);
		fadeQuadRenderer.SetPropertyBlock(_materialBlock);
		
		state = IntroStates.FadeIn;
		loaderAnimation.Play ("FadeIn");
		UpdateScissorFade();
		Debug.Log ("IntroLoader:" + Application.loadedLevel);
	}
	
	public void LateUpdate ()
	{
		// Each case runs once and moves on; FinishLoadingScene has no case, so the machine stops
		// there.
		switch (state)
		{
		case IntroStates.FadeIn:
			UpdateScissorFade();
			_introManager.LoadNextLevel ();
			state = IntroStates.LoadingScene;
			break;
					
		case IntroStates.LoadingScene:
			AnimationState scissoEndState = scissorAnimation["loader_scissors_end"];
			// '% 1' keeps the loop's fractional phase, e.g. 2.3 gives 0.3, so the end clip
			// continues from where the loop is, played at double speed.
			scissoEndState.normalizedTime = scissorAnimation["loader_scissors_loop"].normalizedTime % 1;
			scissoEndState.speed = 2;
			scissorAnimation.Play (scissoEndState.name);
			state = IntroStates.ScissorEnd;
			break;
		
		case IntroStates.ScissorEnd:
			loaderAnimation.Play ("FadeOut");
			state = IntroStates.FadeOut;
			break;

		case IntroStates.FadeOut:
			UpdateScissorFade();
			_fadeColor.a = fade;
			
			// The same block serves the scissors, so its colour is set again before it is applied
			// to the quad.
			_materialBlock.SetColor(_colorID, _fadeColor);
			fadeQuadRenderer.SetPropertyBlock(_materialBlock);

			_introManager.FinishLoadingScene ();
			state = IntroStates.FinishLoadingScene;
			break;
		}
	}
	
	/// <summary>
	/// Copies scissorFade into the scissor alpha and applies it to every scissor renderer.
	/// </summary>
	void UpdateScissorFade()
	{
		_scissorFadeColor.a = scissorFade;
		_materialBlock.SetColor(_colorID, _scissorFadeColor);
		for (int i = 0; i < scissorRenderers.Length; i++)
		{
			scissorRenderers[i].SetPropertyBlock(_materialBlock);
		}
	}
}
