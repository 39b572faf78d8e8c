/*
 * Shifts the hair type of touched strands toward hairTypeTarget and reports whether each strand
 * changed or bounced. Action runs DoAction on every strand, and the results steer the sound pitch.
 * DoAction grabs a strand when any point lies near the touch, then calls UpdateHairFactor.
 * UpdateHairFactor moves hairTypeFactor toward hairFactorTarget and switches the type at pop
 * thresholds. Once the type matches, it grows the factor to 1, or sets it to 0 for Straight, and
 * bounces the strand at that end.
 */
using UnityEngine;

public class ToolCurlStraightenFrizz : Tool {
    public HairTypeEnum hairTypeTarget;
    public float        hairFactorTarget;

    private bool        _bouncedHair;

    /// <summary>
    /// Multiplier on how fast the factor changes. A value of 1 gives 0.8 per second.
    /// </summary>
    [System.NonSerialized]
    public float        transitionSpeed = 1f;

    public override void Deselect() {
        base.Deselect();
    }

    public override void ActionEnd(STTouch touch, float deltaTime) {
        _triggerActionSound = false;
    }

    public override void Action(ToolAction action) {
        Vector3 touchWorldPos = action.touchWorldPos;
        float   deltaTime     = action.deltaTime;

        _didAffectHair = false;
        _bouncedHair   = false;
        // Every strand is checked; no location mask applies.
        for (int i = 0; i < character.characterHairs.hairCount; i++) {
            if (this.DoAction(touchWorldPos, character.characterHairs.hairs[i], deltaTime)) {
                _didAffectHair = true;
            }
        }

        _triggerActionSound = true;

        float desiredPitch = 0.7f;
        float lerpSpeed    = 4f;

        if (_didAffectHair) {
            lerpSpeed    = 8f;
            desiredPitch = 1.15f;
        } else if (_bouncedHair) {
            lerpSpeed    = 6f;
            desiredPitch = 0.95f;
        }

        // Eases the pitch at lerpSpeed per second. At 8 and a 1/60 s frame, it closes about 13% of
        // the gap to 1.15.
        _soundPitch = Mathf.Lerp(_soundPitch, desiredPitch, lerpSpeed * Game.deltaTime);
    }

    protected bool DoAction(Vector3 touchWorldPos, Hair hair, float deltaTime) {
        if (hair.isShaved) {
            return false;
        }

        Vector2 lp  = hair.trans.InverseTransformPoint(touchWorldPos);
        float   thr = 0.2f;

        if (hair.wasGrabbedLastFrame) {
            thr = 0.4f;
        }

        int     indexGrabbed = -1;

        // The first point from the root that is within reach is taken. Reach is 0.4 for a strand
        // held last frame and 0.2 otherwise.
        for (int i = 0; i < hair.hairPointsCount; i++) {
            float d = Vector2.Distance(hair.p[i], lp);

            if (d < thr) {
                indexGrabbed = i;
                break;
            }
        }

        if (indexGrabbed < 0) {
            hair.wasGrabbedLastFrame = false;
            return false;
        }

        hair.wasGrabbedLastFrame = true;

        return UpdateHairFactor(hair, deltaTime);
    }

    protected bool UpdateHairFactor(Hair hair, float deltaTime) {
        bool didBouncedHair = false;
        bool hairTypeHasPopTransitionFromAfro = HairTypeManager.HairTypeHasPopTransition(hairTypeTarget);

        if (hair.hairType == HairTypeEnum.Afro) {
            // Afro strands heading to a type with a pop transition restart as Wavy at 0.01, so the
            // moving branch below handles them.
            if (hairTypeHasPopTransitionFromAfro) {
                hair.hairType       = HairTypeEnum.Wavy;
                hair.hairTypeFactor = 0.01f;
            }
        }

        if (hair.hairType != hairTypeTarget && hair.hairTypeFactor > 0f) {
            // Moves by 0.8 times deltaTime times transitionSpeed per call. At 1/60 s and speed 2,
            // that is about 0.027.
            hair.hairTypeFactor = Mathf.MoveTowards(hair.hairTypeFactor, hairFactorTarget, 0.8f * deltaTime * transitionSpeed);
            hair.targetHairType = hairTypeTarget;

            if (hairTypeHasPopTransitionFromAfro) {
                // MoveTowards lands exactly on the target, so this fires on the call that reaches
                // it.
                bool totallyPopped = Mathf.Abs(hair.hairTypeFactor - hairFactorTarget) <= 0f;

                if (totallyPopped) {
                    // After the pop, the factor restarts just above afroFactorToTransitionAt.
                    hair.hairTypeFactor = HairType.afroFactorToTransitionAt * 1.01f;
                    hair.hairType       = hairTypeTarget;

                    hair.StartPopTransition(true);

                    this.OnHairPop(hair);
                }
            } else if (HairTypeManager.HairTypeHasPopTransition(hair.hairType) && hair.hairTypeFactor < HairType.afroFactorToTransitionAt) {
                hair.hairType = hairTypeTarget;

                hair.StartPopTransition(false);
            }
        } else {
            // Reached when the type already matches or the factor is not above 0.
            hair.hairType = hairTypeTarget;

            bool stillTransitioning = hairTypeTarget != HairTypeEnum.Straight;

            if (stillTransitioning) {
                // Grows by 0.6 per second. Passing 1 clamps it to 1 and bounces the strand.
                hair.hairTypeFactor += 0.6f * deltaTime;
                if (hair.hairTypeFactor > 1f) {
                    didBouncedHair    = true;
                    hair.hairTypeFactor = 1f;
                }
            } else {
                hair.hairTypeFactor = 0f;
                didBouncedHair      = true;
            }
        }

        hair.UpdateVisualsBasedOnHairTypeFactor(!didBouncedHair);

        if (didBouncedHair) {
            hair.BounceHair();
            _bouncedHair= didBouncedHair;
        }

        // True while the strand is still changing and false on a bounce.
        return !didBouncedHair;
    }

    protected virtual void OnHairPop(Hair hair) {
    }
}
