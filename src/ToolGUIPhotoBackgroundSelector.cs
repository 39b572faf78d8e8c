/*
 * Cycles a scene background through a list of meshes. Each accepted change advances
 * `_currentIndex` with wraparound and plays the calendar and machine animations. It then loads the
 * new mesh into the scene background, the GUI preview and the photo mesh. A change comes from
 * releasing a touch over the control. Changes within `_pressPenalization` seconds of the last one
 * are deferred through `_pendingPress` and retried on every station update. The background is
 * shown only between station start and end.
 */
using UnityEngine;

public class ToolGUIPhotoBackgroundSelector : ToolGUI 
{
	private const float TempScaleCludgeScalar = 12.0f;
	private const string animationChangeBackground = "changeBackground";
	private const string animationOnTouchIn = "OnTouchInCalendar";
	private const string animationOnTouchOut = "OnTouchOutCalendar";

	[SerializeField] private Animation _backgroundMachine;
	[SerializeField] private Animation _backgroundCalendar;
	
	private bool _touchIn = false;
	public BackgroundMeshPool background;
	public BackgroundMeshPool backgroundGUI;
	private int _backgroundIndex;
	/// <summary>
	/// Minimum number of seconds between two background changes.
	/// </summary>
	private float _pressPenalization = 0.2f;
	private float _lastPressTime;
	private bool _pendingPress = false;
	private float _lastPendingPressTime;
	private STTouch _touch;
	private ToolPhotoBackgroundSelector _backgroundSelectorTool;
	public AppContentSelector backgroundMeshesSelector;
	private Mesh[] _backgrounds;
	private int _currentIndex;

	[SerializeField] private MeshFilter _backgroundOnPhotoMesh;

#region implemented abstract members of ToolGUI
	
		private int CurrentBackgroundIndex
		{
			get
			{
				return _currentIndex;
			}
		}

		private int PreviousBackgroundIndex
		{
			// Wraps around; with 3 meshes, 0 goes back to 2.
			get{ return _currentIndex == 0 ? _backgrounds.Length - 1 : _currentIndex - 1;}
		}

		private void IncrementCurrentIndex()
		{
			// With 3 meshes, 2 wraps to 0.
			_currentIndex = _currentIndex != _backgrounds.Length - 1 ? _currentIndex + 1 : 0;
		}

		public override void Setup()
		{
			base.Setup();
			
			if(backgroundMeshesSelector != null)
				_backgrounds = backgroundMeshesSelector.content<MeshListContent>().meshes;

			_backgroundSelectorTool = Game.Instance.toolManager.ToolTypeToTool(ToolType.PhotoBackgroundSelector) as ToolPhotoBackgroundSelector;
			
			// Setup indexes the list here, so it needs at least one mesh.
			var newMesh = _backgrounds[CurrentBackgroundIndex];

			background.Setup(newMesh);
			backgroundGUI.Setup(newMesh);
			// Stays hidden until OnStationStart shows it.
			background.Hide();

			_backgroundOnPhotoMesh.mesh = newMesh;
		}

		public override void Press (STTouch touch)
		{
			if(touch != null)
			{
				_touch = touch;
				_touchIn = false;
			}

			base.Press(touch);
		}

		public override void OnStationStart ()
		{
			base.OnStationStart ();
			
			background.Show();
			AnimateMachineChangeBackground();
		}
		
		public override void OnStationUpdate ()
		{
			base.OnStationUpdate ();

			if(_pendingPress)
				ChangeBackground();

			if(_touch != null)
			{
				bool boundToRay = InterestedInTouchRay(_touch.ToRay());

				if(_touch.State == STTouchState.Release)
				{
					if(boundToRay)
						ChangeBackground();

					if(boundToRay != _touchIn && !_backgroundCalendar.IsPlaying(animationChangeBackground))
						_backgroundCalendar.Play(animationOnTouchOut);

					_touch = null;
				}
				else if(boundToRay != _touchIn && !_backgroundCalendar.IsPlaying(animationChangeBackground))
				{
					_touchIn = boundToRay;
					_backgroundCalendar.CrossFade(!_touchIn ? animationOnTouchOut : animationOnTouchIn, 0.1f);
					AudioManager.PlayEffect(!_touchIn ? _backgroundSelectorTool.touchOutSound : _backgroundSelectorTool.touchInSound);
				}
			}
		}

		public override void OnStationEnd()
		{
			base.OnStationEnd();

			background.Hide();
			// Plays only the sound, not the machine animation.
			AnimateMachineChangeBackground(false);
			_pendingPress = false;

			if(_touch != null)
			{
				if(_backgroundCalendar.IsPlaying(animationOnTouchIn))
				{
					_backgroundCalendar.CrossFade(animationOnTouchOut, 0.1f);
					AudioManager.PlayEffect(_backgroundSelectorTool.touchOutSound);
				}
					
				_touch = null;
			}
		}

#endregion
	
		private void AnimateMachineChangeBackground(bool playMachineAnimation = true)
		{
			if(playMachineAnimation)
				_backgroundMachine.Play(animationChangeBackground, PlayMode.StopAll);

			AudioManager.PlayEffect(_backgroundSelectorTool.changeBackgroundSound);
		}

		public void ChangeBackground()
		{
			// For example, a change at t=5.0 and a press at t=5.1 gives 0.1 < 0.2, so the press is
			// deferred until t≥5.2. The pending time is set only by the first deferred press.
			if(Time.time - _lastPressTime < _pressPenalization)
			{
				if(!_pendingPress)
				{
					_pendingPress = true;
					_lastPendingPressTime = Time.time;
				}

				return;
			}

			_pendingPress = false;

			_lastPressTime = Time.time;

			IncrementCurrentIndex();

			_backgroundCalendar.CrossFade(animationChangeBackground);
			AnimateMachineChangeBackground();

			var newMesh = _backgrounds[CurrentBackgroundIndex];
			_backgroundOnPhotoMesh.mesh = newMesh;
			backgroundGUI.Load(newMesh);
			background.Load(newMesh);
		}
}
