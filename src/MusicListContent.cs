/*
 * App content listing music clips, each with the tempo used for beat timing.
 */
using UnityEngine;

public class MusicListContent : AppContent
{
		public RadioMusic[] music;
}

[System.Serializable]
public class RadioMusic
{
		public AudioClip clip;
		public float bpm = 120;
}
