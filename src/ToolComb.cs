/*
 * Combs hair by catching strands that lie ahead of the moving touch. Action blends the touch
 * direction with the previous frame's, runs CombHack on each strand in the location mask, and
 * clears particles at the touch from every strand. CombHack decides a hit from distance and
 * direction, keeps a strand caught while the stroke continues, and moves it through BrushAfro or
 * BrushStraight. On a miss, a settling strand updates only once the comb is clear of it. Flagged
 * afro neighbours are pushed in a second pass, and _didAffectHair carries over between frames
 * until a fast enough stroke triggers the sound.
 */
using UnityEngine;

public class ToolComb : Tool {
    private int     _neighborHairsToProcess;

    private Vector3 _touchWorldPos;
    private Vector3 _prevTouchWorldPos;
    /// <summary>
    /// The raw direction from the last frame. It is zeroed at each touch start.
    /// </summary>
    private Vector2 _prevTouchDir;

    /// <summary>
    /// Settle-frame bonus for non-afro strands, capped at 10 by the clamped Lerp.
    /// </summary>
    private int     _extraFramesGoDownBasedOnTouch;

    private int     _framesToGoDown;

    public override void ActionStart(STTouch touch, float deltaTime) {
        _prevTouchDir = Vector2.zero;
    }

    public override void Action(ToolAction action) {
        bool didActAnyHair = false;

        _touchWorldPos      = action.touchWorldPos;
        _prevTouchWorldPos  = action.prevTouchWorldPos;

        // dir points from the current touch back toward the previous one, against the motion.
        Vector2 dir         = (_prevTouchWorldPos - _touchWorldPos).normalized;
        float deltaTime     = action.deltaTime;
        // Blends toward this frame's direction by deltaTime times 3. At 60 frames per second t is
        // 0.05, so the old direction dominates. On the first frame after ActionStart the result is
        // only 0.05 of dir in length.
        Vector2 mixedDir    = Vector2.Lerp(_prevTouchDir, dir, deltaTime * 3f);

        _neighborHairsToProcess = 0;

        _framesToGoDown = 5;

        Vector2 deltaTouch    = _touchWorldPos - _prevTouchWorldPos;

        float deltaTouchMagnitude = deltaTouch.magnitude;
        // A speed of 1.25 world units per second gives 2 extra frames, and 5 or more gives 10.
        _extraFramesGoDownBasedOnTouch = (int)Mathf.Lerp(0f, 10f, deltaTouchMagnitude / deltaTime / 5f);

        int i;
        for (i = 0; i < character.characterHairs.hairCount; i++) {
            Hair hair = character.characterHairs.hairs[i];

            bool isAffected = (hair.locationType & affectedHairLocationTypes) != 0;

            if (isAffected && this.CombHack(_touchWorldPos, _prevTouchWorldPos, mixedDir, hair, deltaTime)) {
                didActAnyHair = true;
            }

            hair.RemoveAttachedParticleAt(_touchWorldPos);
        }

        if (didActAnyHair) {
            _pendingToApplySmartHair = false;
            // _didAffectHair stays set across frames until the sound check below uses it.
            _didAffectHair           = true;
        }

        if (_neighborHairsToProcess > 0) {
            if (didActAnyHair) {
                // Ends as soon as every counted neighbour has been unflagged.
                for (i = 0; i < character.characterHairs.hairCount && _neighborHairsToProcess > 0; i++) {
                    Hair hair = character.characterHairs.hairs[i];

                    if (hair.neighbourHairUpdate) {
                        hair.neighbourHairUpdate = false;
                        _neighborHairsToProcess--;

                        // Only unheld, unshaved afro strands longer than a tenth of their max
                        // length are pushed. Other flagged strands are just unflagged.
                        if (!hair.wasGrabbedLastFrame &&
                            !hair.isShaved            &&
                            hair.hairType == HairTypeEnum.Afro &&
                            hair.length > hair.maxLength * 0.1f) {
                            // Strands on the first walk take 0.4 of pushDirec and pulling ones
                            // take 0.7, plus a fifth of the touch's local delta. Then x is halved
                            // and y drops to 80%.
                            Vector2 mp = hair.pushDirec * (!hair.pulling ? 0.4f : 0.7f) + (Vector2)Utils.XY(hair.trans.InverseTransformPoint(_touchWorldPos) - hair.trans.InverseTransformPoint(_prevTouchWorldPos)) * 0.2f;
                            mp.x = mp.x * 0.5f;
                            mp.y = mp.y * 0.8f;
                            float threshold = 0.1f;

                            // Point 1 moves 0.045 of mp, point 2 moves 0.27, and every later point
                            // moves 0.45.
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
            float dist = Vector2.Distance(_prevTouchWorldPos, _touchWorldPos) / action.deltaTime;

            // A speed of 5 units per second gives a pitch of 2.5, and 10 or more caps it at 4.
            if (_didAffectHair && dist > 0.5f) {
                _triggerActionSound = true;
                _didAffectHair      = false;
                float pitchCurveT   = dist / 10f;

                _soundPitch = Mathf.Lerp(1f, 4f, pitchCurveT);
            }
        }

        character.characterHairs.hairUpdates = 10;

        // Stores the raw direction, not the blended one, so the blend only ever mixes with the
        // last frame.
        _prevTouchDir = dir;
    }

    /// <summary>
    /// Returns true only when the strand is hit and moved.
    /// </summary>
    public bool CombHack(Vector3 touchWorldPos, Vector3 prevTouchWorldPos, Vector2 touchDir, Hair hair, float deltaTime) {
        if (hair.isShaved) {
            return false;
        }

        Vector2 lp          = hair.trans.InverseTransformPoint(touchWorldPos);
        Vector2 touchDirLoc = hair.trans.InverseTransformDirection(touchDir);
        bool    hit         = false;

        // A new catch needs a point within 0.36. A strand held since last frame stays caught, with
        // thr raised to 0.8 or 1.0.
        float tooClose = 0.3f;
        float thr      = 0.75f;

        for (int i = 1; i < hair.hairPointsCount; i++) {
            float d  = Vector2.Distance(hair.p[i], lp);

            if (d < thr) {
                // Distances are capped at 0.75 before thr can be raised. A raised thr therefore
                // sits at least 0.05 or 0.25 above every refreshed entry.
                hair.distances[i] = d;
            } else {
                hair.distances[i] = thr;
            }

            Vector2 dlp   = (lp - hair.p[i]);
            // a is positive when the point lies ahead of the touch along its travel, because
            // touchDir points backward. The 0.05 term adds a small positive bias.
            float   a     = Vector2.Dot(touchDirLoc, dlp + touchDirLoc * 0.05f);

            // A held strand stays caught while any checked point is still ahead of the touch.
            if (hair.wasGrabbedLastFrame && a > 0f) {
                thr = 0.8f;
                hit = true;
                break;
            }

            // A held strand also stays caught while a point behind the touch is within 0.3 of it.
            if (hair.wasGrabbedLastFrame && a < 0f && d < tooClose) {
                thr = 1.0f;
                hit = true;
                break;
            }

            float angle   = Vector2.Angle(touchDirLoc, dlp);

            // A new catch needs a point ahead of the touch, within 0.36, and less than 120 degrees
            // from the direction.
            if (d < tooClose * 1.2f && a > 0f && angle < 120f) {
                hit = true;
                break;
            }
        }

        // Entries after the point where the loop stopped keep values from earlier frames, and the
        // movement helpers still read them.
        if (hit) {
            bool isAfro = hair.hairType == HairTypeEnum.Afro;

            hair.wasGrabbedLastFrame = true;

            Vector2 pLP = hair.trans.InverseTransformPoint(prevTouchWorldPos);
            Vector2 mp  = (lp - pLP);

            // deltaLocalTouch shrinks as point 1 gets nearer the reach limit: thr 0.75 and
            // distance 0.25 give mp times 0.05.
            hair.deltaLocalTouch = mp * (thr - hair.distances[1]) * 0.1f;

            AnimationCurveManager.CombHairCurve combCurve = Game.Instance.curveManager.currentCombHairCurve;
            hair.hairMovementTime += (mp.sqrMagnitude) * deltaTime * 40f / combCurve.length;

            // The phase wraps back into 0..1 once it goes above 1.
            if (hair.hairMovementTime > 1f) {
                hair.hairMovementTime %= 1f;
            }

            float movementFactor  = combCurve.curve.Evaluate(hair.hairMovementTime);

            if (isAfro) {
                BrushAfro(hair, mp, movementFactor, thr, lp);
            } else {
                BrushStraight(hair, mp, movementFactor, thr);
            }

            if (hair.length > 0.2f) {
                int totalFrames = _framesToGoDown;

                if (hair.hairType != HairTypeEnum.Afro) {
                    totalFrames += _extraFramesGoDownBasedOnTouch;
                }

                // The settle time is totalFrames plus a random share of up to half of it.
                hair.goDownTotalFrames = totalFrames + hair.rand.Next(0, totalFrames / 2);
            }
        } else {
            hair.wasGrabbedLastFrame = false;

            if (hair.goDownFramesLeft > 0) {
                // Finds the nearest stored distance. An array with one entry leaves min infinite,
                // which still allows the update.
                float min = float.PositiveInfinity;
                for (int i = 1; i < hair.distances.Length; i++) {
                    if (hair.distances[i] < min) {
                        min = hair.distances[i];
                    }
                }

                // A settling strand updates only when every stored distance is above 0.3.
                if (min > tooClose) {
                    hair.UpdateHair();
                }
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Moves an afro strand and flags its neighbours. With thr 1 and distance 0.75, the closeness
    /// term adds about 0.28 on top of the ramp.
    /// </summary>
    private void BrushAfro(Hair hair, Vector2 mp, float movementFactor, float threshold, Vector3 localTouchPos) {
        float threshold2 = 0.1f;
        float tMagnitude = mp.magnitude;

        for (int i = 1; i < hair.hairPointsCount; i++) {
            mp.y = mp.y * movementFactor;

            hair.p[i] += mp * 3f * 0.07f * (threshold2 + ((threshold - hair.distances[i] * 0.1f) / threshold) * 0.3f);

            threshold2 = Mathf.Clamp01(threshold2 + 0.5f) + i * 0.5f;
        }

        // A single budget of 30 covers both walks.
        int limit = 30;

        Hair    hairPusher = hair;
        // A touch left of the strand's origin walks left first. The opposite walk sets pulling.
        int     dir        = (int)Mathf.Sign(localTouchPos.x);

        if (hair.length > hair.maxLength * 0.1f) {
            for (int j = 0; j < 2; j++) {
                hairPusher = hair;

                if (j > 0) {
                    dir = -dir;
                }

                // Each step stops at a missing neighbour, or at one whose point 2 is more than 0.2
                // world units away.
                while (limit > 0 && hairPusher != null) {
                    Hair.NeighborInfo hnInfo = dir >= 0 ? hairPusher.rightHairInfo : hairPusher.leftHairInfo;

                    if (hnInfo != null) {
                        if (((Vector2)(hairPusher.trans.TransformPoint(hairPusher.p[2]) - hnInfo.h.trans.TransformPoint(hnInfo.h.p[2]))).magnitude > 0.2f) {
                            break;
                        }

                        _neighborHairsToProcess++;

                        hairPusher                    = hnInfo.h;
                        // The push uses the world-space touch direction scaled by this strand's
                        // local movement length.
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

    private void BrushStraight(Hair hair, Vector2 mp, float movementFactor, float threshold) {
        for (int i = 1; i < hair.hairPointsCount; i++) {
            mp.y = mp.y * movementFactor;
            // The weight is thr minus the stored distance. With thr 0.8 and distance 0.3, dt is
            // 0.5, and 0.5 times 2 means the point moves exactly mp.
            float   dt = threshold - hair.distances[i];
            Vector2 dp = mp * 2f * dt;
            Vector2 l  = (hair.p[i] - hair.p[i - 1]).normalized;
            Vector2 n  = new Vector2(-l.y, l.x);

            // Stores the move split into a normal part (x) and an along-segment part (y).
            hair.deltaP[i] = new Vector2(Vector2.Dot(dp, n), Vector2.Dot(dp, l));

            hair.p[i] += dp;
        }

        hair.LimitLength(1f);
        hair.UpdatePositions();
    }
}
