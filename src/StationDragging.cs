/*
 * Slides the scene horizontally between stations, driven by drags, swipes and the dots indicator.
 * StationManager passes each claimed touch through OnTouchStart, OnTouchUpdate and OnTouchEnd. A
 * touch waits until it moves far enough sideways to count as a drag and then shifts a target x. On
 * release, the target or the swipe picks a neighbouring station or keeps the current one. Tick
 * eases the pivot toward the target and starts or ends the current station as the pivot reaches or
 * leaves it.
 */
using UnityEngine;

using System;

[Serializable]
public class StationDragging : SubComponent
{
    // '''References'''
    // Loaded in setup.
    [NonSerialized] private StationManager _stationManager;
    public Transform slidingPivotTransform;
    private Camera _mainCamera;
    private DotManager _dots;

    // '''Public variables'''
    [NonSerialized] public float velocity;
    [NonSerialized] public float interStationDistance;
    /// <summary>
    /// Screen y in pixels above which a touch belongs to the tools rather than to dragging. It is
    /// computed once in Setup from the bounds that SetDraggingLimitations sets, so that call must
    /// come first.
    /// </summary>
    [NonSerialized] public float minScreenYForOutOfDraggingArea;
    
    // '''Private variables'''
    // Dragging
    private bool _waitingToDecideDragging;
	private bool _decreaseSensitivityToStartDrag;
	[NonSerialized] public bool slideCanStartDragging;
    private bool _dragging;
    private bool _hasTouch;
    private bool _dotsIsInterestedInTouch;
	private bool _dotsResponsibleForCurrentStationChange;
    
    // Sliding
    private bool _animatingMovingTowardsTargetStation = true;
    private Vector3 _onTouchStartPos;
    private Vector3 _deltaTouchScreenToWorld;
    private Vector3 _stationDraggingTarget;
    private float _minDistForStationReached = 0.1f;
    private float _minDistForStationChange;
    private Vector2 _horizontalLimits;
	private Vector2 _stationHorizontalLimits;
    private Bounds _draggableAreaBounds;
    
	[NonSerialized] private Character _character;
	
    public override void Setup ()
    {
        var game = RootBehaviour<Game>.Instance;
        _stationManager = game.stationManager;
        _character = game.characterManager.characterInstance;
        _mainCamera = game.cameraManager.mainCamera;
        _dots = game.guiManager.dots;
        var pos = slidingPivotTransform.position;
        slidingPivotTransform.position = pos;
        _stationDraggingTarget = pos;
        // World units per screen pixel along x, from projecting the left and right screen edges
        // onto the z = 0 plane, the right edge subtracted from the left. The sign is positive:
        // the left edge meets the plane at the larger x (ScreenPositionAtZ's depth, the camera's z
        // minus 0, mirrors the points of a camera looking along +z as well), so OnDragUpdate moves
        // the target toward larger x on a drag to the right, as a swipe in OnTouchEnd does.
        _deltaTouchScreenToWorld = (SimplyTouch.ScreenPositionAtZ(Vector3.zero, 0) - SimplyTouch.ScreenPositionAtZ(Vector3.right * Screen.width, 0));
        _deltaTouchScreenToWorld.x /= Screen.width;
        minScreenYForOutOfDraggingArea = ComputeYForOutsideStation();
	}

    public void SetDraggingLimitations(Station[] stations)
    {
        // Needs at least two stations, sorted by StationManager with the largest x first, so index
        // 0 is the rightmost and the last index the leftmost. With stations at x 10, 0 and -10,
        // the spacing is 10 and a station change needs 0.8. The station limits are (-10, 10), and
        // the drag limits widen by 2.5 on each side to (-12.5, 12.5).
        interStationDistance = Mathf.Abs(stations[0].transform.position.x - stations[1].transform.position.x);
        _minDistForStationChange = 0.08f * interStationDistance;
        var marginBetweenStations = interStationDistance * 0.25f;
        _stationHorizontalLimits = new Vector2(stations[stations.Length - 1].transform.position.x, stations[0].transform.position.x);

        _horizontalLimits = new Vector2(
            _stationHorizontalLimits.x - marginBetweenStations, 
            _stationHorizontalLimits.y + marginBetweenStations);
        
        _draggableAreaBounds = stations[0].collider.bounds;
        // Growing the size by 50 along x widens the bounds by 25 on each side, so touches beside
        // the first station's collider still count.
        _draggableAreaBounds.size += Vector3.right * 50;
	}
	
	private float ComputeYForOutsideStation()
	{
		// Find where in the x1.5-ish width the touch should be asigned to the tools instead of dragging.
		var utilityBounds = _draggableAreaBounds;
		var boundsMaxPos = _draggableAreaBounds.max;
		boundsMaxPos.z = utilityBounds.min.z;
		// The ray runs through the bottom centre of the screen. Where it crosses the plane at the
		// bounds' near z gives the x at which the top edge of the bounds is projected back to the
		// screen.
		var centerScreenPointRay = _mainCamera.ScreenPointToRay(new Vector3(Screen.width*0.5f, 0, 0));
		var plane = new Plane(Vector3.forward, boundsMaxPos);
		float dist; plane.Raycast(centerScreenPointRay, out dist);
		boundsMaxPos.x = centerScreenPointRay.GetPoint(dist).x;
		var newPos = _mainCamera.WorldToScreenPoint(boundsMaxPos);
		return newPos.y * 1.5f;

    }
    
    public float GetRelativePosition()
    {
        // Returns 1 at the left drag limit and 0 at the right one; a pivot at x 0 between -12.5
        // and 12.5 gives 0.5. The next two methods do the same against the station limits.
        return 1f - ((slidingPivotTransform.position.x - _horizontalLimits.x) / (_horizontalLimits.y - _horizontalLimits.x));
    }

	public float GetStationRelativePosition()
	{
		return 1f - ((slidingPivotTransform.position.x - _stationHorizontalLimits.x) / (_stationHorizontalLimits.y - _stationHorizontalLimits.x));
	}

	public float GetCameraRelativePosition()
	{
		return 1f - ((_mainCamera.transform.position.x - _stationHorizontalLimits.x) / (_stationHorizontalLimits.y - _stationHorizontalLimits.x));
	}

    public void SetDraggingTargetFromStation(Station station)
    {
        _stationDraggingTarget = station.transform.position;
    }


    // Functions to be called from StationManager
	public bool InterestedInTouchRay(Ray touchRay)
	{
        return _draggableAreaBounds.IntersectRay(touchRay);
	}

    public void OnTouchStart(STTouch touch, bool decreaseSensitivityToStartDrag)
    {
        _hasTouch = true;
        _waitingToDecideDragging = true;
        slideCanStartDragging = true;
        _decreaseSensitivityToStartDrag = decreaseSensitivityToStartDrag;

        _dragging = false;
        _onTouchStartPos = touch.ScreenPositionAtZ(0);
        // A touch that the dots want starts the slide at once, which ends the current station and
        // deselects the tool.
        _dotsIsInterestedInTouch = _dots.InterestedInTouch(touch);
        if (_dotsIsInterestedInTouch)
        {
            StartMovingTowardsTargetStation();
        }     
    }

    public void OnTouchUpdate(STTouch touch)
    {
        if (!_hasTouch) return;
        if (_dotsIsInterestedInTouch)
        {
            // Once the dots lose interest, the station restarts and the manager begins checking
            // whether the touch should go to a tool.
            _dotsIsInterestedInTouch = _dots.InterestedInTouch(touch);
            if (!_dotsIsInterestedInTouch)
            {
                EndMovingTowardsTargetStation();
                _stationManager.StartWaitToPassTouchToTool();
            }
        }

        if (_waitingToDecideDragging)
        {
            if (slideCanStartDragging)
            {
                var worldPos = touch.ScreenPositionAtZ(0);
                var minY =  (touch.Position.y - minScreenYForOutOfDraggingArea);
                // Both deltas are measured in world units on the z = 0 plane, not in pixels.
                var screenDistDeltaX = Mathf.Abs(worldPos.x - _onTouchStartPos.x);
                var screenDistDeltaY = Mathf.Abs(worldPos.y - _onTouchStartPos.y);

                // Moving vertically, going above the tool line, holding more than 10 frames, or
                // (with reduced sensitivity) moving more than 0.3 in y all rule out a drag for the
                // rest of this touch. The allowed vertical tolerance grows from 0.01 toward 0.05
                // the farther the touch is from the tool line.
                if (screenDistDeltaY > Mathf.Lerp(0.01f, 0.05f, Mathf.Abs(minY) / Screen.height * 4) || minY > 0 || 
                    (_decreaseSensitivityToStartDrag && touch.FramesDown > 10) || (_decreaseSensitivityToStartDrag && screenDistDeltaY > 0.3f))
                {
                    _dragging = false;
                    _waitingToDecideDragging = false;
                }
                else if (screenDistDeltaX > (!_decreaseSensitivityToStartDrag ? 0.1f : 0.5f))
                {
                    _dragging = true;
                    _dotsIsInterestedInTouch = false;
                    _waitingToDecideDragging = false;
                    OnDragStart(touch);
                }
            }
        }
        else if (_dragging)
        {
            OnDragUpdate(touch);
        }
    }

    public void OnTouchEnd(STTouch touch)
    {
        if (!_hasTouch) return;
        // Applies the last frame's movement to the target before a station is chosen.
        OnDragUpdate(touch);
        _waitingToDecideDragging = true;
        float dir;
        var deltaTouch = touch.Position - touch.StartPosition;
        // A swipe counts when the touch slid and its horizontal travel is more than twice its
        // vertical travel. Its dir is the pixel travel times ten, positive for a swipe to the
        // right.
        if (touch.Slided && Mathf.Abs(deltaTouch.x) > Mathf.Abs(deltaTouch.y) * 2)
        {
            dir = -(touch.StartPosition.x - touch.Position.x) * 10f;
            _dotsResponsibleForCurrentStationChange = false;
        }
        else if (_dotsResponsibleForCurrentStationChange || !_dragging)
        {
            if (_dots.InterestedInTouch(touch))
            {
                dir = _dots.GetStationDirection(touch) * 10f;
                _dotsResponsibleForCurrentStationChange = false;
            }
            else
            {
                _dotsResponsibleForCurrentStationChange = false;
                dir = _stationDraggingTarget.x - _stationManager.station.transform.position.x;
            }
        }
        else
        {
            _dotsResponsibleForCurrentStationChange = false;
            dir = _stationDraggingTarget.x - _stationManager.station.transform.position.x;
        }

        // A dir smaller in size than 8 percent of the spacing keeps the current station. A
        // positive dir moves to the previous index, which is the station at larger x. With spacing
        // 10, a target 3 units right of the station gives index delta -1, and a 5 pixel swipe to
        // the left gives dir -50 and delta +1.
        _stationManager.SelectStationWithDeltaIndex(Mathf.Abs(dir) < _minDistForStationChange ? 0 : (dir > 0 ? -1 : 1));
        _hasTouch = false;
        _dragging = false;
        _dotsIsInterestedInTouch = false;
    }

    public bool IsDragging()
    {
        // Dots interest counts as dragging, so StationManager does not hand the touch to a tool
        // while the dots hold it.
        return _dragging || _dotsIsInterestedInTouch;
    }

    public bool IsMovingTowardsTargetStation()
    {
        return _dragging || _animatingMovingTowardsTargetStation;
    }

    // '''Private functions'''
    private void OnDragStart(STTouch touch)
    {
        StartMovingTowardsTargetStation();
    }

    private void OnDragUpdate(STTouch touch)
    {        
        var deltaTouchX = (touch.Position.x - touch.PrevPosition.x) * _deltaTouchScreenToWorld.x;
        // The pixel delta is turned into a world delta, and Utils.SoftClamp combines it with the
        // current target against the drag limits.
        _stationDraggingTarget.x = Utils.SoftClamp(_stationDraggingTarget.x, deltaTouchX, _horizontalLimits, 0.1f);
    }

    private void StartMovingTowardsTargetStation()
    {
        // The guard makes the tool deselect and OnStationEnd run once per slide rather than every
        // frame.
        if (!_animatingMovingTowardsTargetStation)
        {
            _animatingMovingTowardsTargetStation = true;
			RootBehaviour<Game>.Instance.toolManager.SelectTool(ToolType.None);
			_stationManager.OnStationEnd();
        }
    }

    private void IdlingAtTargetStation()
    {
        _stationManager.OnStationUpdate();
    }

    private void EndMovingTowardsTargetStation()
    {
        _animatingMovingTowardsTargetStation = false;
        _dotsResponsibleForCurrentStationChange = false;
        _stationManager.OnStationStart();
    }

    public override void Tick()
    {
        // Vector2.Distance drops z, so only the x and y gap to the target counts.
        var dist = Vector2.Distance(slidingPivotTransform.position, _stationDraggingTarget);
        // When idle, a target more than 0.1 away starts a slide; otherwise the station gets its
        // update. When sliding, the slide ends only once the pivot is within 0.1 and no touch is
        // held, so a finger resting on the screen keeps it going.
        if (!_animatingMovingTowardsTargetStation)
        {
            if (dist > _minDistForStationReached)
            {
                StartMovingTowardsTargetStation();
            }
            else
            {                  
                IdlingAtTargetStation();
            }

        }
        else if (dist <= _minDistForStationReached && !_hasTouch)
        {
            EndMovingTowardsTargetStation();
        }
        
        var prePos = slidingPivotTransform.position.x;
        var prePosV3 = slidingPivotTransform.position;
        slidingPivotTransform.position =
            Vector3.Lerp(prePosV3, _stationDraggingTarget, Time.deltaTime * 10f);

        velocity = (prePosV3 - slidingPivotTransform.position).magnitude;
        
        // The character leans by five times this frame's x movement, positive when the pivot moved
        // toward smaller x.
        _character.characterAnimation.Lean((prePos - slidingPivotTransform.position.x)*5f);
    }
}
