using System;

/// <summary>
/// A sound of the character's entrance and its time in seconds from the entrance's start.
/// </summary>
[Serializable]
public class TimedSoundEffect
{
	public TimedSoundEffectType type;
	public float time;
}

/// <summary>
/// The sounds played while a character enters the salon.
/// </summary>
[Serializable]
public class CharacterTimedSoundEffects
{
	public TimedSoundEffect[] effects;
}
