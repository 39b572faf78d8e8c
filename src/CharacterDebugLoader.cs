/*
 * Drives a debug panel in the main menu that lets a tester step through the main menu loader's
 * characters, then their hair, animation and voice variations, and finally start the salon with
 * the chosen combination. Start gets the menu manager and its character loader, then selects
 * character 0 through SetIndexes, which every later character change also goes through. Update
 * paints the panel only while the parameter tweaker is showing, and turns touch input off for that
 * time. Each index field is paired with a max, and the tweaker's stepper gets both; the voice
 * index depends on the emotion of the chosen animation.
 */
using UnityEngine;

public class CharacterDebugLoader : MonoBehaviour {

	/// <summary>
	/// Current selections, as indexes into the loader's characterVariationsToLoad and into that
	/// entry's hair, animation and voice arrays; _voiceEmotionTypeIndex picks the voice set from
	/// the animation's emotion.
	/// </summary>
	int _characterIndex;
	int _characterVariationIndex;
	int _characterAnimationIndex;
	int _voiceEmotionTypeIndex;
	int _voiceVariationIndex;

	/// <summary>
	/// Array lengths passed to the tweaker alongside each index; the hair and animation maxes are
	/// only updated when the character has such variations.
	/// </summary>
	int _characterIndexMax;
	int _characterVariationIndexMax;
	int _characterAnimationIndexMax;
	int _voiceVariationIndexMax;

	/// <summary>
	/// Last value of the Load toggle; Update compares against it, so a flip in either direction
	/// starts the salon.
	/// </summary>
	bool _loadSalon;

	MainMenuManager _mainMenuManager;
	MainMenuCharacterLoader _mainMenuCharacterLoader;
	void Start () {
		_mainMenuManager = RootBehaviour<MainMenuManager>.Instance;
		_mainMenuCharacterLoader = _mainMenuManager.characterLoader;

		SetIndexes( _characterIndex );
	}

	/// <summary>
	/// Selects a character and resets its sub-selections: clears the tweaker's painted parameters,
	/// sets hair and animation to 0, then takes the voice set from the emotion of animation 0 and
	/// starts at voice 0. For example, stepping from character 0 to 1 lands on hair 0, anim 0 and
	/// voice 0 of whichever voice set animation 0's emotion maps to.
	/// </summary>
	void SetIndexes( int newCharacterIndex )
	{
		ParameterTweaker.Instance.ClearParameters();
		_characterIndex = newCharacterIndex;
		_characterIndexMax = _mainMenuCharacterLoader.characterVariationsToLoad.Length;

		_characterVariationIndex = 0;

		if ( _mainMenuCharacterLoader.characterVariationsToLoad[_characterIndex].characterVariations.HasHairVariations() )
		{
			_characterVariationIndexMax = _mainMenuCharacterLoader.characterVariationsToLoad[_characterIndex].characterVariations.hairVariations.Length;
		}

		_characterAnimationIndex = 0;

		if ( _mainMenuCharacterLoader.characterVariationsToLoad[_characterIndex].characterVariations.HasAnimationVariations() )
		{
			_characterAnimationIndexMax = _mainMenuCharacterLoader.characterVariationsToLoad[_characterIndex].characterVariations.animationVariations.Length;
		}

		// The voice set follows the animation: its emotion type is mapped to an index into
		// voiceSets, and that set's length bounds the voice index.
		CharacterEmotionType newCharacterEmotionType = _mainMenuCharacterLoader.characterVariationsToLoad[_characterIndex].characterVariations.animationVariations[ _characterAnimationIndex ].characterEmotionType;
		_voiceEmotionTypeIndex = _mainMenuCharacterLoader.characterVariationsToLoad[_characterIndex].characterVariations.voiceVariations.EmotionToVoiceIndex( newCharacterEmotionType );
		_voiceVariationIndex = 0;
		_voiceVariationIndexMax = _mainMenuCharacterLoader.characterVariationsToLoad[_characterIndex].characterVariations.voiceVariations.voiceSets[ _voiceEmotionTypeIndex ].voices.Length;
	}

	void Update()
	{
		// While the panel is up, touch input is deactivated so taps on it do not reach the game;
		// when the panel is hidden, touch is restored and nothing is painted.
		if( ParameterTweaker.Instance.showing )
		{
			if ( SimplyTouch.Instance.IsRunning )
			{
				SimplyTouch.Instance.Deactivate();
			}
		}
		else
		{
			if ( ! SimplyTouch.Instance.IsRunning )
			{
				SimplyTouch.Instance.Reactivate();
			}
			
			return;
		}

		ParameterTweaker.Instance.PaintHeader( "Debug Load Character" );

		// PaintParamter gets the label, current index and max and returns the possibly changed
		// index; a new character returns at once, so the rest of the panel is not painted with the
		// old character's sub-indexes.
		int newValue = ParameterTweaker.Instance.PaintParamter( "Character", "Char: " + _characterIndex.ToString() + " " + _mainMenuCharacterLoader.characterVariationsToLoad[ _characterIndex ].characterPrefab.name, _characterIndex, _characterIndexMax );
		if ( newValue != _characterIndex )
		{
			SetIndexes( newValue );
			return;
		}

		if ( _mainMenuCharacterLoader.characterVariationsToLoad[ _characterIndex ].characterVariations.HasHairVariations() )
		{
			// The hair index is written straight back, since a hair change affects nothing else on
			// the panel.
			_characterVariationIndex = ParameterTweaker.Instance.PaintParamter( "HairVariation", "Hair: " + _characterVariationIndex.ToString() + " " + _mainMenuCharacterLoader.characterVariationsToLoad[ _characterIndex ].characterVariations.hairVariations[ _characterVariationIndex ].name, _characterVariationIndex, _characterVariationIndexMax );
		}
		
		if ( _mainMenuCharacterLoader.characterVariationsToLoad[ _characterIndex ].characterVariations.HasAnimationVariations() )
		{
			// Unlike hair, an animation change must recompute the voice set, so it is detected by
			// comparing against the stored index.
			int animationIndex = ParameterTweaker.Instance.PaintParamter( "AnimationVariation", "Anim: " + _characterAnimationIndex.ToString() + " " + _mainMenuCharacterLoader.characterVariationsToLoad[ _characterIndex ].characterVariations.animationVariations[ _characterAnimationIndex ].name, _characterAnimationIndex, _characterAnimationIndexMax );
			if ( animationIndex != _characterAnimationIndex )
			{
				_characterAnimationIndex = animationIndex;
				CharacterEmotionType newCharacterEmotionType = _mainMenuCharacterLoader.characterVariationsToLoad[ _characterIndex ].characterVariations.animationVariations[ _characterAnimationIndex ].characterEmotionType;
				_voiceEmotionTypeIndex = _mainMenuCharacterLoader.characterVariationsToLoad[_characterIndex].characterVariations.voiceVariations.EmotionToVoiceIndex( newCharacterEmotionType );
				// A new animation can select a different voice set, so the voice index starts
				// over with that set's max, and the panel is painted afresh next frame, as after a
				// character change, so the voice entry does not keep the old set's index.
				_voiceVariationIndex = 0;
				_voiceVariationIndexMax = _mainMenuCharacterLoader.characterVariationsToLoad[_characterIndex].characterVariations.voiceVariations.voiceSets[ _voiceEmotionTypeIndex ].voices.Length;
				ParameterTweaker.Instance.ClearParameters();
				return;
			}
		}
			
		// The label looks the voice up in the current set, which relies on _voiceVariationIndex
		// having been reset whenever the set changed.
		_voiceVariationIndex = ParameterTweaker.Instance.PaintParamter( "VoiceVariation", "Voice: " + _voiceVariationIndex.ToString() + " " + _mainMenuCharacterLoader.characterVariationsToLoad[ _characterIndex ].characterVariations.voiceVariations.voiceSets[ _voiceEmotionTypeIndex ].voices[ _voiceVariationIndex ].name, _voiceVariationIndex, _voiceVariationIndexMax );

		// The toggle's state itself is not used; any change, on or off, hides the GUI and
		// transitions to the salon with the current selection.
		bool loadSalon = ParameterTweaker.Instance.PaintParameter( "Load", _loadSalon );
		if ( loadSalon != _loadSalon )
		{
			MelreDor.Facade.HideGUI( false );
			_loadSalon = loadSalon;

			// The CharacterVariation gathers the chosen hair, animation and voice entries and goes
			// with the character prefab to TransitionToSalon.
			CharacterVariation variation = new CharacterVariation();
			variation.animationVariation = _mainMenuCharacterLoader.characterVariationsToLoad[ _characterIndex ].characterVariations.animationVariations[ _characterAnimationIndex ];
			variation.hairVariation = _mainMenuCharacterLoader.characterVariationsToLoad[ _characterIndex ].characterVariations.hairVariations[ _characterVariationIndex ];
			variation.voiceVariation = _mainMenuCharacterLoader.characterVariationsToLoad[ _characterIndex ].characterVariations.voiceVariations.voiceSets[ _voiceEmotionTypeIndex ].voices[ _voiceVariationIndex ];


			_mainMenuManager.TransitionToSalon( _mainMenuCharacterLoader.characterVariationsToLoad[ _characterIndex ].characterPrefab, variation );
		}
	}
}
