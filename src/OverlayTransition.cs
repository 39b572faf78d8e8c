/*
 * Fades an overlay in and out by ramping an alpha value between 0 and 1 each Tick and writing it
 * into the material color. FadeIn and FadeOut reset alpha to the starting end, show the renderer
 * and store an optional callback, which Tick calls once when the fade ends. A finished fade-out
 * also hides the renderer, and IsFadedIn reports that state. Init must run before any fade,
 * because it caches the renderer and the initial color.
 */
using UnityEngine;
using System.Collections;

public class OverlayTransition : MasterBehaviour
{
    public float fadeInSpeed = 2;
    public float fadeOutSpeed = 2;
    /// <summary>
    /// Equal to the current alpha: 0 is clear and 1 is opaque.
    /// </summary>
    public float progress
    {
        get {
            return _alphaValue / 1f;
        }
    }
    public bool startFaded = true;

    private bool _fadeIn;
    private bool _fade;
    private float _alphaValue;
    private Color _initialColor;
    private Renderer _renderer;

    private Utils.OnSomethingDelegate _onTransitionEnd = null;

    private bool _stencilTransition;

    public void Awake()
    {
        // With startFaded set, the overlay is opaque from its first frame.
        if (Application.isPlaying && startFaded) {
            Init();
            _renderer.enabled = true;
            _alphaValue = 1;
            SetColor();
        }
    }

    public override void Init()
    {
        _renderer = GetComponent<Renderer>();
        
        if (Application.isPlaying) {
            _initialColor = _renderer.material.color;
        }
    }

    public override void Tick()
    {
        if (_fade) {
            if (_fadeIn) {
                // Alpha can pass 1 or 0 for one frame; the next Tick clamps it and only then ends
                // the fade. At speed 2 and 60 frames per second, alpha changes by about 0.033 per
                // frame.
                if (_alphaValue < 1f) {
                    _alphaValue += fadeInSpeed * Time.deltaTime;
                } else {
                    _alphaValue = 1f;
                }
            } else {
                if (_alphaValue > 0f) {
                    _alphaValue -= fadeOutSpeed * Time.deltaTime;
                } else {
                    _alphaValue = 0f;
                }
            }

            SetColor();

            if ((_fadeIn && _alphaValue == 1) || (!_fadeIn && _alphaValue == 0)) {
                _fade = false;
            }

            if (!_fadeIn && _alphaValue == 0) {
                _renderer.enabled = false;
            }

            // The callback is called once and then cleared, so a later fade without a callback
            // calls nothing.
            if (!_fade && _onTransitionEnd != null) {
                _onTransitionEnd();
                _onTransitionEnd = null;
            }
        }
    }

    private void SetColor()
    {
        // A stencil transition writes twenty times the alpha. Only FadeIn sets _stencilTransition,
        // so FadeOut keeps the previous value.
        _renderer.material.color = new Color(
            _initialColor.r,
            _initialColor.g,
            _initialColor.b,
            _stencilTransition ? _alphaValue * 20f : _alphaValue
        );
    }

    public void SetColor(Color color)
    {
        _initialColor = color;
    }

    public void FadeIn(Utils.OnSomethingDelegate onTransitionEnd = null, bool stencilTransition = false)
    {
        _onTransitionEnd = onTransitionEnd;
        _fadeIn = true;
        _fade = true;
        _alphaValue = 0;
        _renderer.enabled = true;
        _stencilTransition = stencilTransition;
        SetColor();
    }

    public void FadeOut(Utils.OnSomethingDelegate onTransitionEnd = null)
    {
        _onTransitionEnd = onTransitionEnd;
        _fadeIn = false;
        _fade = true;
        _alphaValue = 1;
        _renderer.enabled = true;
        SetColor();
    }
    
    public void Transition(bool fadeIn)
    {
        if (fadeIn) {
            FadeIn();
        } else {
            FadeOut();
        }
    }

    /// <summary>
    /// Speed becomes 1/duration per second, so a duration of 0.5 seconds gives a speed of 2.
    /// </summary>
    public void Transition(bool fadeIn, Color color, float duration)
    {
        _initialColor = color;
        if (fadeIn) {
            fadeInSpeed = 1f / duration;
        } else {
            fadeOutSpeed = 1f / duration;
        }
        Transition(fadeIn);
    }

    public void Transition(bool fadeIn, float wait, Color color, float time = 0.5f)
    {
        StartCoroutine(TransitionRoutine(fadeIn, wait, color, time));
    }

    /// <summary>
    /// Waits the given number of seconds, then starts the timed transition with the given color.
    /// </summary>
    IEnumerator TransitionRoutine(bool fadeIn, float wait, Color color, float time = 0.5f)
    {
        yield return new WaitForSeconds(wait);
        Transition(fadeIn, color, time);
    }

    public bool IsFading()
    {
        return _alphaValue > 0f && _alphaValue < 1f;
    }

    /// <summary>
    /// True while the overlay is drawn, including during a fade-out until alpha reaches 0.
    /// </summary>
    public bool IsFadedIn()
    {
        return _renderer.enabled;
    }

    /// <summary>
    /// Destroys the material copy that Unity makes when renderer.material is read.
    /// </summary>
    public override void Unsetup()
    {
        if (_renderer != null && Application.isPlaying) {
            Destroy(_renderer.material);
        }
    }
}
