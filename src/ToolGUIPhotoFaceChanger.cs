/// <summary>
/// Advances the character's photo face on every press, including a null touch, before running the
/// base press handling.
/// </summary>
public class ToolGUIPhotoFaceChanger : ToolGUI 
{

#region implemented abstract members of ToolGUI
	
	public override void Setup ()
	{
		base.Setup ();
	}
	
	public override void Press (STTouch touch)
	{
		Game.Instance.characterManager.characterInstance.characterAnimation.PhotoFacesNext(true);
		
		base.Press(touch);
	}
	
#endregion
	
}
