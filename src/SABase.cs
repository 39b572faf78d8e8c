/*
 * Audio settings asset with a clip list and pitch, volume and spatial options. GetRandomClip draws
 * clips without repeats until every clip has been used, then refills the pool. With clips A, B and
 * C, three calls return each clip once in random order, and the fourth call starts a new round.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SABase : ScriptableObject
{
    public AudioClip[] Clips;

    private List<AudioClip> UnusedClips;
	
	[MinMaxRange(0, 10)]
	public Vector2 PitchRange = new Vector2(1, 1);

    [Range(-10, 10)]
    public float PitchOffset;
    public bool RandomPitch;

    [Range(0, 1)]
    public float BaseVolume = 1;
    public bool RandomVolume;

    [MinMaxRange(0, 50)]
    public Vector2 VolumeRange;

	[Range(-1,1)]
	public float Pan = 0;
    public bool Is3dSound;
    public AudioRolloffMode VolumeRooloffMode = AudioRolloffMode.Logarithmic;

    [Range(0, 5)]
    public float DopplerLevel = 1f;

    [Range(0, 360)]
    public float Spread;

    [Range(1, 255)]
    public int Priority = 128;

    [MinMaxRange(0, 1000)]
    public Vector2 Distance = new Vector2(1, 500);

    [Range(0, 1)]
    public float SpatialBlend = 1;

    void Awake()
    {
        UnusedClips = new List<AudioClip>( Clips);
    }

    internal AudioClip GetRandomClip()
    {
        // An empty list returns null. A single clip is always returned and the pool is left alone.
        if (Clips.Length == 0)
            return null;

        if (Clips.Length==1)
            return Clips[0];

        // The null check also covers the case where Awake has not run.
        if (UnusedClips == null||UnusedClips.Count==0)
            UnusedClips = new List<AudioClip>( Clips);

        // The int overload of Range excludes its maximum, so the index is 0 to Count-1.
        var selectedClip = UnusedClips[UnityEngine.Random.Range(0, UnusedClips.Count)];
        // Remove drops only the first match, so a clip listed twice can be drawn twice per round.
        UnusedClips.Remove(selectedClip);
		
		return selectedClip;
    }
}
