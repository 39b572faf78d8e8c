using UnityEngine;
using System;
using System.Text.RegularExpressions;

/// <summary>
/// Devices require a different level of complexity the higher the end.
/// So we need to find devices which we will exclude
/// </summary>
public class DeviceLockFilterAndroidGraphicsDevice : ScriptableObject
{
    [InspectorNote("Android GPU Device")] public bool _Android = false;

    [InspectorNote("Editor")] public bool _Editor = false;

    public string graphicsDeviceNameToMatch = "adreno";
    public int deviceVersionRangeMin = 200;
    public int deviceVersionRangeMax = 299;

    /// <summary>
    /// Define if this will work when in the editor
    /// </summary>
    public bool EditorPass = true;

    private bool passed;

    /// <summary>
    /// Returns true when it passed the conditions to be shown
    /// </summary>
    [HideInInspector]
    public bool Passed
    {
        get { return passed; }
    }

    /// <summary>
    /// Evaluate if the conditions to show or not
    /// </summary>
    private void OnEnable()
    {
        // Evaluated once on enable, like DeviceLockFilter.
        passed = Evaluate();

    }
	
    /// <summary>
    /// Based on the filters we can decide if we are active or not
    /// </summary>
    private bool Evaluate()
    {
		if (Application.isEditor && EditorPass)
			return true;
		string name = SystemInfo.graphicsDeviceName;
		// Case-insensitive name match.
		if(name.ToLower().Contains(graphicsDeviceNameToMatch.ToLower()))
		{
			// Takes the first run of digits in the name, so "Adreno (TM) 530" gives 530, which
			// fails the default 200 to 299 range.
			string digit = Regex.Match(name, @"\d+").Value;

			int number = 0;
			// With no digits the parse fails and number stays 0, outside the default range.
			int.TryParse(digit, out number);
			if(number >= deviceVersionRangeMin && number <= deviceVersionRangeMax)
				return true;
		}
		return false;
    }

}
