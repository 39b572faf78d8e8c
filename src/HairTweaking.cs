/*
 * Writes the current character's hair, voice, animation and cloth names as headers on the
 * parameter tweaker each frame while the tweaker is enabled, using the character taken from the
 * Game singleton in Start.
 */
using UnityEngine;

public class HairTweaking : MonoBehaviour {

	Character _character;
	ParameterTweaker _tweaker;
	void Start()
	{
		Game game = RootBehaviour<Game>.Instance;
		_character = game.characterManager.characterInstance;
		_tweaker = ParameterTweaker.Instance;
	}

	void Update ()
	{
		if ( _tweaker != null && ParameterTweaker.enabled )
		{
			_tweaker.PaintHeader( "==========================" );
			_tweaker.PaintHeader( "Character Info:" );
			_tweaker.PaintHeader( _character.hairVariation.name );
			_tweaker.PaintHeader( _character.voiceVariation.name );
			_tweaker.PaintHeader( _character.animationVariation.name );
			_tweaker.PaintHeader( _character.characterClothes.GetCloth().name );
			_tweaker.PaintHeader( "===========================" );
		}
	}
}
