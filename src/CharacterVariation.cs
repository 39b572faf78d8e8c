/// <summary>
/// The hair, animation and voice variation a character carries from the main menu into the salon.
/// </summary>
public class CharacterVariation
{
	public SerializedCharacter hairVariation;
	public CharacterAnimationVariation animationVariation;
	public CharacterVoice voiceVariation;
}
