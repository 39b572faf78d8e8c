// Stand-in for the Unity engine (not Unity's code): what an Animator reports of the state it plays.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal AnimatorStateInfo(int shortNameHash, int fullPathHash, float normalizedTime, float length, float speed, bool loop)
		{
			this.shortNameHash = shortNameHash;
			this.fullPathHash = fullPathHash;
			this.normalizedTime = normalizedTime;
			this.length = length;
			this.speed = speed;
			this.loop = loop;
		}

		public int shortNameHash { get; }
		public int fullPathHash { get; }
		public float normalizedTime { get; }
		public float length { get; }
		public float speed { get; }
		public bool loop { get; }

		// Matches the state's own name or its path in the base layer.
		public bool IsName(string name)
		{
			int hash = Animator.StringToHash(name);
			return hash == shortNameHash || hash == fullPathHash;
		}
	}
}
