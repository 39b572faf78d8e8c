/*
 * Animates a UI button's scale through modes the same way as the scale-only button, and adds a
 * spin on release. Release starts two full turns over 0.65 seconds and also shrinks the button
 * back from its pressed size. Tick scales by the current mode's curve and progress, then rotates
 * the button about z from its initial rotation by the spin curve. A looping sound plays for most
 * of the spin and a stop sound plays once near its end. When the button is not spinning, its
 * rotation is set back to the initial one every frame.
 */
using UnityEngine;

public class UiAnimationCurveRotationButton : UiButton
{
    public SAEffect inSound;
    public SAEffect outSound;
    public SAEffect pressSound;
    public SAEffect appearSound;
    public SAEffect rotationLoopStopSound;
    public SALoop rotationLoopSound;

    /// <summary>
    /// The source returned by PlayLoop is passed back in on each spinning frame.
    /// </summary>
    private SASource _rotationLoopSoundSource;

    // The following things has to be set, depending opon what kind of button it is.
    public AnimationCurve scaleInCurve;
    public AnimationCurve scaleOutCurve;
    public AnimationCurve rotationCurve;
    public AnimationCurve appearCurve;
    public AnimationCurve removeCurve;
    
    public Transform buttonTransform;
    private GameObject _buttonGameObject;

    private float _scaleInDuration = 0.2f;
    private float _scaleOutDuration = 0.1f;
    private float _scaleAppearDuration = 0.3f;
    private float _scaleRemoveDuration = 0.4f;
    private float _spinDuration = 0.65f;

    private float _scaleTimeStart;
    private bool _spin = false;
    private bool _didPlayStopSound = false;
    private float _spinTimeStart;
    private Vector3 _initialScale;
    private Quaternion _initialRotation;
    private float _maxScaleSize = 1.2f;
    /// <summary>
    /// Total spin in degrees, applied as a negative angle about z.
    /// </summary>
    private float _spinEndAngle = 720f;

    private float _xScreenPan;

    private UiButtonMode _mode = UiButtonMode.None;

    public override void Setup()
    {
        base.Setup();
        _initialScale = buttonTransform.localScale;
        // The world rotation is stored, and Tick rebuilds the rotation from it every frame.
        _initialRotation = buttonTransform.rotation;
        _buttonGameObject = buttonTransform.gameObject;

        if (Game.Instance == null) {
            _xScreenPan = MainMenuManager.Instance.cameraManager.guiCamera.WorldToScreenPoint(transform.position).x;
        } else {
            _xScreenPan = Game.Instance.cameraManager.guiCamera.WorldToScreenPoint(transform.position).x;
        }
        // The pan comes from the button's horizontal screen position under the GUI camera of
        // whichever scene is running.
        _xScreenPan = AudioManager.GetPan(_xScreenPan);

        Hide();
    }

    /// <summary>
    /// This override has an empty body, so the base LateSetup does not run for this button.
    /// </summary>
    public override void LateSetup()
    {

    }

    public override void Press(bool playAnimation = false, bool activate = true)
    {
        base.Press(playAnimation, activate);
        OnIn();
    }

    /// <summary>
    /// Release spins the button and, through OnOut, scales it from 1.2 back to 1; it does not
    /// remove the button.
    /// </summary>
    public override void Release(bool playAnimation = false)
    {
        base.Release(playAnimation);
        _spinTimeStart = Time.time;
        _spin = true;
        _didPlayStopSound = false;
        OnOut();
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
        buttonTransform.localScale = Vector3.zero;
        _didPlayStopSound = false;

        AudioManager.PlayEffect(appearSound, _xScreenPan);
    }

    public void Remove()
    {
        _scaleTimeStart = Time.time;
        _mode = UiButtonMode.Remove;
    }

    /// <summary>
    /// Unlike Remove, hiding is immediate: the collider goes off, the object goes inactive and the
    /// mode clears.
    /// </summary>
    public void Hide()
    {
        ccCollider.enabled = false;
        _buttonGameObject.SetActive(false);
        _mode = UiButtonMode.None;
    }

    public override void Tick()
    {
        float deltaTimeScale;

        float scaleMultiplier = 1f;
        switch (_mode) {
            case UiButtonMode.In: {
                    // Progress runs from 0 to 1 over each mode's fixed duration and is clamped at
                    // 1. At 0.05 seconds into the 0.1 second Out animation it is 0.5, which gives
                    // a multiplier between 1.2 and 1 set by scaleOutCurve at 0.5.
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
                    // Removal here always starts from the normal size.
                    scaleMultiplier = Mathf.Lerp(1f, 0, removeCurve.Evaluate(deltaTimeScale));
                }
                break;
            case UiButtonMode.Appear: {
                    deltaTimeScale = Mathf.Min((Time.time - _scaleTimeStart) / _scaleAppearDuration, 1f);
                    scaleMultiplier = Mathf.Lerp(0, 1f, appearCurve.Evaluate(deltaTimeScale));
                }
                break;
            default:
                deltaTimeScale = 1f;
                break;
        }

        // Scale is left alone while no mode runs.
        if (_mode != UiButtonMode.None) {
            buttonTransform.localScale = _initialScale * scaleMultiplier;
        }

        Quaternion targetRotation = Quaternion.identity;
        if (_spin) {
            // Spin time is not clamped, so the curve is read past its last key, and the spin stops
            // only once the curve's value is approximately 1. A curve value of 0.5 turns the
            // button -360 degrees.
            float spinLerp = rotationCurve.Evaluate((Time.time - _spinTimeStart) / _spinDuration);
            targetRotation = Quaternion.AngleAxis(-_spinEndAngle * spinLerp, Vector3.forward);
            if (Mathf.Approximately(spinLerp, 1)) {
                _spin = false;
            }

            // While the curve is below 0.8, the loop sound is kept playing. After that the stop
            // effect plays once, guarded by _didPlayStopSound, which Release and Appear reset.
            if (spinLerp < 0.8f) {
                _rotationLoopSoundSource = AudioManager.PlayLoop(rotationLoopSound, _rotationLoopSoundSource, _xScreenPan);
            } else if (!_didPlayStopSound) {
                AudioManager.PlayEffect(rotationLoopStopSound, _xScreenPan);
                _didPlayStopSound = true;
            }
        }
        buttonTransform.rotation = _initialRotation * targetRotation;

        // A finished Remove turns off the collider and the object, and any finished mode returns
        // to None.
        if (Mathf.Approximately(deltaTimeScale, 1)) {
            if (_mode == UiButtonMode.Remove) {
                ccCollider.enabled = false;
                _buttonGameObject.SetActive(false);
            }
            _mode = UiButtonMode.None;
        }
    }
}
