/// <summary>
/// Holds a chosen index into a fixed string array and draws it as one IMGUI button labelled with
/// the current entry; each click advances the index, wrapping from the last entry back to 0.
/// </summary>
public class ArrayParamater : Parameter
{
	protected string[]	_values;

	protected int	_currentValueIndex = -1;

	public ArrayParamater (string name, string[] values, int selectedIndex) : base (name)
	{
		_currentValueIndex = selectedIndex;
		_values = values;
	}

	public int value
	{
		get
		{
			return _currentValueIndex;
		}
		set
		{
			_currentValueIndex = value;
		}
	}

	public override void OnGUI ()
	{
		if (UnityEngine.GUILayout.Button (_values[_currentValueIndex]))
		{
			_currentValueIndex++;

			if (_currentValueIndex >= _values.Length)
				_currentValueIndex = 0;
		}
	}
}
