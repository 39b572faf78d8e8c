/*
 * Brushes hair strands along with the finger's movement. Action stores the frame's touch data in
 * fields and runs Brush on each strand whose location type matches the tool's mask. It also clears
 * particles at the touch from every strand. Brush picks the grabbed point, advances a comb-curve
 * phase and hands off to BrushAfro or BrushStraight. BrushAfro also walks neighbouring strands,
 * flags them and counts them in _neighborHairsToProcess, and a second pass in Action pushes those
 * neighbours. The stroke speed sets the sound's pitch.
 */
using UnityEngine;

public class ToolBrush : Tool {
    /// <summary>
    /// Number of neighbours BrushAfro flagged this frame. It is reset at the start of each Action.
    /// </summary>
    private int _neighborHairsToProcess;

    private Vector3 _touchWorldPos;
    private Vector3 _prevTouchWorldPos;
    private Vector3 _deltaWorldTouch;
    private float   _deltaTouchMagnitude;

    /// <summary>
    /// Base frames for a released strand to settle. Brush adds a touch-speed bonus to this for
    /// non-afro strands only.
    /// </summary>
    private int _framesToGoDown;
    private int _extraFramesGoDownBasedOnTouch;
    private int _touchDownFrames;

    public override void Action(ToolAction action) {
        bool didActAnyHair = false;

        Vector3 touchWorldPos     = action.touchWorldPos;
        Vector3 prevTouchWorldPos = action.prevTouchWorldPos;
        float   deltaTime         = action.deltaTime;

        _neighborHairsToProcess = 0;
        _touchWorldPos          = touchWorldPos;
        _prevTouchWorldPos      = prevTouchWorldPos;
        _deltaWorldTouch        = _touchWorldPos - _prevTouchWorldPos;
        _deltaTouchMagnitude    = _deltaWorldTouch.magnitude;

        _framesToGoDown              = 5;
        // Speed is in world units per second and Lerp clamps its t. A speed of 2.5 per second
        // gives 10 extra frames, and 5 or more gives 20.
        _extraFramesGoDownBasedOnTouch = (int)Mathf.Lerp(0f, 20f, _deltaTouchMagnitude / deltaTime / 5f);
        _touchDownFrames             = action.touch.FramesDown;

        for (int i = 0; i < character.characterHairs.hairCount; i++) {
            Hair hair = character.characterHairs.hairs[i];

            bool isAffected = (hair.locationType & affectedHairLocationTypes) != 0;

            if (isAffected && this.Brush(touchWorldPos, prevTouchWorldPos, hair, deltaTime)) {
                didActAnyHair = true;
            }

            // Runs for every strand, including strands outside the mask and strands that were not
            // grabbed.
            hair.RemoveAttachedParticleAt(touchWorldPos);
        }

        if (didActAnyHair) {
            _pendingToApplySmartHair = false;
        }

        if (_neighborHairsToProcess > 0) {
            if (didActAnyHair) {
                // Stops as soon as every counted neighbour has been unflagged.
                for (int i = 0; i < character.characterHairs.hairCount && _neighborHairsToProcess > 0; i++) {
                    Hair hair = character.characterHairs.hairs[i];

                    if (hair.neighbourHairUpdate) {
                        hair.neighbourHairUpdate = false;
                        _neighborHairsToProcess--;

                        // Strands that were grabbed directly, shaved, non-afro, or shorter than a
                        // tenth of their max length are only unflagged, not pushed.
                        if (!hair.wasGrabbedLastFrame &&
                            !hair.isShaved            &&
                            hair.hairType == HairTypeEnum.Afro &&
                            hair.length > hair.maxLength * 0.1f) {
                            // The push is 0.4 of pushDirec on the first walk and 0.7 on the
                            // pulling walk, plus a fifth of the touch's local movement. Then x is
                            // halved and y is scaled by 0.8.
                            Vector2 mp = hair.pushDirec * (!hair.pulling ? 0.4f : 0.7f) + (Vector2)Utils.XY(hair.trans.InverseTransformPoint(touchWorldPos) - hair.trans.InverseTransformPoint(prevTouchWorldPos)) * 0.2f;
                            mp.x = mp.x * 0.5f;
                            mp.y = mp.y * 0.8f;
                            float threshold = 0.1f;

                            // Point weights step through 0.1, 0.6, then 1. So point 1 moves 0.045
                            // times mp, point 2 moves 0.27 times mp, and all later points move
                            // 0.45 times mp.
                            for (int j = 1; j < hair.hairPointsCount; j++) {
                                hair.p[j] += mp * 3f * 0.15f * threshold;

                                threshold = Mathf.Clamp01(threshold + 0.5f);
                            }

                            hair.LimitLength(1f);

                            hair.UpdatePositions();
                        }
                    }
                }
            }
        }

        if (!_triggerActionSound) {
            float dist = Vector2.Distance(prevTouchWorldPos, touchWorldPos) / action.deltaTime;

            if (didActAnyHair && dist > 0.2f) {
                // A speed of 5 units per second gives a pitch of 1.5, and 10 or more caps it at 2.
                float pitchCurveT = dist / 10f;

                _soundPitch         = Mathf.Lerp(1f, 2f, pitchCurveT);
                _triggerActionSound = true;
            }
        }

        character.characterHairs.hairUpdates = 10;
    }

    /// <summary>
    /// Returns true when the touch grabs a point of this strand, after moving the strand. A miss
    /// releases the strand.
    /// </summary>
    public bool Brush(Vector3 touchWorldPos, Vector3 prevTouchWorldPos, Hair hair, float deltaTime) {
        if (hair.isShaved) {
            return false;
        }

        bool isAfro = hair.hairType == HairTypeEnum.Afro;

        Vector3 lp  = hair.trans.InverseTransformPoint(touchWorldPos);
        float   thr = 0.12f;
        int     min = 0;

        if (hair.wasGrabbedLastFrame) {
            // A strand held last frame keeps its grab within 0.5 instead of 0.12, so fast strokes
            // do not drop it.
            thr = 0.5f;
        }

        if (hair.isBeard) {
            // For beards the search starts at point 1, so the root cannot be grabbed.
            min = 1;
        }

        if (hair.length > 1f) {
            // Strands longer than 1 widen the reach: length 2 gives 0.24.
            thr *= hair.length;
        }
        float  closest = thr;

        int hairPointsCount = hair.hairPointsCount;
        int i;
        int indexGrabbed = -1;
        for (i = min; i < hairPointsCount; i++) {
            float d    = Vector2.Distance(hair.p[i], lp);
            // dt subtracts 0.018 per index, which favours points nearer the tip. A raw distance of
            // 0.1 at index 5 counts as 0.01.
            float dt   = d - 0.018f * i;

            if (d < thr) {
                // Distances are stored capped at thr, so BrushStraight's weight (thr minus
                // distance) is zero for points out of reach.
                hair.distances[i] = d;
            } else {
                hair.distances[i] = thr;
            }

            // The test uses the biased distance, but closest keeps the raw distance. A later point
            // is taken when its biased distance beats the raw distance of the current pick.
            if (dt < closest) {
                closest     = d;
                indexGrabbed = i;
            }
        }

        if (indexGrabbed < 0) {
            hair.wasGrabbedLastFrame = false;

            // A released strand that is still settling gets its own update here.
            if (hair.goDownFramesLeft > 0) {
                hair.UpdateHair();
            }

            return false;
        }

        if (isAfro) {
            // Afro strands always act as if point 1 was grabbed.
            indexGrabbed = 1;
        }

        // When the tip is grabbed on a strand longer than 0.15, the other distances are rewritten
        // to thr times 1, 0.9, 0.8 and so on. BrushStraight then moves the whole strand, with more
        // weight toward the tip.
        if (indexGrabbed == hairPointsCount - 1 && hair.length > 0.15f) {
            for (i = 0; i < hairPointsCount - 1; i++) {
                hair.distances[i] = thr - i * 0.1f * thr;
            }
        }

        if (!hair.wasGrabbedLastFrame) {
            // grabbedTime is set only on the first frame of a continuous grab.
            hair.grabbedTime = Game.time;
        }
        hair.wasGrabbedLastFrame = true;

        Vector3 pLP = hair.trans.InverseTransformPoint(prevTouchWorldPos);
        Vector2 mp  = Utils.XY(lp - pLP);

        hair.deltaLocalTouch = mp;
        hair.touchDownFrames = _touchDownFrames;

        AnimationCurveManager.CombHairCurve combCurve = Game.Instance.curveManager.currentCombHairCurve;
        // The comb phase advances with the squared movement, so slow strokes barely move it. It
        // wraps back into 0..1 once it goes above 1.
        hair.hairMovementTime += (mp.sqrMagnitude) * deltaTime * 40f / combCurve.length;
        if (hair.hairMovementTime > 1f) {
            hair.hairMovementTime %= 1f;
        }
        float movementFactor  = combCurve.curve.Evaluate(hair.hairMovementTime);

        if (isAfro) {
            BrushAfro(hair, mp, movementFactor, thr, lp);
        } else {
            BrushStraight(hair, mp, movementFactor, thr);
        }

        // Strands longer than 0.2 get a settle time of totalFrames plus a random share. For
        // example, a total of 15 gives 15 plus rand.Next(0, 7).
        if (hair.length > 0.2f) {
            int totalFrames = _framesToGoDown;

            if (hair.hairType != HairTypeEnum.Afro) {
                totalFrames += _extraFramesGoDownBasedOnTouch;
            }

            hair.goDownTotalFrames = totalFrames + hair.rand.Next(0, totalFrames / 2);
        }

        return true;
    }

    /// <summary>
    /// Moves an afro strand with the touch and flags neighbours on both sides for Action's second
    /// pass.
    /// </summary>
    private void BrushAfro(Hair hair, Vector2 mp, float movementFactor, float threshold, Vector3 localTouchPos) {
        float threshold2 = 0.1f;
        float tMagnitude = mp.magnitude;

        for (int i = 1; i < hair.hairPointsCount; i++) {
            // mp.y is multiplied again for each point, so point i's vertical movement is scaled by
            // movementFactor raised to the power i.
            mp.y = mp.y * movementFactor;

            hair.p[i] += mp * 3f * 0.07f * (threshold2 + ((threshold - hair.distances[i] * 0.1f) / threshold) * 0.3f);

            // The per-point weight rises from 0.1 to 1.1 after point 1 and 2.0 after point 2, then
            // by 0.5 more for each later point.
            threshold2 = Mathf.Clamp01(threshold2 + 0.5f) + i * 0.5f;
        }

        // limit is shared by both walks, so at most 30 neighbours are flagged for each grabbed
        // strand.
        int limit = 30;

        Hair    hairPusher = hair;
        // Mathf.Sign returns 1 for zero, so a touch at x 0 walks right first. The second walk goes
        // the other way and marks its strands as pulling.
        int     dir        = (int)Mathf.Sign(localTouchPos.x);

        if (hair.length > hair.maxLength * 0.1f) {
            for (int j = 0; j < 2; j++) {
                hairPusher = hair;

                if (j > 0) {
                    dir = -dir;
                }

                // The walk ends at a missing or distant neighbour, or at the limit.
                while (limit > 0 && hairPusher != null) {
                    Hair.NeighborInfo hnInfo = dir >= 0 ? hairPusher.rightHairInfo : hairPusher.leftHairInfo;

                    if (hnInfo != null) {
                        // A neighbour counts as distant when point 2 of the two strands is more
                        // than 0.2 apart in world space.
                        if (((Vector2)(hairPusher.trans.TransformPoint(hairPusher.p[2]) - hnInfo.h.trans.TransformPoint(hnInfo.h.p[2]))).magnitude > 0.2f) {
                            break;
                        }

                        _neighborHairsToProcess++;

                        hairPusher                    = hnInfo.h;
                        // The push direction is the world-space touch direction, scaled by this
                        // strand's local movement length.
                        hairPusher.pushDirec          = (Vector2)(_touchWorldPos - _prevTouchWorldPos).normalized * tMagnitude;
                        hairPusher.pulling            = j > 0;
                        hairPusher.neighbourHairUpdate = true;
                    } else {
                        break;
                    }

                    limit--;
                }
            }
        }

        hair.LimitLength(1.01f);
        hair.UpdatePositions();
    }

    /// <summary>
    /// Moves each point by the touch delta, weighted by how close the point is. With thr 0.12 and
    /// distance 0.02, dt is 0.1 and the point moves 0.2 times mp.
    /// </summary>
    private void BrushStraight(Hair hair, Vector2 mp, float movementFactor, float threshold) {
        for (int i = 1; i < hair.hairPointsCount; i++) {
            mp.y = mp.y * movementFactor;
            float   dt = threshold - hair.distances[i];
            Vector2 dp = mp * 2f * dt;
            Vector2 l  = (hair.p[i] - hair.p[i - 1]).normalized;
            Vector2 n  = new Vector2(-l.y, l.x);

            // deltaP records the move in the segment's frame: x is the part along the normal and y
            // is the part along the segment.
            hair.deltaP[i] = new Vector2(Vector2.Dot(dp, n), Vector2.Dot(dp, l));

            hair.p[i] += dp;
        }

        hair.LimitLength(1f);
        hair.UpdatePositions();
    }
}
