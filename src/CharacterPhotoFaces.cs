using System;
using UnityEngine;

/// <summary>
/// The faces a character pulls for photos. Each face has a transition clip into it, an idle clip
/// held after it and a voice line. GetNextTransition moves on to another face; GetNextIdle and
/// GetNextVoice then give that face's idle and voice.
/// </summary>
[Serializable]
public class CharacterPhotoFaces
{
	[Serializable]
	public class PhotoFace
	{
		public AnimationClip transition;
		public AnimationClip idle;
		public SAEffect voice;
	}

	public PhotoFace[] photoFaces;

	[NonSerialized]
	int _currentFace = -1;

	/// <summary>
	/// Picks a face at random, never the current one again when there is another.
	/// </summary>
	public AnimationClip GetNextTransition()
	{
		int face = UnityEngine.Random.Range(0, photoFaces.Length);
		if (photoFaces.Length > 1 && face == _currentFace) {
			face = (face + UnityEngine.Random.Range(1, photoFaces.Length)) % photoFaces.Length;
		}
		_currentFace = face;
		return photoFaces[_currentFace].transition;
	}

	public AnimationClip GetNextIdle()
	{
		return photoFaces[_currentFace].idle;
	}

	/// <summary>
	/// Null when the face has no voice.
	/// </summary>
	public SAEffect GetNextVoice()
	{
		return photoFaces[_currentFace].voice;
	}
}
