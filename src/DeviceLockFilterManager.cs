/*
 * Serializable holder exposing the device lock filter used for hair sway.
 */
using UnityEngine;

[System.Serializable]
public class DeviceLockFilterManager : SubComponent
{
	public DeviceLockFilter hairSway;
}
