/*
 * Drives a colour-picker panel for a spray can. Init copies the can material, fills its ten shader
 * colour slots and seeds `selectedGradient` from a starting cell. Press claims the touch, and Tick
 * waits until the "open" animation has finished before it uses the touch. Tick then maps the
 * finger onto a 12-column by 2-row grid, resamples the gradient and passes it to the colour
 * manager. It also plays note sounds when the cell changes and eases the can's colour slots toward
 * the new colours, starting from slot 0. Releasing the touch switches back to the Paint tool.
 */
using UnityEngine;

public class ToolGUIColorPicker : ToolGUI
{
	public ColorPickerGUI colors;

	public Renderer renderer;
	public Renderer[] canRenderers;
	public Animation colorPickerAnimation;
	public ColorPickerIndicator colorPickerIndicator;

	public SAEffect colorPickerUnfoldSound;
	public SAEffect colorPickerInitialTouchSound;
	public SAEffect colorPickerNoteSoundC1;
	public SAEffect colorPickerNoteSoundC2;
	public SALoop colorPickerSpecialLoopSound;
	private SASource _colorPickerSpecialLoopSource;

	public Gradient selectedGradient;
	[System.NonSerialized] private GradientColorKey[] _colorKeys;

	/// <summary>
	/// Stays true until the picker is open and its animation has stopped; while it is true, Tick
	/// ignores the touch position.
	/// </summary>
	[System.NonSerialized] bool _colorPickerPendingToOpen = true;

	[System.NonSerialized] private StationManager _stationManager;
	[System.NonSerialized] private ColorManager _colorManager;
	[System.NonSerialized] STTouch _touch;
	[System.NonSerialized] Bounds _colorPickerBounds;
	[System.NonSerialized] Vector3 _pickerIndicatorStartingPos;
	[System.NonSerialized] ColorPickerStartingColor _startingColor;
	[System.NonSerialized] bool _colorPickerOpen = false;
	[System.NonSerialized] Vector2 _prevPickerPos;
	[System.NonSerialized] Material _material;
	/// <summary>
	/// Slot 0 is set directly from the touch, and each later slot eases toward its own target in
	/// Tick.
	/// </summary>
	[System.NonSerialized] int[] _colorIDs;
	[System.NonSerialized] Color[] _colors;
	[System.NonSerialized] float _animateColorTime;
	[System.NonSerialized] AnimationCurve _colorInCanTransferenceCurve;
	[System.NonSerialized] AnimationCurve _fadeInGradientColorsAfterTouchMoveCurve;

	/// <summary>
	/// While this is 1, each slot follows the slot before it; at 0, slots settle on the gradient.
	/// `_fadeOutMovingFingerLerp` is a timer, and negative values delay the fade.
	/// </summary>
	[System.NonSerialized] float _movingFingerLerp;
	[System.NonSerialized] float _fadeOutMovingFingerLerp;

	#region implemented abstract members of ToolGUI

		public override void Init()
		{
			base.Init();

			if(Application.isPlaying)
			{		
				_colorPickerBounds = collider.bounds;
				_stationManager = Game.Instance.stationManager;
				_colorManager = Game.Instance.colorManager;
				_colorInCanTransferenceCurve = Game.Instance.curveManager.colorInCansTransferenceCurve;
				_fadeInGradientColorsAfterTouchMoveCurve = Game.Instance.curveManager.colorInCanFadeInAfterTouchMoveCurve;
				
				_colorKeys = selectedGradient.colorKeys;

				colors.Init();
				
				// All can renderers share this one copy, so the SetColor calls below change only
				// these cans.
				_material = new Material(HS3LockFilterManager.Instance.finalSprayCanMaterial);
				for(int i = 0; i < canRenderers.Length; i++)
					canRenderers[i].sharedMaterial = _material;

				_startingColor = colors.GetStartingColor();
				
				// Each key's own time is the last sampling argument, so key colours follow the
				// starting cell's shade along the gradient.
				for(int i = 0; i < _colorKeys.Length; i++)
					_colorKeys[i].color = colors.SampleColorAt(_startingColor.columnPos, _startingColor.rowPos, _startingColor.topToBottomPercentage, _colorKeys[i].time);

				selectedGradient.colorKeys = _colorKeys;
				SharedGameState.Instance.activeColorGradient = selectedGradient;

				int colorsCount = 10;
				_colors = new Color[colorsCount];
				_colorIDs = new int[colorsCount];
				// Passes either 0 or 11 as the first argument, each with roughly even odds.
				int colorRow = Random.Range(0,1f) > 0.5f ? 0 : 11;
				for(int i = 0; i < colorsCount; i++)
				{
					// Spreads ten samples from 0 to 1, for example i=0 gives 0 and i=9 gives 1.
					var dT = i / (float)(colorsCount - 1);
					_colors[i] = colors.SampleColorAt(colorRow, 0, 0, dT);
					_colorIDs[i] = Shader.PropertyToID("_Colors" + i);
					_material.SetColor(_colorIDs[i], _colors[i]);
				}

				Vector3 bottomLeft = _colorPickerBounds.min;
				Vector3 topRight = _colorPickerBounds.max;
				// Measured from the top-right corner toward the bottom-left. For example, column 3
				// with a random offset of 0.4 lands 3.4/12 ≈ 0.28 of the width from the right
				// edge, which matches Tick's inverted mapping.
				_pickerIndicatorStartingPos = topRight + Vector3.Scale(bottomLeft - topRight, new Vector3((_startingColor.columnPos + Random.Range(0.25f, 0.5f))/12f, (_startingColor.rowPos + _startingColor.topToBottomPercentage)/2f, 0));
			}
		}

		public override void Press (STTouch touch)
		{
			base.Press (touch);

			_touch = touch;

			// A null touch counts as a non-touch press and moves straight to the Paint tool.
			if(_touch != null)
				_touch.Used = true;
			else
				_toolManager.SelectTool(ToolType.Paint);
		}

		public override void OnStationStart ()
		{
			base.OnStationStart ();

			// The guard stops the open animation and sound from replaying when the station starts
			// again while the picker is already open.
			if(!_colorPickerOpen)
			{
				_colorPickerOpen = true;
				colorPickerAnimation.CrossFade("open");
				AudioManager.PlayEffect(colorPickerUnfoldSound);
			}
		}

		public override void OnStationUpdate ()
		{
			base.OnStationUpdate ();

			if(Game.Instance.changingScene && _colorPickerOpen)
			{
				_colorPickerOpen = false;
				colorPickerAnimation.CrossFade("close");
			}
		}

		public override void Tick()
		{
			base.Tick();

			if(_colorPickerPendingToOpen)
			{
				// Becomes false on the first frame where the picker is open and the animation has
				// stopped.
				_colorPickerPendingToOpen = !(_colorPickerOpen && !colorPickerAnimation.isPlaying);

				if(!_colorPickerPendingToOpen && _touch == null)
				{
					colorPickerIndicator.OnTouchUpdate(_pickerIndicatorStartingPos);
					// 1 + deltaTime leaves about one second of colour easing after this frame's
					// decrement, and -deltaTime brings the fade timer to 0 this same frame.
					_animateColorTime = 1 + Time.deltaTime;
					_fadeOutMovingFingerLerp = - Time.deltaTime;
					_colors[0] = selectedGradient.Evaluate(0);
				}
			}

			if(_touch != null)
			{
				if(_touch.State == STTouchState.Release)
				{
					_toolManager.SelectTool(ToolType.Paint);
					_touch = null;
					// Keeps the can colours easing for about another second after the finger
					// lifts.
					_animateColorTime = 1 + Time.deltaTime;
				}
				else
				{
					// Called every frame while the finger is held.
					_stationManager.DisableStationDragging();

					if(!_colorPickerPendingToOpen)
					{
						// Clamp touch position in within color picker bounds
						float pickerZ = _colorPickerBounds.center.z;
						Vector3 touchPos = _touch.ScreenPositionAtZ(pickerZ);
						float cX = Mathf.Clamp(touchPos.x, _colorPickerBounds.min.x, _colorPickerBounds.max.x);
						float cY = Mathf.Clamp(touchPos.y, _colorPickerBounds.min.y, _colorPickerBounds.max.y);

						colorPickerIndicator.OnTouchUpdate(new Vector3(cX, cY, pickerZ));
						
						float offCenterX = cX - _colorPickerBounds.min.x;
						float offCenterY = cY - _colorPickerBounds.min.y;
						
						// Inverted, so 0 is the max (right/top) edge and 1 is the min edge.
						float tmpInputPosX = 1f - offCenterX / _colorPickerBounds.size.x;
						float tmpInputPosY = 1f - offCenterY / _colorPickerBounds.size.y;
	
						// 0.083333336 is about 1/12. For example, x=0.5 gives column 6, and x=1.0
						// gives 12, which is clamped to 11. The row is floor(y*2), capped at 1.
						int colorColumn = Mathf.Min((int)(tmpInputPosX/0.083333336f), 11);
						int colorRow = Mathf.Min((int)(tmpInputPosY/0.5f), 1);

						bool colorChanged = false;
						if(colorColumn != _startingColor.columnPos || colorRow != _startingColor.rowPos)
							colorChanged = true;

						_startingColor.columnPos = colorColumn;
						_startingColor.rowPos = colorRow;

						// This is the position within the row, for example y=0.75 gives row 1 and
						// (0.75-0.5)/0.5 = 0.5.
						float topToBottomPercentage = Mathf.Clamp01((tmpInputPosY - colorRow * 0.5f)/0.5f);
						// The sampling argument sweeps from 0 to 0.5 once every second.
						_colors[0] = colors.SampleColorAt(colorColumn, colorRow, topToBottomPercentage, Mathf.Lerp(0,0.5f, (Time.time * 1f)%1));

						for(int i = 0; i < _colorKeys.Length; i++)
						{
							_colorKeys[i].color = colors.SampleColorAt(colorColumn, colorRow, topToBottomPercentage, _colorKeys[i].time);
						}
	
						selectedGradient.colorKeys = _colorKeys;

						_colorManager.SelectColor(selectedGradient);

						Vector2 newPickerPos = new Vector2(cX, cY);
						float speedSqr = (newPickerPos - _prevPickerPos).sqrMagnitude;
						// Squared movement per frame, scaled. For example, a move of 0.001 units
						// gives 1e-6 * 1.5e6 = 1.5, so faster movement refills `_animateColorTime`
						// sooner.
						float animateStep = speedSqr * 1500000;
						_prevPickerPos = newPickerPos;
	
						_animateColorTime = Mathf.MoveTowards(_animateColorTime, 1 + Time.deltaTime, animateStep);
						// A step above 10 needs roughly 0.0026 units of movement per frame. When
						// the cell also changed, the fade is delayed by an extra 0.1 s.
						if(animateStep > 10 || _touch.State == STTouchState.Press)
						{
							_movingFingerLerp = 1;

							if(colorChanged)
								_fadeOutMovingFingerLerp = - Time.deltaTime - 0.1f;
						}
	
						if(_touch.State == STTouchState.Press)
							AudioManager.PlayEffect(colorPickerInitialTouchSound, pan:AudioManager.GetPan(_touch.Position.x));
	
						bool playSecondNote = colorColumn == 11 && colorRow == 1;
	
						if(colorChanged)
						{
							var noteC1PitchMultiplier = AudioManager.GetMusicalPitch(colorColumn);
							// For example, speedSqr 0.002 gives 0.3, or 0.27 on row 0.
							float volume = _touch.State == STTouchState.Press ? 0.4f : Mathf.Clamp(speedSqr * 150, 0.2f, 0.55f);
							if(colorRow == 0)
								volume = volume * 0.9f;
	
							AudioManager.PlayEffect(colorRow == 0 ? colorPickerNoteSoundC1 : colorPickerNoteSoundC2, pan:AudioManager.GetPan(_touch.Position.x), volume:volume, pitch:noteC1PitchMultiplier);
							if(playSecondNote)
								AudioManager.PlayEffect(colorPickerNoteSoundC2, pan:AudioManager.GetPan(_touch.Position.x), volume:volume, pitch:AudioManager.GetMusicalPitch(colorColumn - 1));
						}
	
						if(playSecondNote && _touch.State == STTouchState.Hold && animateStep > 1)
							_colorPickerSpecialLoopSource = AudioManager.PlayLoop(colorPickerSpecialLoopSound, _colorPickerSpecialLoopSource);
					}
				}
			}

			_fadeOutMovingFingerLerp += Time.deltaTime;
			if(_fadeOutMovingFingerLerp >= 0)
				_movingFingerLerp = Mathf.MoveTowards(1, 0, _fadeInGradientColorsAfterTouchMoveCurve.Evaluate(_fadeOutMovingFingerLerp));

			if(_animateColorTime > 0)
			{
				_animateColorTime -= Time.deltaTime;

				for(int i = 0; i < _colors.Length; i++)
				{
					var dT = i / (float)(_colors.Length - 1);
					if(i > 0)
					{
						// With `_movingFingerLerp` at 0, slot 9 aims at gradient(0) and slot 1
						// aims at gradient(≈0.89), so the can shows the gradient in reverse. At 1,
						// colours pass down the chain one slot at a time.
						var targetColor = Color.Lerp(selectedGradient.Evaluate(1 - dT), _colors[i - 1], _movingFingerLerp);
						_colors[i] = Color.Lerp(_colors[i], targetColor, Time.deltaTime * _colorInCanTransferenceCurve.Evaluate(dT));

					}
					_material.SetColor(_colorIDs[i], _colors[i]);
				}
			}
		}

	#endregion
}
