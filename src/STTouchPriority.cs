/*
 * Priority values for touch delegates, ascending from character through tool, accessory and
 * station to gui, bounded by int's minimum and maximum.
 */
using UnityEngine;

public static class STTouchPriority
{
	public static readonly int lowestPriority = int.MinValue;
	public static readonly int character = 10;
	public static readonly int tool = 12;
	public static readonly int accessory = 14;
	public static readonly int station = 15;
		
	public static readonly int gui = 18;
	public static readonly int highestPriority = int.MaxValue;
}
