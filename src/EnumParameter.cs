/*
 * Edits an enum value through one IMGUI button showing its current name; each click moves to the
 * next name in Enum.GetNames order, wrapping after the last, and parses that name back into value.
 */
using System;

public class EnumParameter<T> : Parameter where T : struct, IConvertible
{
	public T	value;

	protected string[]	_values;

	int		_currentValueIndex = -1;

	public EnumParameter (string name, T value) : base (name)
	{
		this.value = value;
		_values = Enum.GetNames (typeof (T));
		_currentValueIndex = Array.IndexOf (_values, value.ToString ());
	}

	public override void OnGUI ()
	{
		if (UnityEngine.GUILayout.Button (_values[_currentValueIndex]))
		{
			_currentValueIndex++;

			if (_currentValueIndex >= _values.Length)
				_currentValueIndex = 0;

			value = (T) Enum.Parse (typeof (T), _values[_currentValueIndex]);
		}
	}
}
