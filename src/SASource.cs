/*
 * Wraps one AudioSource that SimplyAudio hands out either as a reusable effect slot or as a pooled
 * loop. For loops, Update scales volume by a fade-in from FirstLoopTime and a fade-out from
 * LastLoopTime. It gives the source back to SimplyAudio once the caller stops refreshing
 * LastLoopTime for longer than the loop's fall-off.
 */
using System.Collections.Generic;
using UnityEngine;

public class SASource : MonoBehaviour
{
	public AudioSource Source;
	public Transform Trans;

	public bool PlayingLoop = false;
	public float FirstLoopTime;
	public float LastLoopTime;
	public float LoopBaseVolume = 1f;
	
	public bool KeepPlaying = false;
	public bool DontOverride = false;
	
	public int PlayID = -1;
	
	[HideInInspector]
	public float VolumeMultiplier = 1;
	
	public bool ContinueFromLastPosition = false;
	
	private bool started = false;
	
	private float _lastEndingPosition;
	
	public SALoop CurrentLoop;
	
	public void Start()
	{
		// Guarded because SimplyAudio calls Start right after AddComponent so that Source exists
		// at once; the later engine call must not add a second AudioSource.
		if (started)
			return;
			
		started = true;
		
		Source = gameObject.AddComponent<AudioSource>();
		Trans = transform;
	}
	
	private void Update()
	{
		if (PlayingLoop)
		{
			float time = Time.time;
			// Fade-in and fade-out factors multiply: with fall-in 0.25 and fall-off 0.5, 0.1 s
			// after both the first and the last refresh this gives (1 - 0.2) * 0.4 = 0.32.
			float iVol = (1 - (time - LastLoopTime) / CurrentLoop.LoopFallOff) * Mathf.Clamp01((time - FirstLoopTime) / CurrentLoop.LoopFallIn);
			Source.volume = LoopBaseVolume * iVol * VolumeMultiplier;
			if (time - LastLoopTime > CurrentLoop.LoopFallOff)
			{
				_lastEndingPosition = Source.time;
				SimplyAudio.Instance.ReturnLoopSource(this);
			}
		}
	}
	
	public void Play()
	{
		StopAllCoroutines();
		if (ContinueFromLastPosition)
			Source.time = _lastEndingPosition % Source.clip.length;
		else
			Source.time = 0;
		Source.Play();
	}
	
	public void Stop()
	{
		StopAllCoroutines();
		Source.volume = 0;
		_lastEndingPosition = Source.time;
	}
	
	public void FadeOut(float duration)
	{
		StopAllCoroutines();
		StartCoroutine(FadeOutCO(duration));
	}
    
    System.Collections.IEnumerator FadeOutCO(float duration)
    {
        float t = 0f;
        float orgVolume = Source.volume;

        while (t < duration)
        {
	        t += Time.deltaTime;
	        float p = 1f - (t / duration);
	        Source.volume = p * orgVolume;
            yield return null;
        }

        Source.volume = 0f;
    }
	
	internal void PlayDelayed(float delay)
	{
		StartCoroutine(PlayDelayedCO(delay));
	}
    
    System.Collections.IEnumerator PlayDelayedCO(float delay)
    {
        yield return new WaitForSeconds(delay);
        Play();
    }

	internal bool IsDone()
	{
		if (Source.clip == null)
			return true;
			
		if (Source.time >= Source.clip.length || Source.time <= 0)
			return true;
		
		return false;
	}
}
