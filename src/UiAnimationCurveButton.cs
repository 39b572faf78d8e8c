/*
 * Animates a UI button's size through a set of modes. Appear grows it from zero, In swells it to
 * 1.2 times on a press, Out shrinks it back, and Remove shrinks it to zero and then deactivates
 * it. Each mode change stores a start time. Tick turns the elapsed time into 0..1 progress over
 * that mode's fixed duration, evaluates the mode's curve and scales the initial size. In the main
 * menu it also adds a beat-driven idle bob, and sounds are panned by the button's horizontal
 * screen position.
 */
using UnityEngine;

public class UiAnimationCurveButton : UiButton
{
    public SAEffect inSound;
    public SAEffect outSound;
    public SAEffect pressSound;
    public SAEffect appearSound;

    public AnimationCurve scaleInCurve;
    public AnimationCurve scaleOutCurve;

    public AnimationCurve appearCurve;
    public AnimationCurve removeCurve;
    public AnimationCurve removeByPressCurve;

    public AnimationCurve idlingCurve;
    /// <summary>
    /// Time of the last key in idlingCurve, or 0 when the curve is empty, which turns the idle bob
    /// off.
    /// </summary>
    private float _idleTime;
    private float _idleDuration;

    private MainMenuAudioManager _audioManager;

    public Transform buttonTransform;
    private GameObject _buttonGameObject;

    private float _scaleInDuration = 0.2f;
    private float _scaleOutDuration = 0.1f;
    private float _scaleAppearDuration = 0.3f;
    private float _scaleRemoveDuration = 0.4f;

    private float _scaleTimeStart;
    /// <summary>
    /// Scale from the last active mode, held while the mode is None so the idle bob can keep adding
    /// to it.
    /// </summary>
    private Vector3 _targetScale;
    private Vector3 _initialScale;
    private float _maxScaleSize = 1.2f;

    private float _xScreenPan;

    private bool _removeByPress;

    protected UiButtonMode _mode = UiButtonMode.None;

    public bool IsEnabled()
    {
        return ccCollider.enabled;
    }

    public override void Setup()
    {
        base.Setup();
        _initialScale = buttonTransform.localScale;
        _buttonGameObject = buttonTransform.gameObject;
        
        // Without a Game instance the button is in the main menu. Only that branch fetches the
        // audio manager, so the idle bob runs only there.
        if (Game.Instance == null) {
            _xScreenPan = MainMenuManager.Instance.cameraManager.guiCamera.WorldToScreenPoint(transform.position).x;
            _audioManager = MainMenuManager.Instance.audioManager;
        } else {
            _xScreenPan = Game.Instance.cameraManager.guiCamera.WorldToScreenPoint(transform.position).x;
        }

        _xScreenPan = AudioManager.GetPan(_xScreenPan);

        _idleDuration = 0;
        if (idlingCurve.length > 0) {
            _idleDuration = idlingCurve.keys[idlingCurve.length - 1].time;
        }

        // Setup ends with the button hidden and its collider off, until Appear is called.
        Hide();
    }

    public override void Press(bool playAnimation = false, bool activate = true)
    {
        base.Press(playAnimation, activate);
        OnIn();
    }

    /// <summary>
    /// A release removes the button, starting from the swollen 1.2 size with removeByPressCurve.
    /// The press sound plays at pan 0 rather than at the button's pan.
    /// </summary>
    public override void Release(bool playAnimation = false)
    {
        base.Release(playAnimation);
        _scaleTimeStart = Time.time;
        _mode = UiButtonMode.Remove;
        _removeByPress = true;

        AudioManager.PlayEffect(pressSound, 0f);
    }

    public override void OnIn()
    {
        base.OnIn();
        _scaleTimeStart = Time.time;
        _mode = UiButtonMode.In;

        AudioManager.PlayEffect(inSound, _xScreenPan);
    }

    public override void OnOut()
    {
        base.OnOut();
        _scaleTimeStart = Time.time;
        _mode = UiButtonMode.Out;

        AudioManager.PlayEffect(outSound, _xScreenPan);
    }

    public void Appear()
    {
        _scaleTimeStart = Time.time;
        _mode = UiButtonMode.Appear;
        _buttonGameObject.SetActive(true);
        ccCollider.enabled = true;
        // Scale is zeroed so that nothing of the button shows before the first Tick.
        buttonTransform.localScale = Vector3.zero;
        _removeByPress = false;

        AudioManager.PlayEffect(appearSound, _xScreenPan);
    }

    public void Remove()
    {
        _scaleTimeStart = Time.time;
        _mode = UiButtonMode.Remove;
    }

    public void Hide()
    {
        base.Hide();
        ccCollider.enabled = false;
        _buttonGameObject.SetActive(false);
        _mode = UiButtonMode.None;
    }

    public override void Tick()
    {
        float deltaTimeScale;

        var scaleMultiplier = 1f;

        switch (_mode) {
            case UiButtonMode.In: {
                    // Progress is clamped at 1. At 0.1 seconds into the 0.2 second In animation it
                    // is 0.5, so the multiplier is 1 plus 0.2 times scaleInCurve at 0.5.
                    // Mathf.Lerp also clamps the curve value to 0..1.
                    deltaTimeScale = Mathf.Min((Time.time - _scaleTimeStart) / _scaleInDuration, 1f);
                    scaleMultiplier = Mathf.Lerp(1f, _maxScaleSize, scaleInCurve.Evaluate(deltaTimeScale));
                }
                break;
            case UiButtonMode.Out: {
                    deltaTimeScale = Mathf.Min((Time.time - _scaleTimeStart) / _scaleOutDuration, 1f);
                    scaleMultiplier = Mathf.Lerp(_maxScaleSize, 1f, scaleOutCurve.Evaluate(deltaTimeScale));
                }
                break;
            case UiButtonMode.Remove: {
                    deltaTimeScale = Mathf.Min((Time.time - _scaleTimeStart) / _scaleRemoveDuration, 1f);
                    scaleMultiplier = Mathf.Lerp(_removeByPress ? _maxScaleSize : 1f, 0, _removeByPress ? removeByPressCurve.Evaluate(deltaTimeScale) : removeCurve.Evaluate(deltaTimeScale));
                }
                break;
            case UiButtonMode.Appear: {
                    deltaTimeScale = Mathf.Min((Time.time - _scaleTimeStart) / _scaleAppearDuration, 1f);
                    scaleMultiplier = Mathf.Lerp(0, 1f, appearCurve.Evaluate(deltaTimeScale));
                }
                break;
            default:
                // With no mode, progress counts as finished, so the block at the end only keeps
                // the mode at None.
                deltaTimeScale = 1f;
                break;
        }

        if (_mode != UiButtonMode.None) {
            _targetScale = _initialScale * scaleMultiplier;
        }

        var targetScale = _targetScale;
        if (_idleDuration > 0 && _audioManager != null) {
            if (!isPressed) {
                // The idle time comes from the audio manager's GetBeat(2f), and the curve adds the
                // same amount to every axis. While the button is pressed, the curve is evaluated
                // at 0.
                _idleTime = _audioManager.GetBeat(2f);
            } else {
                _idleTime = 0;
            }
            targetScale += Vector3.one * idlingCurve.Evaluate(_idleTime);
        }

        buttonTransform.localScale = targetScale;

        // A finished Remove turns off the collider and the button object. Every finished mode
        // drops back to None.
        if (Mathf.Approximately(deltaTimeScale, 1)) {
            if (_mode == UiButtonMode.Remove) {
                ccCollider.enabled = false;
                _buttonGameObject.SetActive(false);
            }
            _mode = UiButtonMode.None;
        }
    }
}
