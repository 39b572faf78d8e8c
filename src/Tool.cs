using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every salon tool. The tool holds at most one touch: a new press (or a touch handed over
/// by the station) starts it with ActionStart, every frame it is held gives an Action and an
/// ActionMainThread, and its release ends it with ActionEnd. Action may run on the hair worker, so
/// it must not call the engine; sounds and character reactions it asks for are played on the main
/// thread.
/// </summary>
public abstract class Tool : MonoBehaviour
{
	/// <summary>
	/// One frame of a held touch. Positions are in world space on the character's plane; the first
	/// frame of a touch has the previous position equal to the current one.
	/// </summary>
	public struct ToolAction
	{
		public STTouch touch;
		public Vector3 touchWorldPos;
		public Vector3 prevTouchWorldPos;
		public float deltaTime;
		public float time;
	}

	public ToolType type;
	public HairLocationType affectedHairLocationTypes = HairLocationType.HeadHair | HairLocationType.FacialHair;
	public SALoop toolActionSound;

	protected Character character;
	protected SimplyAudio _simplyAudio;

	protected bool _isSelected;
	protected bool _didAffectHair;
	protected bool _pendingToApplySmartHair;
	protected bool _playedSelectSound;

	/// <summary>
	/// Set by Action when the action sound should play; the main thread plays it and clears it, so
	/// the loop keeps going only while Action keeps asking for it.
	/// </summary>
	protected bool _triggerActionSound;
	protected float _soundPitch = 1f;

	/// <summary>
	/// Drawn once per frame on the main thread, so Action can use a random value on the worker.
	/// </summary>
	protected float _perFrameRandom01;

	private STTouch _touch;
	private Vector3 _prevTouchWorldPos;
	private ToolAction _threadedAction;
	private bool _hasThreadedAction;
	private SASource _toolActionSource;

	private bool _pendingReaction;
	private float _reactionProbability;
	private float _reactionBigProbability;

	public void Setup(Character character)
	{
		this.character = character;
		Init();
	}

	public virtual void Init()
	{
		_simplyAudio = SimplyAudio.Instance;
	}

	public void Unsetup()
	{
		_touch = null;
		_hasThreadedAction = false;
		character = null;
	}

	public virtual void Tick()
	{
		CharacterHairs.WaitForHairJob();
		_perFrameRandom01 = Random.value;

		if (_pendingReaction) {
			_pendingReaction = false;
			CharacterReactionExpression expression = Random.value < _reactionBigProbability ? CharacterReactionExpression.Big : CharacterReactionExpression.Small;
			character.characterAnimation.ToolReactionExpression(expression, _reactionProbability);
		}
	}

	public virtual void Select()
	{
		// A new selection allows the sounds that may follow a selection only once.
		if (!_isSelected) {
			_playedSelectSound = true;
		}
		_isSelected = true;
	}

	/// <summary>
	/// A touch still held ends with ActionEnd, so the tool leaves no sound or reaction running.
	/// </summary>
	public virtual void Deselect()
	{
		if (_touch != null) {
			EndTouch(Time.smoothDeltaTime);
		}
		_isSelected = false;
	}

	/// <summary>
	/// The tray button of the tool was released over it; touches on the character are not affected.
	/// </summary>
	public virtual void Release()
	{
	}

	public bool HasTouch()
	{
		return _touch != null;
	}

	/// <summary>
	/// The tool holds one touch: index 0 gives it (null while there is none).
	/// </summary>
	public STTouch GetTouch(int index)
	{
		return index == 0 ? _touch : null;
	}

	public void OnTouch(List<STTouch> touches, float deltaTime)
	{
		if (_touch == null) {
			// The first new touch that nothing with a higher priority used. It is left unmarked, so
			// the radio (lowest priority) still hears a tap while a tool is selected.
			STTouch touch = SimplyTouch.FilterTouch(touches, STTouchState.Press);
			if (touch != null) {
				StartTouch(touch, deltaTime);
			}
		} else if (_touch.State == STTouchState.Release) {
			// Read from the held touch itself: a release of every touch reaches the delegates
			// with an empty list.
			EndTouch(deltaTime);
		} else {
			UpdateTouch(deltaTime);
		}
	}

	/// <summary>
	/// A touch that started on the station's tray and moved up onto the character. It is taken only
	/// while the tool holds none.
	/// </summary>
	public void OnTouchPassedFromStation(STTouch touch, float deltaTime)
	{
		if (_touch == null) {
			StartTouch(touch, deltaTime);
		}
	}

	/// <summary>
	/// Runs the Action asked for by the last held frame. Called by the update manager's job, on the
	/// hair worker when it multithreads.
	/// </summary>
	public void ThreadedUpdateDelegate()
	{
		if (_hasThreadedAction) {
			_hasThreadedAction = false;
			Action(_threadedAction);
		}
	}

	public virtual void ActionStart(STTouch touch, float deltaTime)
	{
	}

	public abstract void Action(ToolAction action);

	public virtual void ActionMainThread(ToolAction action)
	{
		if (_triggerActionSound) {
			_triggerActionSound = false;
			_toolActionSource = AudioManager.PlayLoop(toolActionSound, _toolActionSource, AudioManager.GetPan(action.touch.Position.x), 1f, _soundPitch);
		}
	}

	public virtual void ActionEnd(STTouch touch, float deltaTime)
	{
		_triggerActionSound = false;
	}

	/// <summary>
	/// The strand with a point nearest to the position, within maxDistance in the strand's own
	/// space; shaved strands and strands of other locations are skipped. Null when none is near.
	/// </summary>
	protected Hair ClosestHairToTouch(Vector3 touchWorldPos, float maxDistance)
	{
		Hair closestHair = null;
		float closestDistance = maxDistance;
		for (int i = 0; i < character.characterHairs.hairCount; i++) {
			Hair hair = character.characterHairs.hairs[i];
			if (hair.isShaved || (hair.locationType & affectedHairLocationTypes) == 0) {
				continue;
			}
			Vector2 localTouch = hair.trans.InverseTransformPoint(touchWorldPos);
			for (int j = 0; j < hair.hairPointsCount; j++) {
				float distance = Vector2.Distance(hair.p[j], localTouch);
				if (distance < closestDistance) {
					closestDistance = distance;
					closestHair = hair;
				}
			}
		}
		return closestHair;
	}

	/// <summary>
	/// Asks for a character expression: it plays with probabilityToReact, and is the big one with
	/// bigExpressionProbability. Safe from the worker: the next Tick plays it on the main thread.
	/// </summary>
	protected void TriggerCharacterReactionExpression(float probabilityToReact, float bigExpressionProbability)
	{
		_reactionProbability = probabilityToReact;
		_reactionBigProbability = bigExpressionProbability;
		_pendingReaction = true;
	}

	private void StartTouch(STTouch touch, float deltaTime)
	{
		CharacterHairs.WaitForHairJob();
		_touch = touch;
		_didAffectHair = false;
		_prevTouchWorldPos = TouchWorldPosition(touch);
		ActionStart(touch, deltaTime);
		UpdateTouch(deltaTime);
	}

	private void UpdateTouch(float deltaTime)
	{
		CharacterHairs.WaitForHairJob();
		Vector3 touchWorldPos = TouchWorldPosition(_touch);

		ToolAction action = new ToolAction {
			touch = _touch,
			touchWorldPos = touchWorldPos,
			prevTouchWorldPos = _prevTouchWorldPos,
			deltaTime = deltaTime,
			time = Time.time,
		};
		_prevTouchWorldPos = touchWorldPos;

		// Action runs in this frame's job of the update manager, after the main-thread part.
		_threadedAction = action;
		_hasThreadedAction = true;
		RootBehaviour<Game>.Instance.updateManager.UpdateActiveTool();

		ActionMainThread(action);
	}

	private void EndTouch(float deltaTime)
	{
		CharacterHairs.WaitForHairJob();
		STTouch touch = _touch;
		_touch = null;
		_hasThreadedAction = false;
		ActionEnd(touch, deltaTime);
	}

	/// <summary>
	/// The touch's screen point on the plane facing the camera through the character.
	/// </summary>
	private Vector3 TouchWorldPosition(STTouch touch)
	{
		return SimplyTouch.ScreenPositionAtZPerspective(touch.Position, character.transform.position.z);
	}
}
