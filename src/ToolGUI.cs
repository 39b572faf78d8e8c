using UnityEngine;

/// <summary>
/// A tool's button in a station's tray. Pressing it selects its tool; its select and unselect
/// animations follow whether its tool is the selected one, whoever changed the selection.
/// </summary>
public class ToolGUI : MasterBehaviour
{
	/// <summary>
	/// How PlayAnimationIfExists starts a clip on the legacy Animation.
	/// </summary>
	public enum AnimationPlayMode
	{
		Play,
		CrossFade,
		PlayQueued,
	}

	/// <summary>
	/// The physics layer every tray button's collider sits on.
	/// </summary>
	public static int layer;

	public ToolType tool;
	public new Collider collider;
	public Animation newToolAnimation;

	public bool decreaseSensitivityToStartDrag;
	public bool canBeRememberedAsSelectedToolGUI = true;

	protected ToolManager _toolManager;

	private bool _isSelectedGUI;

	public override void Init()
	{
		layer = LayerMask.NameToLayer("ToolGUI");
	}

	public override void Setup()
	{
		_toolManager = Game.Instance.toolManager;
	}

	public override void Tick()
	{
		bool isSelected = _toolManager.HasTool() && IsSelectedTool(_toolManager.selectedToolType);
		if (isSelected != _isSelectedGUI) {
			_isSelectedGUI = isSelected;
			if (isSelected) {
				AnimateSelectGUI();
			} else {
				AnimateUnselectGUI();
			}
		}
	}

	/// <summary>
	/// A null touch is a press from code, such as the station selecting its remembered button.
	/// </summary>
	public virtual void Press(STTouch touch = null)
	{
		_toolManager.SelectTool(tool);
	}

	public virtual void Release(STTouch touch)
	{
		_toolManager.ReleaseTool(tool);
	}

	public virtual bool IsSelectedTool(ToolType type)
	{
		return type == tool;
	}

	public bool HasCollider(Collider hitCollider)
	{
		return collider == hitCollider;
	}

	public bool InterestedInTouchRay(Ray touchRay)
	{
		RaycastHit hit;
		return collider.Raycast(touchRay, out hit, 100f);
	}

	/// <summary>
	/// A hint that the button wants a touch.
	/// </summary>
	public void PokeAnimation()
	{
		PlayAnimationIfExists(newToolAnimation, "poke", AnimationPlayMode.Play);
	}

	public virtual void OnStationStart()
	{
	}

	public virtual void OnStationUpdate()
	{
	}

	public virtual void OnStationEnd()
	{
	}

	protected virtual void AnimateSelectGUI()
	{
		PlayAnimationIfExists(newToolAnimation, "select", AnimationPlayMode.CrossFade);
	}

	protected virtual void AnimateUnselectGUI()
	{
		PlayAnimationIfExists(newToolAnimation, "unselect", AnimationPlayMode.CrossFade);
	}

	/// <summary>
	/// Buttons have only the clips they need: a missing Animation or clip plays nothing.
	/// </summary>
	protected void PlayAnimationIfExists(Animation anim, string animationName, AnimationPlayMode playMode)
	{
		if (anim == null || anim[animationName] == null) {
			return;
		}
		switch (playMode) {
		case AnimationPlayMode.Play:
			anim.Play(animationName);
			break;
		case AnimationPlayMode.CrossFade:
			anim.CrossFade(animationName);
			break;
		case AnimationPlayMode.PlayQueued:
			anim.PlayQueued(animationName);
			break;
		}
	}
}
