// Stand-in for the Unity engine (not Unity's code): one clip's playback state inside a legacy Animation.
namespace UnityEngine
{
	public sealed class AnimationState
	{
		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
			wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
		}

		public AnimationClip clip { get; }
		public string name { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public float length => clip != null ? clip.length : 0f;

		public float normalizedTime
		{
			get => length > 0f ? time / length : 0f;
			set => time = value * length;
		}

		// A state that starts playing lets events at its current time fire on its first step.
		public bool enabled
		{
			get => _enabled;
			set { if (value && !_enabled) eventsFromStart = true; _enabled = value; }
		}

		// Setting the weight cancels a running fade.
		public float weight
		{
			get => _weight;
			set { _weight = value; targetWeight = value; fadeSpeed = 0f; stopWhenFaded = false; }
		}

		bool _enabled;
		internal float _weight;
		internal float targetWeight, fadeSpeed;
		internal bool stopWhenFaded, eventsFromStart;
	}
}
