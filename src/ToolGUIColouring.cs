/*
 * Spray-size button for the shared Paint tool. Each instance holds one size, which it applies on
 * press and on select animation. It reports itself as selected only while the paint tool's size
 * matches its own. The unselect sound is throttled and panned by size.
 */
using UnityEngine;

public class ToolGUIColouring : ToolGUI
{
	public PaintSizeType paintSize;

	public SAEffect canSelectSound;
	public SAEffect canUnselectSound;

	private ToolPaint _toolPaint;
	private float _lastTimePlayedUnselectSound;

	#region implemented abstract members of ToolGUI

	public override void Setup ()
	{
		base.Setup ();

		// Press and IsSelectedTool use this reference, so Setup must run first.
		_toolPaint = _toolManager.ToolTypeToTool(ToolType.Paint) as ToolPaint;
	}

		public override void Press (STTouch touch)
		{
			// Checked before SetSpraySize, because after that call the sizes always match.
			if(touch != null && _toolPaint.paintSize != paintSize)
				AudioManager.PlayEffect(canSelectSound, pan:AudioManager.GetPan(touch.Position.x));

			SetSpraySize();

			base.Press (touch);
		}

		protected override void AnimateSelectGUI()
		{
			SetSpraySize();

			base.AnimateSelectGUI();
		}

		protected override void AnimateUnselectGUI()
		{
			// Plays at most once every 0.4 seconds.
			if(Time.time > _lastTimePlayedUnselectSound + 0.4f)
			{
				AudioManager.PlayEffect(canUnselectSound, pan:paintSize == PaintSizeType.Big ? 0.4f : -0.4f);
				_lastTimePlayedUnselectSound = Time.time;
			}

			base.AnimateUnselectGUI();
		}

		public override bool IsSelectedTool (ToolType type)
		{
			return type == base.tool && _toolPaint.paintSize == paintSize;
		}

	#endregion

		private void SetSpraySize()
		{
			_toolPaint.SetPaintSize(paintSize);
		}
}
