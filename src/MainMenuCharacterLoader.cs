using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays out the polaroid cards of character select with a character on each, throws in a new
/// random set, and turns a tap on a card into the transition to the salon with that character.
/// </summary>
[System.Serializable]
public class MainMenuCharacterLoader : SubComponent
{
	public delegate void OnThrownCardDoneDelegate (int cardIndex);

	public CharacterVariationsToLoad[] characterVariationsToLoad;
	public PolaroidPicture[] polaroids;
	// One thrown card per polaroid, landing on the polaroid with the same index.
	public ThrownPolaroidPicture[] thrownPolaroids;
	public Transform cardsThrowInOrigin;

	public AnimationCurve cardsThrowInMoveCurve;
	public AnimationCurve cardsThrowInRotationCurve;
	public AnimationCurve cardsRampFadeCurve;
	public float cardsThrowInTime = 0.5f;
	public float cardsThrowInDelay = 0.1f;
	public float cardsThrowInStartAngle = 45.0f;
	public float cardsRampFadeTime = 1.0f;

	[System.NonSerialized]
	public OnThrownCardDoneDelegate OnThrownCardDone;
	[System.NonSerialized]
	public Character selectedCharacter;
	[System.NonSerialized]
	public Transform selectedPolaroid;

	MainMenuManager _mainMenuManager;
	Character[] _characters;
	CharacterVariation[] _variations;
	Vector3[] _characterScales;
	// Entry of characterVariationsToLoad shown on each card, and the one its thrown card brings.
	int[] _cardEntries;
	int[] _thrownCardEntries;
	STTouch _touch;
	int _touchedCard = -1;

	public override void Init ()
	{
		_mainMenuManager = (MainMenuManager) master;
		_characters = new Character[polaroids.Length];
		_variations = new CharacterVariation[polaroids.Length];
		_characterScales = new Vector3[polaroids.Length];
		_cardEntries = new int[polaroids.Length];
		OnThrownCardDone = CardThrownIn;

		for (int i = 0; i < characterVariationsToLoad.Length; i++) {
			characterVariationsToLoad[i].characterVariations.voiceVariations.ShuffleVoiceIndexes ();
		}
		for (int i = 0; i < thrownPolaroids.Length; i++) {
			thrownPolaroids[i].Init ();
		}
	}

	/// <summary>
	/// Runs once every Start has run, so the cards and the touch system are ready.
	/// </summary>
	public override void LateSetup ()
	{
		SimplyTouch.Instance.AddTouchDelegate (OnTouch, STTouchPriority.character);

		int[] entries = RandomEntries ();
		for (int i = 0; i < polaroids.Length; i++) {
			PlaceCharacter (i, entries[i]);
		}
	}

	public override void Tick ()
	{
		for (int i = 0; i < thrownPolaroids.Length; i++) {
			thrownPolaroids[i].ThrowUpdate ();
		}
	}

	/// <summary>
	/// Throws a new card onto every polaroid, one after another; each card brings a new random
	/// character when it lands.
	/// </summary>
	public void ThrowInCards ()
	{
		_thrownCardEntries = RandomEntries ();
		for (int i = 0; i < thrownPolaroids.Length; i++) {
			polaroids[i].SetNextToggleRotation ();
			thrownPolaroids[i].StartThrow (cardsThrowInTime, i * cardsThrowInDelay, cardsThrowInOrigin.position, polaroids[i].parentTransform.position,
				cardsThrowInStartAngle, polaroids[i].GetCurrentRotationAngle (), i);
		}
	}

	void CardThrownIn (int cardIndex)
	{
		PolaroidPicture polaroid = polaroids[cardIndex];
		polaroid.SetToCurrentToggleRotation ();
		PlaceCharacter (cardIndex, _thrownCardEntries[cardIndex]);
		// The new photo develops: the tint covers it fully and then fades away.
		polaroid.SetTintOverlay (1.0f);
		polaroid.StartFadeOutTint (cardsRampFadeTime);
	}

	/// <summary>
	/// One entry per card in shuffled order, so the cards show different characters while there
	/// are enough of them.
	/// </summary>
	int[] RandomEntries ()
	{
		int[] order = new int[characterVariationsToLoad.Length];
		for (int i = 0; i < order.Length; i++) {
			order[i] = i;
		}
		Utils.ShuffleArray (order);

		int[] entries = new int[polaroids.Length];
		for (int i = 0; i < entries.Length; i++) {
			entries[i] = order[i % order.Length];
		}
		return entries;
	}

	/// <summary>
	/// Replaces the character on a card with a new one of the given entry, in random variations.
	/// The variations are set before the character's Start, which loads them.
	/// </summary>
	void PlaceCharacter (int cardIndex, int entryIndex)
	{
		if (_characters[cardIndex] != null) {
			Object.Destroy (_characters[cardIndex].gameObject);
		}

		CharacterVariationsToLoad entry = characterVariationsToLoad[entryIndex];
		CharacterVariation variation = RandomVariation (entry.characterVariations);

		Character character = Object.Instantiate<Character> (entry.characterPrefab);
		character.hairVariation = variation.hairVariation;
		character.animationVariation = variation.animationVariation;
		character.voiceVariation = variation.voiceVariation;
		character.transform.SetParent (polaroids[cardIndex].parentTransform, false);
		character.transform.localPosition = character.polaroidOffset;

		if (variation.hairVariation != null) {
			polaroids[cardIndex].GenerateBackgroundMesh (variation.hairVariation.polaroidColorTop, variation.hairVariation.polaroidColorBottom);
		}

		_characters[cardIndex] = character;
		_variations[cardIndex] = variation;
		_characterScales[cardIndex] = character.transform.localScale;
		_cardEntries[cardIndex] = entryIndex;
	}

	/// <summary>
	/// The voice follows the emotion of the chosen animation variation.
	/// </summary>
	CharacterVariation RandomVariation (CharacterVariations variations)
	{
		CharacterVariation variation = new CharacterVariation ();
		if (variations.HasHairVariations ()) {
			variation.hairVariation = variations.hairVariations[Random.Range (0, variations.hairVariations.Length)];
			variation.hairVariation.RandomizeClothVariation ();
			variation.hairVariation.RandomizeAccessoriesVariation ();
		}
		CharacterEmotionType emotionType = CharacterEmotionType.typeA;
		if (variations.HasAnimationVariations ()) {
			variation.animationVariation = variations.animationVariations[Random.Range (0, variations.animationVariations.Length)];
			emotionType = variation.animationVariation.characterEmotionType;
		}
		variation.voiceVariation = variations.voiceVariations.GetNextRandomVoice (emotionType);
		return variation;
	}

	/// <summary>
	/// A card is picked when a touch that pressed it is lifted over it again, in character select
	/// and once its thrown card has landed. A release of every touch (SimplyTouch.ReleaseAll) only
	/// drops the touch.
	/// </summary>
	void OnTouch (List<STTouch> touches)
	{
		if (_touch == null) {
			if (_mainMenuManager.IsInTransition () || _mainMenuManager.IsInStartScreen ()) {
				return;
			}
			STTouch touch = SimplyTouch.FilterTouch (touches, STTouchState.Press, false);
			if (touch != null) {
				_touch = touch;
				_touchedCard = CardUnderTouch (touch);
			}
		} else if (_touch.State == STTouchState.Release) {
			bool picked = touches.Contains (_touch) && _touchedCard != -1 && CardUnderTouch (_touch) == _touchedCard
				&& !thrownPolaroids[_touchedCard].IsMoving () && !_mainMenuManager.IsInTransition ();
			int card = _touchedCard;
			_touch = null;
			_touchedCard = -1;
			if (picked) {
				SelectCard (card);
			}
		}
	}

	/// <summary>
	/// Locked cards have their touch collider disabled and are never under a touch.
	/// </summary>
	int CardUnderTouch (STTouch touch)
	{
		Ray ray = touch.ToRay (_mainMenuManager.cameraManager.mainCamera);
		RaycastHit hit;
		for (int i = 0; i < polaroids.Length; i++) {
			if (polaroids[i].touchCollider.enabled && polaroids[i].touchCollider.Raycast (ray, out hit, 100)) {
				return i;
			}
		}
		return -1;
	}

	void SelectCard (int cardIndex)
	{
		selectedCharacter = _characters[cardIndex];
		selectedPolaroid = polaroids[cardIndex].parentTransform;
		selectedCharacter.characterAnimation.PlaySelectionAnimation ();
		_mainMenuManager.TransitionToSalon (characterVariationsToLoad[_cardEntries[cardIndex]].characterPrefab, _variations[cardIndex]);
	}

	public void ReleaseSelectedCharacter ()
	{
		_touch = null;
		_touchedCard = -1;
		selectedCharacter = null;
		selectedPolaroid = null;
	}

	public bool HasTouch ()
	{
		return _touch != null;
	}

	public STTouch FirstTouch ()
	{
		return _touch;
	}

	/// <summary>
	/// Scales every character's depth by the given factor of its own (0 flattens it, 1 restores it).
	/// </summary>
	public void SetCharacterScaleZ (float scaleZ)
	{
		for (int i = 0; i < _characters.Length; i++) {
			if (_characters[i] != null) {
				Vector3 scale = _characterScales[i];
				scale.z *= scaleZ;
				_characters[i].transform.localScale = scale;
			}
		}
	}
}

/// <summary>
/// A character that can appear on the cards, with the variations it may be shown in.
/// </summary>
[System.Serializable]
public class CharacterVariationsToLoad
{
	public Character characterPrefab;
	public CharacterVariations characterVariations;
}

[System.Serializable]
public class CharacterVariations
{
	public SerializedCharacter[] hairVariations;
	public CharacterAnimationVariation[] animationVariations;
	public CharacterVoiceVariations voiceVariations;

	public bool HasHairVariations ()
	{
		return hairVariations != null && hairVariations.Length > 0;
	}

	public bool HasAnimationVariations ()
	{
		return animationVariations != null && animationVariations.Length > 0;
	}
}
