using System;
using System.Linq;
using UnityEngine;

public class SALoop : SABase
{
    /// <summary>
    /// Fade durations; the 0.001 minimum keeps them above zero.
    /// </summary>
    [Range(0.001f, 10)]
    public float LoopFallOff = 0.2f;

    [Range(0.001f, 10)]
    public float LoopFallIn = 0.2f;
	
	//play the audio from the same position it was last stopped at
	public bool ContinueFromLastPosition = false;

}
