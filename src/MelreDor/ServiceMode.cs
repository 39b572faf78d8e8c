/*
 * Service modes: Unknown at zero, then Local, Debug and Release.
 */
namespace MelreDor
{
	public enum ServiceMode
	{
		Unknown = 0,
		Local,
		Debug,
		Release
	}
}
