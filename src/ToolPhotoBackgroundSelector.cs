/// <summary>
/// Tool selected by the background selector button. It holds the button's sounds; touches on the
/// character do nothing.
/// </summary>
public class ToolPhotoBackgroundSelector : Tool
{
	public SAEffect touchInSound;
	public SAEffect touchOutSound;
	public SAEffect changeBackgroundSound;

	public override void Action(ToolAction action)
	{
	}
}
