using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// A sound effect played for a character reaction
/// </summary>
[System.Serializable]
public class CharacterAudioEvent
{
    /// <summary>
	/// Character's reaction
	/// </summary>
    public CharacterReactionType reactionType;

    /// <summary>
    /// Describes a single effect within Simply Audio.
    /// </summary>
    public SAEffect audio;
}

/// <summary>
/// Character voices and corresponding sound effects
/// </summary>
public class CharacterVoice : ScriptableObject
{
    /// <summary>
    /// Character's emotion
    /// </summary>
    public CharacterEmotionType characterEmotionType;

    /// <summary>
    /// Sound effects for character reactions
    /// </summary>
    public CharacterAudioEvent[] audioEvents;

    /// <summary>
    /// Voice lines used for photo poses.
    /// </summary>
    public CharacterPhotoPoseVoices photoPoseVoices;

    /// <summary>
    /// Effect and its execution time
    /// </summary>
    public CharacterTimedSoundEffects entrySoundEffects;
}
