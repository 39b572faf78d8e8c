// Stand-in for the Unity engine (not Unity's code): a UI toggle; changing isOn tells onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }

		[field: System.NonSerialized]
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

		bool _isOn = true;

		public bool isOn
		{
			get => _isOn;
			set
			{
				if (_isOn == value) return;
				_isOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}
