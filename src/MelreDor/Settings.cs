namespace MelreDor
{
	/// <summary>
	/// The settings button of the SDK corner. A tap on it opens the native settings screen behind
	/// the parental lock.
	/// </summary>
	public class Settings : ContentBehaviour
	{
	}
}
