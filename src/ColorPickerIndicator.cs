/*
 * Moves and scales an indicator that follows a touch. Each OnTouchUpdate projects the touch point
 * onto a plane fixed at the first touch and keeps the per-frame logic running for one more second.
 * Update eases the indicator toward that target and animates its scale between the original size
 * and 1.5 times it whenever touch updates start or stop arriving. It also stretches the indicator
 * along its motion and shrinks it to nothing while the scene is changing. Start must have run
 * first, because it caches the camera and the curves.
 */
using UnityEngine;

public class ColorPickerIndicator : MonoBehaviour
{
    private bool _firstTouch;
    /// <summary>
    /// Seconds of per-frame logic left. While it is zero or below, Update does nothing, so the
    /// indicator freezes one second after the last touch update.
    /// </summary>
    private float _updateLogicTime;
    /// <summary>
    /// Set by every OnTouchUpdate and cleared after each Update pass, so it is true only if a touch
    /// update arrived since the last frame; _dragging follows it.
    /// </summary>
    private bool _draggingDectector;
    private bool _dragging;

    private float _movingScaleOffset = -0.1f;
    private AnimationCurve _movingAnimationCurve;
    private AnimationCurve _touchStartAnimationCurve;
    private AnimationCurve _touchEndAnimationCurve;
    private AnimationCurve _movementAccelerationCurve;
    private AnimationCurve _scaleTouchAnimationCurve;
    private float _extraScaleDueToMovingLerp;

    private float _scaleAnimationStartTime;
    private float _scaleAtStartOfAnimation;
    private float _scaleTarget;
    private float _originalScale;
    private float _draggingScale;
    private Camera _mainCam;
    private Plane _interactionPlane;
    private Vector3 _targetPosition;
    private float _currentScale;
    private float _disappearScale = 1f;
    private Game _game;

    // Use this for initialization
    public void Start()
    {
        _game = RootBehaviour<Game>.Instance;

        _mainCam = _game.cameraManager.mainCamera;
        _movingAnimationCurve = _game.curveManager.colorIndicatorOnTouchMoveCurve;
        _touchStartAnimationCurve = _game.curveManager.colorIndicatorOnTouchStartCurve;
        _touchEndAnimationCurve = _game.curveManager.colorIndicatorOnTouchEndCurve;
        _movementAccelerationCurve = _game.curveManager.colorIndicatorMoveAcceleration;
        _originalScale = transform.localScale.x;
        _currentScale = _originalScale;
        _draggingScale = _originalScale * 1.5f;
        _targetPosition = transform.position;
    }

    public void OnTouchUpdate(Vector3 targetPos)
    {
        if (!_firstTouch)
        {
            _firstTouch = true;
            // The plane passes through the indicator, with its normal opposite the local up axis,
            // and it is never moved afterwards.
            _interactionPlane.SetNormalAndPosition(-transform.up, transform.position);
        }

        _updateLogicTime = 1f;
        UpdateTargetPosition(targetPos);
        _draggingDectector = true;
    }

    // Update is called once per frame
    private void Update()
    {
        if (_game.changingScene) _updateLogicTime = 1;
        if (_updateLogicTime > 0)
        {
            _updateLogicTime -= Time.deltaTime;

            if (_firstTouch)
            {
                var prevPos = transform.position;
                // The follow rate ranges from 10 to 20 per second, depending on the acceleration
                // curve evaluated at the current stretch value.
                var newPos = Vector3.Slerp(prevPos, _targetPosition, Time.deltaTime * Mathf.LerpUnclamped(10f, 20f, _movementAccelerationCurve.Evaluate(_extraScaleDueToMovingLerp)));
                transform.position = newPos;

                if (_dragging != _draggingDectector)
                {
                    _scaleAnimationStartTime = Time.time;
                    _scaleAtStartOfAnimation = _currentScale;
                    _dragging = _draggingDectector;
                    _scaleTouchAnimationCurve = !_dragging ? _touchEndAnimationCurve : _touchStartAnimationCurve;
                    _scaleTarget = !_dragging ? _originalScale : _draggingScale;
                }

                _currentScale = Mathf.LerpUnclamped(_scaleAtStartOfAnimation, _scaleTarget, _scaleTouchAnimationCurve.Evaluate(Time.time - _scaleAnimationStartTime));

                var originalScale = Vector3.one * _currentScale;
                var distVec = newPos - prevPos;
                var dist = distVec.magnitude;
                // The stretch value chases ten times this frame's travel. It moves at 40 per
                // second when still, down to 10 as travel nears one unit; for a 0.05 step it heads
                // toward 0.5 at 38.5 per second.
                _extraScaleDueToMovingLerp = Mathf.MoveTowards(_extraScaleDueToMovingLerp, dist * 10f, Time.deltaTime * Mathf.Lerp(40, 10, dist));
                var localDist = transform.InverseTransformDirection(distVec);
                // Local z movement stretches x and local x movement stretches z, using absolute
                // values, so the stretch ignores the sign of the direction.
                localDist = new Vector3(Mathf.Abs(localDist.z), 0, Mathf.Abs(localDist.x));
                var finalScale = 2*localDist.normalized * _movingAnimationCurve.Evaluate(_extraScaleDueToMovingLerp);

                if(_game.changingScene)
                {
                    _updateLogicTime = 1;
                    // On the first disappearing frame, the shared animation clock restarts one
                    // frame back, so the shrink curve is evaluated from deltaTime onward.
                    if(_disappearScale == 1)
                        _scaleAnimationStartTime = Time.time - Time.deltaTime;

                    _disappearScale = Mathf.Lerp(1f, 0f, _touchStartAnimationCurve.Evaluate(Time.time - _scaleAnimationStartTime));
                }

                transform.localScale = (originalScale + finalScale) * _disappearScale;
                _draggingDectector = false;
            }
        }
    }

    protected void UpdateTargetPosition(Vector3 targetPos)
    {
        var distance = 0f;
        var centerRay = _mainCam.ScreenPointToRay(_mainCam.WorldToScreenPoint(targetPos));
        _interactionPlane.Raycast(centerRay, out distance);
        _targetPosition = centerRay.GetPoint(distance);
    }
}
