/*
 * Drives one character: Setup passes this object to its hair, clothes, accessories, renderer and
 * animation parts, Tick advances the hair, and LateTick runs post-animation work in a fixed order.
 * It also slides the character in from an off-screen spot over a quarter second.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class Character : MasterBehaviour
{
    public CharacterHairs        characterHairs         = new CharacterHairs ();
    [FormerlySerializedAs ("loadSetup")]
    public SerializedCharacter   hairVariation;
    public CharacterAnimationVariation animationVariation;
    public CharacterVoice        voiceVariation;
    public CharacterAccessories  characterAccessories   = new CharacterAccessories ();
    public Vector3               polaroidOffset;

    public GameObject            characterGameObject;
    public Collider              headCollider;
    public CharacterAnimationSystem characterAnimation;
    public CharacterClothes      characterClothes;

    [NonSerializedAttribute]
    public Chair                 chair;

    public CharacterLayeredRenderer layeredRenderer      = new CharacterLayeredRenderer ();
    private HairAttachedParticlesManager _hairAttachedParticlesManager;


    [NonSerializedAttribute]
    public Vector3              characterRootPos;
    [NonSerializedAttribute]
    private float                _showTime = -1;
    [NonSerializedAttribute]
    private Vector3              _showPosition;
    [NonSerializedAttribute]
    private Vector3              _hidePosition;


    public override void Setup ()
    {
        layeredRenderer.Init (this);
        characterAccessories.Init (this);
        characterClothes.Init (this);
        characterHairs.SetupHair (this);
        characterAnimation.Initialize (this);
        _hairAttachedParticlesManager = HairAttachedParticlesManager.Instance;

        if (headCollider != null) {
            headCollider.isTrigger = false;
        }
    }

    public override void Tick ()
    {
        characterHairs.Update ();
    }

    /// <summary>
    /// The animation's late pass and the chair run first, so the cached root position, hair
    /// skinning and accessory and particle positions read this frame's final pose.
    /// </summary>
    public override void LateTick ()
    {
        characterAnimation.LateUpdateAfterAnimation ();
        if (chair != null) {
            chair.LateTick ();
        }
        characterRootPos = characterAnimation.root.position;
        characterHairs.ApplyHairSkinning ();

        // Skipped when no Game instance exists, such as in the main menu, or when its tool manager
        // reports no touch.
        if (RootBehaviour<Game>.Instance != null && RootBehaviour<Game>.Instance.toolManager.HasTouch ()) {
            characterHairs.hairRenderer.RasterizeHair (CharacterHairs.hairRasterizationDeltaTime);
        }

        layeredRenderer.UpdateLayerOrder ();
        characterAccessories.UpdatePositions ();

        if (_hairAttachedParticlesManager != null) {
            _hairAttachedParticlesManager.UpdatePositions ();
        }

        // A positive start time marks a running slide: progress is elapsed seconds times 4, so
        // 0.125 s gives 0.5, halfway; past 1 the time resets to -1.
        if (_showTime > 0f) {
            float progress = _showTime;
            if (_showTime > 0f) {
                progress = (Time.time - _showTime) * 4;
            }
            transform.localPosition = Vector3.Lerp (_hidePosition, _showPosition, progress);
            if (progress > 1) {
                _showTime = -1;
            }
        }
    }

    public void HideCharacter ()
    {
        _showPosition = transform.localPosition;

        // Casts a ray through the screen's bottom-right corner onto a forward-facing plane through
        // the character, scales the hit's x by 1.5, keeps the character's height and stores it in
        // parent space.
        Vector3 position = transform.position;
        Ray ray = RootBehaviour<Game>.Instance.cameraManager.mainCamera.ScreenPointToRay (Vector3.right * Screen.width);
        Plane plane = new Plane (Vector3.forward, position);
        float distance;
        plane.Raycast (ray, out distance);
        Vector3 point = ray.GetPoint (distance);
        point.x = point.x * 1.5f;
        point.y = position.y;
        _hidePosition = transform.parent.InverseTransformPoint (point);
        transform.localPosition = _hidePosition;

        // Zero fails the positive check in LateTick, so the character stays hidden until
        // ShowCharacter stores the current time.
        _showTime = 0.0f;
    }

    public void ShowCharacter ()
    {
        _showTime = Time.time;

        characterAnimation.PlayEnter ();
    }

    public override void Unsetup ()
    {
        base.Unsetup ();
        if (characterAccessories != null) {
            characterAccessories.OnDestroy ();
        }
    }


}
