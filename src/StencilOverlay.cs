/*
 * Plays a shape over the overlay fade, starting at the selected polaroid's spot on screen. Start
 * picks one of the objects at random. Transition places that object in front of the GUI camera
 * over the polaroid and starts a coroutine. The coroutine sets the object's scale and rotation
 * from the overlay's progress every frame.
 */
using System.Collections;
using UnityEngine;

public class StencilOverlay : MonoBehaviour
{
    public Transform[] objects;
    public AnimationCurve scaleCurve;
    public AnimationCurve rotationCurve;
    
    private Transform _object;
    private OverlayTransition _overlay;
    
    private Quaternion _targetRotation;
    private Quaternion _originalRotation;

    public void Start()
    {
        _object = objects[Random.Range(0, objects.Length)];
    }

    public void Transition()
    {
        var character = MainMenuManager.Instance.characterLoader.selectedCharacter;
        var polaroid = MainMenuManager.Instance.characterLoader.selectedPolaroid;

        if (character != null)
        {
            var headTransform = character.characterAnimation.headTranslation;
            var cameraMain = MainMenuManager.Instance.cameraManager.mainCamera;
            var cameraGUI = MainMenuManager.Instance.cameraManager.guiCamera;
            
            // The polaroid's screen point is placed 0.1 beyond the GUI camera's near clip plane
            // before it is converted to a GUI world position.
            var pointOnscreen = cameraMain.WorldToScreenPoint(polaroid.position);
            pointOnscreen.z = cameraGUI.nearClipPlane + 0.1f;
            var pointOnGuiWorld = cameraGUI.ScreenToWorldPoint(pointOnscreen);

            _overlay = MainMenuManager.Instance.guiManager.overlay;
            _object.transform.position = pointOnGuiWorld;

            _targetRotation = Quaternion.LookRotation(polaroid.up, -polaroid.forward);
            // The start rotation tilts the target rotation by a random 10 to 15 degrees about z,
            // to either side.
            _originalRotation = _targetRotation * Quaternion.AngleAxis(Random.Range(10f, 15f) * (Random.Range(0, 1f) > 0.5f ? -1 : 1), Vector3.forward);

            StartCoroutine(TransitionAnimation());
        }
    }

    private IEnumerator TransitionAnimation()
    {
        // The loop has no exit, so it keeps following the overlay's progress for as long as the
        // coroutine runs.
        while (true)
        {
            var baseScale = new Vector3(1, 1, 0);

            // Scale runs from 12 when the curve is at 0 down to 0 when it reaches 1. The z scale
            // is always 0.
            _object.transform.localScale = baseScale * Mathf.LerpUnclamped(12, 0, scaleCurve.Evaluate(_overlay.progress));
            _object.transform.rotation = Quaternion.LerpUnclamped(_originalRotation, _targetRotation, rotationCurve.Evaluate(_overlay.progress));

            yield return null;
        }
    }
}
