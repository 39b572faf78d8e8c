using UnityEngine;

/// <summary>
/// Devices require a different level of complexity the higher the end.
/// So we need to find devices which we will exclude
/// </summary>
public class DeviceLockFilter : ScriptableObject
{
    [InspectorNote("iOS")] public bool _iOS = false;

    [InspectorNote("Android")] public bool _Android = false;
    /// <summary>
    /// Devices with this many MB of system memory or more fail the filter; at zero every device
    /// fails.
    /// </summary>
    public int excludeDevicesOverRAM;
    
    [InspectorNote("Editor")] public bool _Editor = false;

    [InspectorNote("General")] public bool _General = false;

    [InspectorNote("Windows")] public bool _Windows = false;

    /// <summary>
    /// Define if this will work when in the editor
    /// </summary>
    public bool EditorPass = true;

    /// <summary>
    /// Set once when the asset is enabled, so changing fields later does not re-evaluate.
    /// </summary>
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
        passed = Evaluate();

    }
	
    /// <summary>
    /// Based on the filters we can decide if we are active or not
    /// </summary>
    private bool Evaluate()
    {
		// Logs device details each time the filter is evaluated.
		Debug.Log("Device name: " + SystemInfo.deviceName +
			" Device model: " + SystemInfo.deviceModel + 
        	" Device type: " + SystemInfo.deviceType +
        	" RAM: " + SystemInfo.systemMemorySize +
        	" Graphics device name: " + SystemInfo.graphicsDeviceName +
        	" Graphics device type: " + SystemInfo.graphicsDeviceType +
        	" Graphics device id: " + SystemInfo.graphicsDeviceID +
        	" Graphics vendor: " + SystemInfo.graphicsDeviceVendor);
		
		// Only memory decides the result; the platform flags and EditorPass are not read here.
		// Example: a threshold of 3000 passes a 2048 MB device and fails a 4096 MB one.
		return SystemInfo.systemMemorySize < excludeDevicesOverRAM;
    }

}
