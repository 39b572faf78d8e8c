/*
 * Turns a touched hair strand into a braid while the finger drags it, and keeps braiding strands
 * after the finger lifts. Action locks onto one strand when a touch begins and records how far
 * each of its points is from the touch. It then calls Braid every frame. Braid moves the points
 * with the finger, pulls them toward a sideways bend during the first 30 frames held, and advances
 * the hair-type factor. If a touch ends on an unfinished strand, ActionEnd asks the tool manager
 * for pending updates, and Tick keeps braiding every flagged strand until none is left.
 */
using UnityEngine;

public class ToolBraider : ToolCurlStraightenFrizz {
    [System.Serializable]
    public class BraidTypeConfig {
        public float        braidTypeUvOffset;
        public int          braidTypeVariations;
        public BraidSizeType braidSizeType;
    }

    /// <summary>
    /// Decides which loop sound Tick plays and which UV offset range OnHairPop picks from.
    /// </summary>
    public BraidTypeConfig  activeBraidType;
    public SAEffect       smallSelectSound;
    public SAEffect       bigSelectSound;
    public SAEffect       braidStartSound;
    public SALoop         braidSmallLoopSound;
    public SALoop         braidBigLoopSound;
    private SASource      _braidSmallLoopSource;
    private SASource      _braidBigLoopSource;
    private ToolManager   _toolManager;

    /// <summary>
    /// The strand held by the current touch, or null between touches. Tick skips it, so Action is
    /// the only thing that moves it.
    /// </summary>
    private Hair            _closestHair;
    /// <summary>
    /// Maps a point's distance from the first contact to extra movement in Braid. It is assigned in
    /// Init, and only in play mode.
    /// </summary>
    private AnimationCurve  _distanceMoveCurve;
    /// <summary>
    /// Set when a touch ends on an unfinished braid. Tick clears it once no strand has braidHair
    /// set.
    /// </summary>
    private bool            _pendingBraids;

    [System.NonSerialized]
    private float   _braidLoopSoundTime = 0.2f;
    [System.NonSerialized]
    private float   _braidSoundTimer;
    [System.NonSerialized]
    private float   _touchPosX;

    public override void Init() {
        base.Init();

        transitionSpeed     = 2f;
        // UpdateHairFactor pops the strand once its factor reaches twice the afro transition
        // point. A transitionSpeed of 2 makes the factor change twice as fast.
        hairFactorTarget    = HairType.afroFactorToTransitionAt * 2f;
        _pendingBraids      = false;
        _braidSmallLoopSource = null;
        _braidBigLoopSource   = null;

        // Game.Instance is read only in play mode, so Init does not touch it outside play mode.
        if (Application.isPlaying) {
            _distanceMoveCurve  = Game.Instance.curveManager.braidDistanceMoveCurve;
            _toolManager        = Game.Instance.toolManager;
        }
    }

    public override void ActionStart(STTouch touch, float deltaTime) {
        // Clearing the strand makes the next Action search again instead of reusing a strand from
        // an earlier touch.
        _closestHair = null;

        AudioManager.PlayEffect(braidStartSound, AudioManager.GetPan(touch.Position.x));
    }

    public override void ActionEnd(STTouch touch, float deltaTime) {
        base.ActionEnd(touch, deltaTime);

        // Only a strand still marked braidHair needs more work. Braid clears that flag once the
        // braid's factor reaches 1.
        if (_closestHair != null && _closestHair.braidHair) {
            _pendingBraids = true;
            _toolManager.RequestPendingUpdates(this);
        }

        // Clearing the strand lets Tick include it in the pending loop.
        _closestHair = null;
    }

    public override void Action(ToolAction action) {
        _triggerActionSound = true;

        if (action.touch != null) {
          _touchPosX = action.touch.Position.x;
        }

        // A strand is chosen only while none is held, so the same strand follows the finger for
        // the whole drag.
        if (_closestHair == null) {
            _closestHair = ClosestHairToTouch(action.touchWorldPos, 0.2f);

            if (_closestHair != null) {
                Vector2 lptLocal = _closestHair.trans.InverseTransformPoint(action.touchWorldPos);

                // Index 0 is skipped because Braid never moves it. These distances from the first
                // contact stay fixed for the drag and set how strongly each point follows the
                // finger.
                for (int i = 1; i < _closestHair.hairPointsCount; i++) {
                    _closestHair.distances[i] = Vector2.Distance(_closestHair.p[i], lptLocal);
                }
            }
        }

        if (_closestHair != null) {
            if (action.touch != null) {
                // touchDownFrames drives Braid's 30-frame snap window and the width animation.
                _closestHair.touchDownFrames = action.touch.FramesDown;
            }

            Vector2 lpLocal = _closestHair.trans.InverseTransformPoint(action.prevTouchWorldPos);
            Vector2 cpLocal = _closestHair.trans.InverseTransformPoint(action.touchWorldPos);

            _closestHair.braidTouchWorldPos = action.touchWorldPos;

            // Marked before Braid, whose first frame already turns a straight strand into a braid.
            if (_closestHair.hairType != HairTypeEnum.Braid) {
                _closestHair.braidHair = true;

                _braidSoundTimer = _braidLoopSoundTime;

                if (character.characterAnimation.CanPlayExpression(action.time)) {
                    TriggerCharacterReactionExpression(0.3f, 0.1f);
                }
            }

            Braid(cpLocal, lpLocal, _closestHair, action.deltaTime, Game.time);
        }
    }

    public void Braid(Vector3 touchLocalPos, Vector3 prevTouchLocalPos, Hair hair, float deltaTime, float time) {

        // Finger movement in hair-local space. It is zero when Tick passes equal positions, so
        // only the snap and factor steps run.
        Vector2 mp = touchLocalPos - prevTouchLocalPos;

        // Frames held divided by 30: 15 frames gives 0.5. From 30 frames on, the snap step below
        // is skipped.
        float fs = hair.touchDownFrames / 30f;
        float ss = Game.Instance.curveManager.braidSnapStartCurve.Evaluate(fs);
        // dir is +1 or -1 depending on which side of the hair centre point 1 lies, so strands on
        // the two sides bend in mirrored directions.
        float dir = Mathf.Sign((character.characterHairs.hairCenterTrans.position - hair.trans.TransformPoint(hair.p[1])).x);

        // Runs from tip to root, so each point reads the not-yet-moved points below it. If the
        // curve gives 1 at a point's distance, that point moves 1.5 times mp.
        for (int i = hair.hairPointsCount -1; i > 0; i--) {
            hair.p[i] += mp + mp * 0.5f * _distanceMoveCurve.Evaluate(hair.distances[i]);

            if (fs < 1f && hair.hairType != HairTypeEnum.Braid) {
                if (i > 1) {
                    Vector2 perpDir = (hair.p[i - 1] - hair.p[i - 2]);

                    // Rotates the lower segment by 90 degrees, with the sign set by dir, and
                    // scales it by the strand's own random value, so each strand bends by a
                    // different amount.
                    perpDir = new Vector2(perpDir.y * dir, perpDir.x * -dir) * hair.uniqueRandom01;

                    // Eases the point toward the lower neighbour plus that offset, at a rate of ss
                    // per second.
                    hair.p[i] += ((hair.p[i - 1] + perpDir) - hair.p[i]) * ss * deltaTime;
                }

                // Point 1 has no segment below it, so it only eases toward the root.
                if (i < 2) {
                    hair.p[i] += (hair.p[i - 1] - hair.p[i]) * ss * deltaTime;
                }
            }
        }

        if (hair.hairType != HairTypeEnum.Braid) {
            // The width argument reaches 1 after 15 frames held.
            hair.UpdateAnimatedWidth(fs * 2f);
        } else {
            // This check reads the factor from before this call's UpdateHairFactor runs, so the
            // flag clears on the call after the factor reaches 1.
            if (hair.hairTypeFactor == 1f) {
                hair.braidHair = false;
            }
        }

        hair.LimitLength(1f);
        hair.UpdatePositions();

        UpdateHairFactor(hair, deltaTime);
    }

    public override void Tick() {
        base.Tick();

        if (_pendingBraids) {
            Hair[]  hairs        = character.characterHairs.hairs;
            bool   stillBraiding = false;

            for (int i = 0; i < hairs.Length; i++) {
                Hair hair = hairs[i];

                // Action already moves the held strand this frame.
                if (hair == _closestHair) {
                    continue;
                }

                if (hair.braidHair) {
                    Vector2 cpLocal = hair.trans.InverseTransformPoint(hair.braidTouchWorldPos);

                    // Advancing one frame per tick keeps the snap and width progressing after the
                    // finger lifts.
                    hair.touchDownFrames++;

                    Braid(cpLocal, cpLocal, hair, Game.deltaTime, Game.time);

                    // braidHair is read after Braid runs, so a strand that finishes this tick no
                    // longer counts.
                    stillBraiding = hair.braidHair ? true : stillBraiding;
                }
            }

            if (!stillBraiding) {
                // Once no strand is still braiding, the tool hands back its pending-update
                // request.
                _toolManager.FinishPendingUpdates(this);
                _pendingBraids = false;
            }
        }

        if (_braidSoundTimer > 0f) {
            if (activeBraidType.braidSizeType == BraidSizeType.Small) {
                // The returned source is stored and passed back on the next call.
                _braidSmallLoopSource = AudioManager.PlayLoop(braidSmallLoopSound, _braidSmallLoopSource, AudioManager.GetPan(_touchPosX));
            } else {
                _braidBigLoopSource   = AudioManager.PlayLoop(braidBigLoopSound, _braidBigLoopSource, AudioManager.GetPan(_touchPosX));
            }

            // The timer counts down with Time.deltaTime, while the braid step uses Game.deltaTime.
            _braidSoundTimer -= Time.deltaTime;
        }
    }

    protected override void OnHairPop(Hair hair) {
        // Picks a variant. For example, random 0.6 with 3 variations gives 1, so the UV offset
        // becomes braidTypeUvOffset + 0.03125.
        int vari = (int)(_perFrameRandom01 * activeBraidType.braidTypeVariations);
        hair.customLineRenderer.hairTypeVarietyUVOffset = activeBraidType.braidTypeUvOffset + (0.125f / 4f * vari);
    }
}
