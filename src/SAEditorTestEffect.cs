/*
 * Plays an SABase through an AudioSource it adds to itself. It destroys its own GameObject once
 * the clip's length has passed in wall-clock time. The check runs from every frame, physics, GUI
 * and validate callback, plus one delayed Invoke. PlayEffect must run before these callbacks,
 * since it sets src. A looping source is never destroyed by the check.
 */
using System;
using UnityEngine;

/// <summary>
/// A component that self destructs after an effect plays, only when editor
/// </summary>
[ExecuteInEditMode]
public class SAEditorTestEffect : MultiBehaviour<SAEditorTestEffect>
{
    //A guy to keep track of our audiosource
    private AudioSource src;
    /// <summary>
    /// Wall-clock DateTime keeps the timing working when game time does not advance.
    /// </summary>
    private DateTime startTime;
    private float duration;

    // Use this for initialization
    void Start()
    {
        // The object is hidden from the hierarchy and never saved with the scene.
        gameObject.hideFlags = HideFlags.HideAndDontSave;
    }

    void LateUpdate()
    {
        CheckKillMe();
    }

    void FixedUpdate()
    {
        CheckKillMe();
    }

    void Update()
    {
        CheckKillMe();
    }

    void OnGUI()
    {
        CheckKillMe();
    }

    void OnValidate()
    {
        CheckKillMe();
    }

    public void CheckKillMe()
    {
        if (src.loop)
            return;

        var currentTime = DateTime.Now;
        var timeSpan = currentTime - startTime;
        var totalLiveTime = timeSpan.TotalMilliseconds;
        if (totalLiveTime > duration)
        {
            KillMe();
        }
    }

    public void PlayEffect(SABase effect, bool loop)
    {
        src = gameObject.AddComponent<AudioSource>();
        SimplyAudio.ConfigSource(src, effect, loop);
        src.Play();
        // The duration is in milliseconds, to compare with TotalMilliseconds. A 2.5 s clip gives
        // 2500.
        duration = src.clip.length * 1000;
        startTime = DateTime.Now;
        // The extra 0.1 s makes the elapsed time exceed the duration when the Invoke fires.
        Invoke("CheckKillMe", src.clip.length + 0.1f);
    }

    public void KillMe()
    {
        DestroyImmediate(gameObject);
    }

}
