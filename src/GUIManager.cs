/*
 * Handles touches on the back button during the game. A press on the button captures that touch,
 * and the button then follows whether the finger is still over it. Releasing over the button fades
 * the music out, remembers the track position and returns to the main menu. Touches are ignored
 * while the scene is changing or while the intro overlay is still drawn.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GUIManager : MasterBehaviour
{
    public UiAnimationCurveButton backButton;
    public OverlayTransition overlay;
    public DotManager dots;

    private STTouch _touch = null;
    private bool _animatingIntroToSalon = true;

    public override void Setup()
    {
        SimplyTouch.Instance.AddTouchDelegate(OnTouch, STTouchPriority.gui);
        backButton.transform.localPosition -= new Vector3(0, 1.1f, 0);
    }

    public void ShowBackButton()
    {
        backButton.Appear();
    }

    public void ShowDots()
    {
        dots.StaticDotsAppear();
    }

    public void ShowMovingDot()
    {
        dots.MovingDotAppear();
    }

    public void OnTouch(List<STTouch> touches)
    {
        if (_animatingIntroToSalon) {
            // The flag is refreshed only while it is true, so once the overlay renderer has been
            // turned off it stays false.
            _animatingIntroToSalon = overlay.IsFadedIn();
        }

        if (Game.Instance.changingScene || _animatingIntroToSalon) {
            return;
        }

        if (_touch == null) {
            STTouch tempTouch = SimplyTouch.FilterTouch(STTouchState.Press, false);
            if (tempTouch != null) {
                if (backButton.InterestedInTouch(tempTouch, true, null)) {
                    backButton.Press(true);
                    _touch = tempTouch;
                    // Only one touch is tracked at a time, and it is kept until it is released.
                    _touch.Used = true;
                }
            }
        } else {
            bool touchedOnButton = backButton.InterestedInTouch(_touch, false, null);
            if (_touch.State != STTouchState.Release) {
                backButton.UpdateOnButton(touchedOnButton);
            } else {
                if (touchedOnButton) {
                    backButton.Release(true);

                    Game.Instance.musicManager.StartFadeOut(1f);
                    Game.Instance.musicManager.RememberCurrentTrackPosition();

                    Game.Instance.TransitionToMainMenu();
                } else {
                    backButton.ReleaseOutside(false);
                }

                _touch = null;
            }
        }
    }
}
