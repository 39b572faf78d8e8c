/*
 * Builds a horizontal row of static dots, one per station, across the middle half of the screen in
 * front of the GUI camera. An extra moving dot slides along that row to show where the dragging
 * has got to. LateSetup must run first: it reads the curves and the camera, lays out the dots, and
 * works out the dead zones that InterestedInTouch and GetStationDirection use. Each Tick plays the
 * staggered appear animation of the static dots and places the moving dot from the station
 * dragger's positions. GetTargetPosition also stores the relative dot position that the next touch
 * test reads.
 */
using UnityEngine;

public class DotManager : MasterBehaviour
{
    /// <summary>
    /// Scale multiplier the moving dot grows to while it is dragged and at the end of its appear
    /// animation. The field is NonSerialized, so it always starts at 1.3 whatever the inspector
    /// shows.
    /// </summary>
    [System.NonSerialized]
    public float draggedScale = 1.3f;
    public Transform dotPrefab;
    public Color movingDotColor;
    public Collider touchCollider;

    private StationManager _stationManager;

    private Camera _guiCamera;
    /// <summary>
    /// Half the on-screen horizontal distance between two neighbouring dots, in pixels. A touch
    /// closer than this to the moving dot gives no direction.
    /// </summary>
    private float _interDotScreenDistanceDeadZone;
    /// <summary>
    /// Half the spacing between neighbouring dots on the 0..1 scale, for example 0.125 with five
    /// stations. It is used to block moves past either end of the row.
    /// </summary>
    private float _interDotRelativeDistanceDeadZone;

    private StaticDot[] _staticDots;

    [System.NonSerialized]
    public AnimationCurve appearAnimationCurve;
    [System.NonSerialized]
    public float appearAnimationDuration;
    [System.NonSerialized]
    public AnimationCurve appearStartOffsetAnimationCurve;

    private MovingDot _movingDot;
    /// <summary>
    /// Station relative position last read in GetTargetPosition: 0 at the first dot and 1 at the
    /// last. InterestedInTouch reads it.
    /// </summary>
    private float _dotRelativePosition;
    private float _cameraWeight;

    [System.NonSerialized]
    public AnimationCurve startMovingAnimationCurve;
    [System.NonSerialized]
    public AnimationCurve stopMovingAnimationCurve;
    [System.NonSerialized]
    public AnimationCurve movingAppearAnimationCurve;

    [System.NonSerialized]
    public float startMovingAnimationDuration;
    [System.NonSerialized]
    public float stopMovingAnimationDuration;

    private bool _showDots = false;

    public override void LateSetup()
    {
        _stationManager = Game.Instance.stationManager;

        AnimationCurveManager curveManager = Game.Instance.curveManager;
        appearAnimationCurve = curveManager.dotsAppear;
        // Each duration is the time of the curve's last key, so these curves need at least one
        // key.
        appearAnimationDuration = appearAnimationCurve.keys[appearAnimationCurve.length - 1].time;
        appearStartOffsetAnimationCurve = curveManager.dotsGroupAppear;
        startMovingAnimationCurve = curveManager.dotStartDrag;
        stopMovingAnimationCurve = curveManager.dotEndDrag;
        movingAppearAnimationCurve = curveManager.movingDotAppear;

        startMovingAnimationDuration = startMovingAnimationCurve.keys[startMovingAnimationCurve.length - 1].time;
        stopMovingAnimationDuration = stopMovingAnimationCurve.keys[stopMovingAnimationCurve.length - 1].time;

        _guiCamera = Game.Instance.cameraManager.guiCamera;

        // The row spans from a quarter to three quarters of the screen width, at the manager's
        // screen height and depth. On a 1000 pixel wide screen, leftScreenPoint sits at x 250 and
        // the right point at x 750, and width is their distance in world units.
        float halfWidth = Screen.width * 0.5f;
        Vector3 screenCenter = _guiCamera.WorldToScreenPoint(transform.position);
        Vector3 leftScreenPoint = new Vector3(Screen.width * 0.5f - halfWidth * 0.5f, screenCenter.y, screenCenter.z);
        Vector3 dotLeft = _guiCamera.ScreenToWorldPoint(leftScreenPoint);
        Vector3 dotRight = _guiCamera.ScreenToWorldPoint(leftScreenPoint + Vector3.right * halfWidth);
        float width = Mathf.Abs(dotLeft.x - dotRight.x);

        // Bounds are read before the collider is widened below, so a row wider than the collider
        // is clamped to the collider's original extent. The clamp puts dotLeft at the maximum x
        // and dotRight at the minimum x.
        Bounds originalBounds = touchCollider.bounds;

        if (width > originalBounds.size.x) {
            dotLeft.x = originalBounds.max.x;
            dotRight.x = originalBounds.min.x;
            width = originalBounds.size.x;
        }

        // The cast assumes touchCollider is a BoxCollider. Its local size along x is made ten
        // times larger.
        BoxCollider boxCollider = touchCollider as BoxCollider;
        Vector3 size = boxCollider.size;
        size.x = size.x * 10;
        boxCollider.size = size;

        int numStations = _stationManager.stations.Length;
        _staticDots = new StaticDot[numStations];
        // Dots are spaced evenly from dotLeft toward negative x. With five stations dotPercent is
        // 0, 0.25, 0.5, 0.75 and 1, and the last dot lies width units from the first. StaticDot
        // keeps each dot at zero scale until it appears.
        for (int i = 0; i < _staticDots.Length; i++) {
            GameObject dot = Utils.InstantiateAndParent(dotPrefab.gameObject, trans);
            float dotPercent = (float)i / (numStations - 1);
            dot.transform.position = dotLeft + Vector3.left * width * dotPercent;
            dot.transform.rotation = dotPrefab.transform.rotation;
            _staticDots[i] = new StaticDot(dot.transform, this, dotPercent);
        }

        // The moving dot uses the dotPrefab transform itself rather than a new instance.
        _movingDot = new MovingDot(dotPrefab.transform, this);
        _movingDot.renderer.material.color = movingDotColor;

        Vector3 leftDotScreenPosition = _guiCamera.WorldToScreenPoint(dotLeft);
        float rightDotScreenPosition = _guiCamera.WorldToScreenPoint(dotLeft + Vector3.left * width / (numStations - 1)).x;

        // The screen dead zone is half the distance between the first dot and the one next to it.
        _interDotScreenDistanceDeadZone = Mathf.Abs(leftDotScreenPosition.x - rightDotScreenPosition) * 0.5f;
        _interDotRelativeDistanceDeadZone = 1.0f / (numStations - 1) * 0.5f;
    }

    public void StaticDotsAppear()
    {
        _showDots = true;
        for (int i = 0; i < _staticDots.Length; i++) {
            _staticDots[i].Appear();
        }
    }

    public void MovingDotAppear()
    {
        _movingDot.Appear();
    }

    public void SetCameraWeight(float cameraWeight)
    {
        _cameraWeight = cameraWeight;
    }

    /// <summary>
    /// Blends the station and camera relative positions by the weight stored through
    /// SetCameraWeight, then maps the result between the first and last static dots. For example,
    /// station 0.5, camera 0.8 and weight 0.5 give 0.65, which is 65% of the way along the row. The
    /// blend itself is unclamped, but Vector3.Lerp clamps the final position to the row.
    /// </summary>
    public Vector3 GetTargetPosition(float cameraWeight)
    {
        _dotRelativePosition = _stationManager.stationDragging.GetStationRelativePosition();
        float cameraRelativePosition = _stationManager.stationDragging.GetCameraRelativePosition();
        float blend = Mathf.LerpUnclamped(_dotRelativePosition, cameraRelativePosition, _cameraWeight);
        return Vector3.Lerp(_staticDots[0].position, _staticDots[_staticDots.Length - 1].position, blend);
    }

    /// <summary>
    /// Accepts a touch only if its current and start positions both hit the touch collider within
    /// 100 units, it has not slid horizontally or vertically, and it points where the dot can still
    /// move. Direction 0 is refused, as is +1 when the dot is within the relative dead zone of 0,
    /// or -1 when it is within that distance of 1. With five stations and the dot at 0.1, a +1
    /// direction is refused.
    /// </summary>
    public bool InterestedInTouch(STTouch touch)
    {
        RaycastHit hit;
        bool touchedDots = touchCollider.Raycast(touch.ToRay(_guiCamera), out hit, 100f);
        bool touchStartedFromDots = touchCollider.Raycast(_guiCamera.ScreenPointToRay((Vector3)touch.StartPosition), out hit, 100f);
        float direction = GetStationDirection(touch);
        bool directionIsNotInDeadZones = direction != 0;
        directionIsNotInDeadZones = directionIsNotInDeadZones
            && !((_dotRelativePosition - _interDotRelativeDistanceDeadZone <= 0 && direction > 0)
                || (_dotRelativePosition + _interDotRelativeDistanceDeadZone >= 1 && direction < 0));
        return touchedDots && touchStartedFromDots && !touch.HorizontallySlided && !touch.VerticallySlided && directionIsNotInDeadZones;
    }

    /// <summary>
    /// Returns +1 when the touch is more than the screen dead zone to the left of the moving dot on
    /// screen, -1 when it is that far to the right, and 0 in between.
    /// </summary>
    public float GetStationDirection(STTouch touch)
    {
        Vector2 movingDotScreenPosition = (Vector2)_guiCamera.WorldToScreenPoint(_movingDot.position);
        float dx = movingDotScreenPosition.x - touch.Position.x;
        if (Mathf.Abs(dx) > _interDotScreenDistanceDeadZone) {
            return Mathf.Sign(dx);
        }
        return 0f;
    }

    public override void Tick()
    {
        // LateSetup has not run yet, so there are no dots to update.
        if (_staticDots == null) {
            return;
        }

        if (_showDots) {
            bool anyAnimating = false;
            for (int i = 0; i < _staticDots.Length; i++) {
                // Update is called before the OR, so every dot keeps animating even after an
                // earlier dot has reported it is still running.
                anyAnimating = _staticDots[i].Update() || anyAnimating;
            }

            // Once every dot has finished, the per-frame dot updates stop until StaticDotsAppear
            // runs again.
            if (!anyAnimating) {
                _showDots = false;
            }
        }

        _movingDot.Update(GetTargetPosition(_cameraWeight), _cameraWeight);
    }

    /// <summary>
    /// One dot of the row. It grows from zero to its prefab scale, with a start time and speed set
    /// by its place in the row.
    /// </summary>
    private class StaticDot
    {
        public Vector3 position;

        private Transform _trans;
        private DotManager _dotManager;

        private float _dotPercent;
        private Vector3 _endScale;
        private Vector3 _startScale;

        private float _animationStartTime;
        private float _durationOffset;

        public StaticDot(Transform trans, DotManager dotManager, float dotPercent)
        {
            _trans = trans;
            _dotManager = dotManager;
            _dotPercent = dotPercent;
            // This value multiplies elapsed time: the first dot plays its curve at 0.7 speed and
            // the last at full speed. One second after its start, the first dot is at curve time
            // 0.7.
            _durationOffset = Mathf.Lerp(0.7f, 1f, dotPercent);
            _endScale = trans.localScale;
            _startScale = Vector3.zero;

            position = _trans.position;
            _trans.localScale = _startScale;
        }

        public void Appear()
        {
            // The start is delayed by the group offset curve, evaluated at this dot's place in the
            // row.
            _animationStartTime = Time.time + _dotManager.appearStartOffsetAnimationCurve.Evaluate(_dotPercent);
        }

        public bool Update()
        {
            // Elapsed time is held at 0 until the delayed start, which keeps the dot at zero
            // scale. The unclamped lerp lets the curve overshoot the end scale. The method returns
            // true until the curve time passes the appear duration.
            float animationTime = Mathf.Max(Time.time - _animationStartTime, 0f) * _durationOffset;
            _trans.localScale = Vector3.LerpUnclamped(_startScale, _endScale, _dotManager.appearAnimationCurve.Evaluate(animationTime));
            return animationTime <= _dotManager.appearAnimationDuration;
        }
    }

    /// <summary>
    /// Dot that tracks the dragging position and switches between its rest scale and the dragged
    /// scale.
    /// </summary>
    private class MovingDot
    {
        public Vector3 position;
        public Renderer renderer;

        private Transform _trans;
        private DotManager _dotManager;
        private StationManager _stationManager;

        private Vector3 _originalScale;

        private float _animationTime;
        private float _animationDuration;
        private Vector3 _animationScaleStart;
        private Vector3 _animationScaleEnd;
        private AnimationCurve _animationCurve;

        private bool _animatingDrag;
        /// <summary>
        /// Starts true, and the animation duration starts at 0. Until Appear runs and its animation
        /// finishes, drag scaling stays off and the scale is left untouched.
        /// </summary>
        private bool _animatingAppear = true;

        public MovingDot(Transform trans, DotManager dotManager)
        {
            _trans = trans;
            _dotManager = dotManager;
            _originalScale = _trans.localScale;
            _stationManager = Game.Instance.stationManager;
            renderer = trans.GetComponent<Renderer>();
        }

        public void Appear()
        {
            _animatingAppear = true;

            _animationTime = 0;
            _animationCurve = _dotManager.movingAppearAnimationCurve;
            _animationDuration = _animationCurve.keys[_animationCurve.length - 1].time;
            _animationScaleStart = Vector3.zero;
            _animationScaleEnd = _originalScale * _dotManager.draggedScale;
        }

        public void Update(Vector3 targetPosition, float cameraWeight)
        {
            _trans.position = targetPosition;
            position = targetPosition;

            if (!_animatingAppear) {
                // Dragging counts while the station dragger reports moving toward a target station
                // or the camera weight is not zero. Each change restarts the animation from the
                // current scale, toward the dragged scale with the start curve or toward the
                // original scale with the stop curve.
                bool draggingMovingDot = _stationManager.stationDragging.IsMovingTowardsTargetStation();
                draggingMovingDot = draggingMovingDot || cameraWeight != 0;
                if (draggingMovingDot != _animatingDrag) {
                    _animatingDrag = draggingMovingDot;

                    _animationTime = 0;
                    _animationScaleStart = _trans.localScale;
                    _animationScaleEnd = _originalScale;
                    if (_animatingDrag) {
                        _animationScaleEnd *= _dotManager.draggedScale;
                        _animationDuration = _dotManager.startMovingAnimationDuration;
                        _animationCurve = _dotManager.startMovingAnimationCurve;
                    } else {
                        _animationScaleEnd *= 1;
                        _animationDuration = _dotManager.stopMovingAnimationDuration;
                        _animationCurve = _dotManager.stopMovingAnimationCurve;
                    }
                }
            }

            // The curve is evaluated in seconds since the animation began. Reaching the duration
            // ends the appear phase; the flag is also cleared again after each drag animation.
            if (_animationTime < _animationDuration) {
                _animationTime += Time.deltaTime;
                float scaleLerp = _animationCurve.Evaluate(_animationTime);
                _trans.localScale = Vector3.LerpUnclamped(_animationScaleStart, _animationScaleEnd, scaleLerp);

                if (_animationTime >= _animationDuration) {
                    _animatingAppear = false;
                }
            }
        }
    }
}
