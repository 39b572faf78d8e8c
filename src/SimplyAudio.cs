/*
 * Plays sound effects and loops through two fixed pools of SASource objects built in Start.
 * Effects take slots from an array in round-robin order via GetSrc, skipping slots flagged
 * DontOverride that are still playing. Loops are popped from a stack and come back only through
 * ReturnLoopSource, which SASource.Update calls once a loop stops being refreshed. Every play gets
 * a PlayID so callers can stop or fade it later, and ConfigSource copies the effect's clip, pitch,
 * volume and 3D settings onto the AudioSource.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SimplyAudio : SingleBehaviour<SimplyAudio>
{
	public int EffectSrcCount = 10;
	public int LoopSrcCount = 5;
	
	Transform trans;
	
	int effectSrcPoolI = 0;
	SASource[] effectSrcPool;
	Stack<SASource> loopSrcPool;
	
	Transform listener;
	
	int playIDCount = 0;

	void Start()
	{
		trans = transform;
		
		// Init sources
		effectSrcPool = new SASource[EffectSrcCount];
		for (int i = 0; i < EffectSrcCount; i ++)
		{
			GameObject go = new GameObject("Effect Source");
			go.transform.parent = trans;
			effectSrcPool[i] = go.AddComponent<SASource>();
			// Start is called directly so each SASource has its AudioSource before the first play
			// request.
			effectSrcPool[i].Start();
		}
		
		loopSrcPool = new Stack<SASource>();
		
		for (int i = 0; i < LoopSrcCount; i ++)
		{
			GameObject go = new GameObject("Loop Source");
			go.transform.parent = trans;
			SASource src = go.AddComponent<SASource>();
			src.Start();
			loopSrcPool.Push(src);
		}
		
		effectSrcPoolI = 0;
		
		playIDCount = 0;
	}
	
	// Setups the player's audio listener
	public void SetListener(Transform transform)
	{
		listener = transform;
	}
	
	// Plays an audio effect in a 3D location
	public void PlayEffect(SAEffect effect, Vector3 position)
	{
		if (effect == null)
			return;
			
		// With a listener set, effects beyond the effect's maximum distance (Distance.y) are
		// skipped without taking a slot.
		if (listener != null)
			if (Vector3.Distance(position, listener.position) > effect.Distance.y)
				return;
			
		// Delayed effects take their slot only when the delay ends, so they don't hold one while
		// waiting.
		if (effect.Delay != 0)
		{
			StartCoroutine(DelayedPlayEffect(effect, position));
			return;
		}
			
		SASource src = GetSrc();
		if (src == null)
			return;
			
		ConfigSource(src.Source, effect, false);
		src.PlayID = getPlayID();
		src.transform.position = position;
		
		src.Play();
	}
	
	// Stops the audio with the specified Play ID
	public void StopEffectByPlayId(int PlayID)
	{
		foreach (SASource src in effectSrcPool)
		{
			if (src.PlayID != PlayID)
				continue;
			
			src.Stop();
		}
	}
	
	public void StopAllEffects()
	{
		foreach (SASource src in effectSrcPool)
		{
			if (src.KeepPlaying)
				continue;
				
			src.Stop();
		}
	}
	
	// Fades out the sounds with the given play ID
	public void FadeOutEffectByPlayId(int PlayID, float duration)
	{
		foreach (SASource src in effectSrcPool)
		{
			if (src.PlayID != PlayID)
				continue;

			src.FadeOut(duration);
		}
	}
    
    int getPlayID()
    {
	    // IDs run from 1 to 99999 and then wrap: after 99999 the next one is 0, so IDs repeat over
	    // time.
	    playIDCount = (playIDCount + 1) % 100000;
		return playIDCount;
    }
    
    System.Collections.IEnumerator DelayedPlayEffect(SAEffect effect, Vector3 position)
    {
        yield return new WaitForSeconds(effect.Delay);
		
		SASource src = GetSrc();
		if (src == null)
			yield return null;
			
		ConfigSource(src.Source, effect, false);
		src.PlayID = getPlayID();
		src.transform.position = position;
		
		src.Play();
    }
	
	// Plays the effect, asynchronously
	internal SASource PlayEffectSetPan(SAEffect effect, float volume = 1, float pan = 0, float pitch = -1)
	{
		SASource src = PlayEffect(effect, volume, pitch);
		if (src != null)
			src.Source.panStereo = pan;
		return src;
	}
	
	// Plays the effect, asynchronously
	internal SASource PlayEffect(SAEffect effect, float volume = 1, float pitch = -1)
	{
		if (effect == null)
			return null;
			
		SASource src = GetSrc();
		if (src == null)
			return null;

		// Cleared so StopAllEffects can stop this slot even if an earlier user had set it.
		src.KeepPlaying = false;
		src.DontOverride = effect.DontOverride;
		
		src.PlayID = getPlayID();
		ConfigSource(src.Source, effect, false, volume, pitch);

		// Unlike the positional overload, the slot is taken and configured now and only playback
		// waits.
		if (effect.Delay > 0)
			src.PlayDelayed(effect.Delay);
		else
			src.Play();
		
		return src;
	}
	
	// Stops the effect source
	internal void StopSource(SASource effectSource, float rollOff)
	{
		if (effectSource == null)
			return;
		
		effectSource.Source.Stop();
	}
	
	public SASource PlayLoop(SALoop loop, SASource currentSource)
	{
		if (loop == null || listener != null)
			return null;
		
		// Keeps the caller's source while it is still playing this same loop, so calling PlayLoop
		// every frame only refreshes LastLoopTime. A source that was already returned to the pool
		// is replaced by a fresh one.
		if (currentSource == null || !currentSource.PlayingLoop || currentSource.CurrentLoop != loop)
		{
			// When the loop pool is empty the caller gets null and nothing plays.
			if (loopSrcPool.Count == 0)
				return null;
			
			currentSource = loopSrcPool.Pop();
			
			ConfigSource(currentSource.Source, loop, true);
			
			currentSource.PlayingLoop = true;
			currentSource.CurrentLoop = loop;
			// Captures the volume ConfigSource chose so that Update's fades scale from it.
			currentSource.LoopBaseVolume = currentSource.Source.volume;
			currentSource.FirstLoopTime = Time.time;
			currentSource.PlayID = getPlayID();
			
			currentSource.ContinueFromLastPosition = loop.ContinueFromLastPosition;
			
			currentSource.Play();
        }
        
		// This refresh keeps the loop alive; once calls stop, the source fades out over
		// LoopFallOff and returns to the pool.
		currentSource.LastLoopTime = Time.time;
		
		return currentSource;
	}
	
	public SASource PlayLoop(SALoop loop, SASource currentSource, Vector3 position)
	{
		if (loop == null)
			return null;
			
		if (listener != null)
			if (Vector3.Distance(position, listener.position) > loop.Distance.y)
			return null;
		
		if (currentSource == null || !currentSource.PlayingLoop || currentSource.CurrentLoop != loop)
		{
			if (loopSrcPool.Count == 0)
				return null;
			
			currentSource = loopSrcPool.Pop();
			
			ConfigSource(currentSource.Source, loop, true);
			
			currentSource.PlayingLoop = true;
			currentSource.CurrentLoop = loop;
			currentSource.LoopBaseVolume = currentSource.Source.volume;
			currentSource.FirstLoopTime = Time.time;
			currentSource.PlayID = getPlayID();
			currentSource.ContinueFromLastPosition = loop.ContinueFromLastPosition;
			
			currentSource.Play();
        }
        
		currentSource.transform.position = position;
		
		currentSource.LastLoopTime = Time.time;
		
		return currentSource;
	}
	
	public SASource PlayLoop(SALoop loop, SASource currentSource, float volumeMultiplier, float pitch=1)
	{
		if (loop == null)
			return null;
		
		if (currentSource == null || !currentSource.PlayingLoop || currentSource.CurrentLoop != loop)
		{
			if (loopSrcPool.Count == 0)
				return null;
			
			currentSource = loopSrcPool.Pop();
			
			ConfigSource(currentSource.Source, loop, true);
			
			currentSource.PlayingLoop = true;
			currentSource.CurrentLoop = loop;
			currentSource.LoopBaseVolume = currentSource.Source.volume;
			currentSource.FirstLoopTime = Time.time;
			currentSource.PlayID = getPlayID();
			currentSource.ContinueFromLastPosition = loop.ContinueFromLastPosition;
			
			currentSource.Play();
        }
        
		currentSource.LastLoopTime = Time.time;
		// Applied on every call, so volume and pitch can change while the loop keeps playing.
		currentSource.VolumeMultiplier = volumeMultiplier;
		currentSource.Source.pitch = pitch;
		
		return currentSource;
	}

    public SASource PlayLoop(SALoop loop, SASource currentSource, Vector3 pos, float volumeMultiplier, float pitch=1)
    {
        if (loop == null)
            return null;
        
        SASource src = PlayLoop(loop, currentSource, volumeMultiplier, pitch);
        if (src != null)
            src.transform.position = pos;
        
        return src;
    }
	
	SASource GetSrc ()
	{
		SASource src = null;
		int i = 0;
		while (src == null && i < (effectSrcPool.Length))
		{
			i ++;
			// Advances before reading, so the slot after the last one used is tried first; e.g.
			// with 10 slots and index 9 the next try is 0.
			effectSrcPoolI = (effectSrcPoolI + 1) % effectSrcPool.Length;
			SASource candidate = effectSrcPool[effectSrcPoolI];
			
			if (candidate.DontOverride && !candidate.IsDone())
				continue;
				
			src = candidate;
		}
		// When every slot is protected and still playing, the next slot is taken anyway.
		if (src == null)
		{
			effectSrcPoolI = (effectSrcPoolI + 1) % effectSrcPool.Length;
			src = effectSrcPool[effectSrcPoolI];
		}
		
		src.Start();
		
		return src;
	}
	
	public static void ConfigSource(AudioSource src, SABase effect, bool Loop, float volume=1, float pitch=-1)
	{
		src.clip = effect.GetRandomClip();
		
		src.loop = Loop;
		src.priority = effect.Priority;
		
		float finalPitch;
		if (effect.RandomPitch)
			finalPitch = UnityEngine.Random.Range(effect.PitchRange.x, effect.PitchRange.y) + effect.PitchOffset;
		else
			finalPitch = 1 + effect.PitchOffset;

		// -1 means no pitch was given, so the effect's own pitch is used: e.g. with no random
		// pitch and PitchOffset 0.1 it is 1.1.
		if (pitch != -1)
			src.pitch = pitch;
		else
			src.pitch = finalPitch;
		
		float finalBaseVol = effect.BaseVolume;
		if (effect.RandomVolume)
			finalBaseVol *= UnityEngine.Random.Range(effect.VolumeRange.x, effect.VolumeRange.y);
		
		src.volume = volume * finalBaseVol;
		
		src.dopplerLevel = 0;
		
		src.rolloffMode = effect.VolumeRooloffMode;
		src.minDistance = effect.Distance.x;
		src.maxDistance = effect.Distance.y;
		
		// Sounds that are not 3D get a spatialBlend of 0 whatever SpatialBlend holds.
		src.spatialBlend = (effect.Is3dSound) ? effect.SpatialBlend : 0;
		src.spread = effect.Spread;
		src.panStereo = effect.Pan;
	}

	internal void ReturnLoopSource(SASource loopSrc)
	{
		// Clearing PlayingLoop and CurrentLoop makes a later PlayLoop call that passes this stale
		// reference pop a new source instead of reusing it.
		loopSrc.Source.Stop();
		loopSrc.PlayingLoop = false;
		loopSrc.CurrentLoop = null;
		loopSrcPool.Push(loopSrc);
	}
}
