/*
 * Drives one background mesh through its "frameEnter" and "frameLeave" clips. Enter swaps the mesh
 * and plays the enter clip forward, Show and Hide replay that clip at half speed or in reverse,
 * and Leave crossfades out. After Leave, Update deactivates the object once no clip is playing.
 */
using UnityEngine;

public class BackgroundMeshInfo : MonoBehaviour {
	private const string _animationFrameEnter = "frameEnter";
	private const string _animationFrameLeave = "frameLeave";
	public MeshFilter backgroundMeshFilter;
	public Animation animation;
	private bool _autoDisable;
	
	public void Leave() {
		animation.CrossFade(_animationFrameLeave, 0.3f);
		_autoDisable = true;
	}
	
	public void Enter(Mesh mesh) {
		animation[_animationFrameEnter].speed = 1;
		gameObject.SetActive(true);
		backgroundMeshFilter.sharedMesh = mesh;
		animation.Play(_animationFrameEnter);
		_autoDisable = false;
	}

	public void Show() {
		animation[_animationFrameEnter].speed = 0.5f;
		
		if(!animation.isPlaying) {
			animation.Play(_animationFrameEnter);
		}
	}

	public void Hide() {
		animation[_animationFrameEnter].speed = -0.35f;

		if(!animation.isPlaying) {
			// Starting from normalizedTime 1 lets the negative speed run the clip backwards from
			// its end rather than stopping at once.
			animation[_animationFrameEnter].normalizedTime = 1;
			animation.Play(_animationFrameEnter);
		}
	}

	public void Update() {
		if(_autoDisable && !animation.isPlaying) {
			gameObject.SetActive(false);
			_autoDisable = false;
		}
	}
}
