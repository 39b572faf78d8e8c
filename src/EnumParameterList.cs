/*
 * Shows every name of the enum as a button in rows of three, starring the one matching the current
 * value, and sets value to whichever name is clicked.
 */
using System;
using UnityEngine;


public class EnumParameterList<T> : EnumParameter<T> where T : struct, IConvertible
{
	public EnumParameterList (string name, T value) : base (name, value)
	{
	}

	public override void OnGUI()
	{
		string	valueString = value.ToString ();

		GUILayout.BeginVertical ();
		GUILayout.FlexibleSpace ();
		GUILayout.BeginHorizontal ();

		for (int i=0; i<_values.Length; i++)
		{
			string	val = _values[i];

			string	buttonString = val;

			// Matches by name because value itself, not an index, holds the selection here.
			if (val.Equals (valueString))
			{
				_stringBuilder.Length = 0;
				_stringBuilder.Append ("*");
				_stringBuilder.Append (buttonString);
				_stringBuilder.Append ("*");
				buttonString = _stringBuilder.ToString ();
			}

			if (i % 3 == 0)
			{
				GUILayout.EndHorizontal ();
				GUILayout.BeginHorizontal ();
			}

			if (GUILayout.Button (buttonString))
			{
				value = (T) Enum.Parse (typeof (T), val);
			}
		}

		GUILayout.EndHorizontal ();
		GUILayout.EndVertical ();
	}
}
