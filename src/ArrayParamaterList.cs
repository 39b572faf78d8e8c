/*
 * Shows every array value as its own button in rows of three, marking the current one with
 * asterisks; clicking a button selects its index directly.
 */
using UnityEngine;

public class ArrayParamaterList : ArrayParamater
{
	public ArrayParamaterList (string name, string[] values, int selectedIndex) : base (name, values, selectedIndex)
	{
	}

	public override void OnGUI ()
	{
		GUILayout.BeginVertical ();
		GUILayout.BeginHorizontal ();

		for (int i=0; i<_values.Length; i++)
		{
			string	valueString = _values[i];

			if (i == _currentValueIndex)
			{
				_stringBuilder.Length = 0;
				_stringBuilder.Append ("*");
				_stringBuilder.Append (valueString);
				_stringBuilder.Append ("*");
				valueString = _stringBuilder.ToString ();
			}

			// Closes the open row before indices 0, 3, 6 and so on, so the first row drawn is
			// empty.
			if (i % 3 == 0)
			{
				GUILayout.EndHorizontal ();
				GUILayout.BeginHorizontal ();
			}

			if (GUILayout.Button (valueString))
				_currentValueIndex = i;
		}

		GUILayout.EndHorizontal ();
		GUILayout.EndVertical ();
	}
}
