using UnityEngine;

/// <summary>
/// Sound effects depending on character's voice
/// </summary>
[System.Serializable]
public class CharacterVoiceVariations
{
    /// <summary>
    /// Mapping of character's emotion to sound effect
    /// </summary>
    public CharacterVoiceSet[] voiceSets;

    /// <summary>
    /// Shuffles the voice order of every voice set
    /// </summary>
    public void ShuffleVoiceIndexes()
    {
        for (int i = 0; i < voiceSets.Length; i++)
        {
            voiceSets[i].ShuffleVoiceIndexes();
        }
    }

    /// <summary>
    /// Function to get new sound effect
    /// </summary>
    /// <param name="emotionType">Character's emotion for mood</param>
    public CharacterVoice GetNextRandomVoice(CharacterEmotionType emotionType)
    {
        // With no sets it returns null; an unknown emotion falls back to set 0.
        if (voiceSets != null && voiceSets.Length > 0)
        {
            int index = EmotionToVoiceIndex(emotionType);

            return voiceSets[index].GetNextRandomVoice();
        }

        return null;
    }

    /// <summary>
    /// Returns the index of the voice set for the given emotion, or 0 if there is none
    /// </summary>
    /// <param name="emotionType">Character's emotion</param>
    public int EmotionToVoiceIndex(CharacterEmotionType emotionType)
    {
        for (int i = 0; i < voiceSets.Length; i++)
        {
            if (voiceSets[i].emotionType == emotionType)
            {
                return i;
            }
        }

        return 0;
    }
}

/// <summary>
/// Character's emotion and related sound effects collection
/// </summary>
[System.Serializable]
public class CharacterVoiceSet
{
    /// <summary>
    /// Character's emotion
    /// </summary>
    public CharacterEmotionType emotionType;

    /// <summary>
    /// Sound effects collection
    /// </summary>
    public CharacterVoice[] voices;

    /// <summary>
    /// Sound effects collection indexes in shuffled order
    /// </summary>
    int[] _shuffledVoiceIndexes;

    /// <summary>
    /// Current position in the shuffled order
    /// </summary>
    int _currentVoiceShuffleIndex;

    /// <summary>
    /// Create a shuffled sound effect collection
    /// </summary>
    public void ShuffleVoiceIndexes()
    {
        // Rebuilds only when the voice count changed, so an existing order survives repeated
        // calls.
        if (voices != null && voices.Length > 0)
        {
            if (_shuffledVoiceIndexes == null || _shuffledVoiceIndexes.Length != voices.Length)
            {
                _shuffledVoiceIndexes = new int[voices.Length];
                for (int i = 0; i < _shuffledVoiceIndexes.Length; i++)
                {
                    _shuffledVoiceIndexes[i] = i;
                }
                Utils.ShuffleArray(_shuffledVoiceIndexes);
            }
        }
    }

    /// <summary>
    /// Return the next sound effect in collection and increment the current index
    /// </summary>
    public CharacterVoice GetNextRandomVoice()
    {
        int index = _shuffledVoiceIndexes[_currentVoiceShuffleIndex];
        CharacterVoice result = voices[index];
        _currentVoiceShuffleIndex = (_currentVoiceShuffleIndex + 1) % voices.Length;
        return result;
    }
}
