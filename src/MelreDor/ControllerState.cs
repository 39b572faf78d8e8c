/*
 * Controller lifecycle states: Unknown at zero, then Starting, Started, Visible and Hidden.
 */
namespace MelreDor
{
	public enum ControllerState
	{
		Unknown = 0,
		Starting,
		Started,
		Visible,
		Hidden
	}
}
