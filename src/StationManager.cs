/*
 * Keeps the stations sorted by x, largest first, tracks the current station, and routes touches to
 * it and to the slide. OnTouch, registered with SimplyTouch in Setup, claims the first unused
 * press that hits a station tool or the drag area. It then forwards that touch's holds and release
 * to StationDragging, and can hand it to the tool manager once it moves above the tool line.
 * Touches are ignored until EnterSalon and again after ExitSalon; station start and update calls
 * also wait for EnterSalon.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

[Serializable]
public class StationManager : SubComponent
{
    [EnumMask(typeof(StationType))] public int stationsInKidsTest;
    public Station[] stations;
    public Station station { get; private set; }

    private bool _exitSalon;
    private bool _enteredSalon;

    private STTouch _touch;
    // Slide
    public StationDragging stationDragging;
    
    private ToolManager _toolManager;
    private AccessoryManager _accessoryManager;

    private bool _waitingToDecideIfPressOnStationIsDraggedToScreen; 
    
	public override void Init()
	{
        stationDragging = master.InitPublicSubComponent(ref stationDragging);

        if (Application.isPlaying)
        {
            // Sorting puts the largest x first, so arrayIndex 0 is the rightmost station and
            // SelectStationWithDeltaIndex steps between neighbours.
            Array.Sort(stations, (a, b) => {
                if(a.transform.position.x > b.transform.position.x)
                    return -1;
                else
                    return 1;
            });

			for (var i = 0; i < stations.Length; i++)
			{
				stations[i].arrayIndex = i;
			}

            // Starts on the Cutting station, which is null if no station has that type.
            station = StationTypeToStation(StationType.Cutting);
			// Must come after the sort, because the limits read the first and last stations.
			stationDragging.SetDraggingLimitations(stations);
		    _toolManager = RootBehaviour<Game>.Instance.toolManager;
		    _accessoryManager = RootBehaviour<Game>.Instance.accessoryManager;
        }
	}
    
    public void Select(StationType stationType)
    {
        // Reselecting the same type keeps a running station going; otherwise a started station is
        // ended before the switch.
        if (station != null && station.stationStarted && station.type != stationType)
        {
            station.OnStationEnd();
        }
		station = StationTypeToStation(stationType);
	    stationDragging.SetDraggingTargetFromStation(station);
	}

    private Station StationTypeToStation(StationType stationType)
    {
        for (var i = 0; i < stations.Length; i++)
        {
            if (stations[i].type == stationType)
            {
                return stations[i];
            }
        }
        return null;
    }

    public override void Setup()
    {
        SingleBehaviour<SimplyTouch>.Instance.AddTouchDelegate(OnTouch, STTouchPriority.station);      
    }

	public void SelectStationWithDeltaIndex(int deltaIndex)
	{
		// The index is clamped to the array, so stepping past either end stays on the end station.
		Select(stations[Mathf.Clamp(station.arrayIndex + deltaIndex, 0, stations.Length - 1)].type);
	}

	public void DisableStationDragging()
    {
        stationDragging.slideCanStartDragging = false;
    }

    public void ExitSalon()
    {
        _exitSalon = true;
        _toolManager.SelectTool(ToolType.None);
        OnStationEnd();
    }

    public void EnterSalon()
    {
        _enteredSalon = true;
        OnStationStart();
    }

    public void StartWaitToPassTouchToTool()
    {
        _waitingToDecideIfPressOnStationIsDraggedToScreen = true;
    }

    private void UpdateWaitToPassTouchToTool(STTouch touch)
    {
        // While no drag or dots hold the touch, moving it above the tool line passes it to the
        // tool manager and releases it here, so its later states no longer reach the slide. Once a
        // drag starts, the wait is dropped for this touch.
        if (!stationDragging.IsDragging())
        {
            if (touch.Position.y > stationDragging.minScreenYForOutOfDraggingArea)
            {
                _toolManager.PassTouchFromStation(touch);
                StopWaitToPassTouchToTool();
            }
        }
        else
        {
            _waitingToDecideIfPressOnStationIsDraggedToScreen = false;
        }
    }

    private void StopWaitToPassTouchToTool()
    {
        _touch = null;
        _waitingToDecideIfPressOnStationIsDraggedToScreen = false;
    }

    private void StationDraggingTookedTouch()
    {
        _waitingToDecideIfPressOnStationIsDraggedToScreen = false;
    }

    private void OnTouch(List<STTouch> touches)
    {
        if (_exitSalon || !_enteredSalon) return;
        if (_touch == null)
        {
            // New presses are ignored while an accessory is being dragged.
            if (!_accessoryManager.IsDraggingAccessory())
            {
                for (var i = 0; i < touches.Count; i++)
                {
                    var touch = touches[i];
                    if (!touch.Used && touch.State == STTouchState.Press)
                    {
                        var ray = touch.ToRay();
                        var canDecreaseTouchDetection = false;
                        // A press may be claimed by a tool and by the drag area at once. Either
                        // claim marks it used and makes it the tracked touch, and the scan stops
                        // at the first claimed press.
                        if (station.SelectToolFromTouchRay(ray, touch, out canDecreaseTouchDetection))
                        {
                            _touch = touch;
                            _touch.Used = true;
                        }

                        if (stationDragging.InterestedInTouchRay(ray))
                        {
                            OnTouchStart(touch, canDecreaseTouchDetection);
                            _touch = touch;
                            _touch.Used = true;
                        }

                        if (_touch != null)
                        {
                            if (_touch.Used) StartWaitToPassTouchToTool();
                            else StopWaitToPassTouchToTool();
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            // Any state other than Hold is handled as the release: the tool is released, the slide
            // picks a station, and the touch is dropped.
            if (_touch.State == STTouchState.Hold)
            {
                OnTouchUpdate(_touch);
                if (_waitingToDecideIfPressOnStationIsDraggedToScreen)
                {
                    UpdateWaitToPassTouchToTool(_touch);
                }
            }
            else
            {
                var ray = _touch.ToRay();
                station.ReleaseToolFromTouchRay(ray, _touch);
                OnTouchEnd(_touch);
                _touch = null;
            }
        }
    }

    private void OnTouchStart(STTouch touch, bool decreaseSensitivityToStartDrag)
    {
        stationDragging.OnTouchStart(touch, decreaseSensitivityToStartDrag);
    }

    private void OnTouchUpdate(STTouch touch)
    {
        stationDragging.OnTouchUpdate(touch);
    }

    private void OnTouchEnd(STTouch touch)
    {
        stationDragging.OnTouchEnd(touch);
    }

    public void OnStationStart()
    {
        if (_enteredSalon) station.OnStationStart();
    }
    
    public void OnStationUpdate()
    {
        if (_enteredSalon) station.OnStationUpdate();
    }

    public void OnStationEnd()
    {
        station.OnStationEnd();
    }
}
