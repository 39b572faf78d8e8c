/*
 * Animates one card thrown in from an origin to a target. StartThrow stores the path, angles and
 * timing, and the owner must call ThrowUpdate every frame because the class has no Update. Init
 * must run first to cache the loader and shadow. The card stays hidden until the delayed start,
 * then follows the loader's move and rotation curves while its shadow slides onto the target and
 * drops to z = 0. When finished, the card is hidden again and its target index is reported through
 * OnThrownCardDone.
 */
using UnityEngine;

public class ThrownPolaroidPicture : MonoBehaviour
{
	public Transform parentTransform;
	public MeshRenderer frameRenderer;
	public MeshRenderer overlayRenderer;
	public MeshRenderer shadowRenderer;

	private Transform _shadowTransform;

	private MainMenuCharacterLoader _characterLoader;
	
	private bool _isMoving = false;
	private bool _isRendering = false;
	private float _moveTime = 0.0f;
	private float _timeOfStartThrowingInCards = 0.0f;
	private float _timeThrowingInCardsEnds = 0.0f;
	private float _throwInCardTotalTime = 0.0f;
	private Vector3 _originPosition;
	private Vector3 _targetPosition;
	private float _startAngle;
	private float _endAngle;
	private Vector3 _initShadowScale;
	private int _targetIndex = 0;

	public void Init ()
	{
		// Multiplies the current scale, so each extra Init call compounds it.
		parentTransform.localScale = parentTransform.localScale * SharedGameState.deviceAspectMultiplier ;

		_characterLoader = RootBehaviour<MainMenuManager>.Instance.characterLoader;
		_shadowTransform = shadowRenderer.transform;
		_initShadowScale = _shadowTransform.localScale;
		Render (false);
	}

	public void StartThrow (float cardThrowTime, float startTimeWait, Vector3 originPosition, Vector3 targetPosition, float startAngle, float endAngle, int targetIndex)
	{
		_originPosition = originPosition;
		_targetPosition = targetPosition;
		_startAngle = startAngle;
		_endAngle = endAngle;
		// Example: called at t = 1.0 with a 0.2 second wait and a 0.5 second throw time, the card
		// appears and starts moving at t = 1.2.
		_timeOfStartThrowingInCards = Time.time + startTimeWait;
		_throwInCardTotalTime = cardThrowTime;
		_timeThrowingInCardsEnds = _timeOfStartThrowingInCards + startTimeWait + cardThrowTime;
		_targetIndex = targetIndex;
		Render (false);
		_isMoving = true;
	}

	void StopThrow()
	{
		Render (false);
		_moveTime = 0.0f;
		_isMoving = false;
	}

	void OnCardDone()
	{
		// The callback is optional; with no listener the card simply finishes.
		if (_characterLoader.OnThrownCardDone != null) {
			_characterLoader.OnThrownCardDone(_targetIndex);
		}
	}

	public void ThrowUpdate ()
	{
		if (_isMoving == false) {
			return;
		}

		if (!_isRendering && Time.time >= _timeOfStartThrowingInCards) {
			Render(true);
		}
		float moveTime = Time.time - _timeOfStartThrowingInCards;
		// Progress is normalised and clamped to 0..1, so the throw time must be greater than zero.
		_moveTime = Mathf.Clamp01(moveTime/_throwInCardTotalTime);
		float curveMoveTime = _characterLoader.cardsThrowInMoveCurve.Evaluate (_moveTime);
		float curveRotationTime = _characterLoader.cardsThrowInRotationCurve.Evaluate (_moveTime);
		parentTransform.position = Vector3.Lerp (_originPosition, _targetPosition, curveMoveTime);

		float rotationAngle = Mathf.Lerp (_startAngle, _endAngle, curveRotationTime);
		parentTransform.rotation = Quaternion.AngleAxis (rotationAngle, Vector3.forward);

		// The shadow starts 0.05 right of and 0.3 below the origin, and that offset shrinks to
		// zero as the move curve reaches 1.
		Vector2 offset = Vector2.Lerp (new Vector2(0.050f, -0.300f), Vector2.zero, curveMoveTime);
		Vector2 shadowPos = Vector2.Lerp ((Vector2)_originPosition + offset,(Vector2) _targetPosition, curveMoveTime);
		// The shadow's z falls from 0.3 to 0 as the card lands.
		_shadowTransform.position = new Vector3 (shadowPos.x, shadowPos.y, 0.3f * (1.0f - curveMoveTime));

		// Ends once progress reaches 1 or the end time passes. StopThrow runs before the callback,
		// so the listener already sees IsMoving as false.
		if(Mathf.Approximately(_moveTime,1.0f)||(Time.time >= _timeThrowingInCardsEnds))
		{
			StopThrow ();
			OnCardDone ();
		}
	}

	public bool IsMoving ()
	{
		return _isMoving;
	}

	void Render (bool setRendering)
	{
		frameRenderer.enabled = setRendering;
		overlayRenderer.enabled = setRendering;
		shadowRenderer.enabled = setRendering;
		_isRendering = setRendering;
	}
}
