using System;

/// <summary>
/// Voice lines for photo poses. poseIndex counts from 1: pose 1 is the first photo face.
/// </summary>
public static class CharacterPhotoPoseVoice
{
	[Serializable]
	public class PhotoPoseVoice
	{
		public int poseIndex;
		public SAEffect voice;
	}
}

/// <summary>
/// A voice set's photo pose voice lines.
/// </summary>
[Serializable]
public class CharacterPhotoPoseVoices
{
	public CharacterPhotoPoseVoice.PhotoPoseVoice[] voices;
}
