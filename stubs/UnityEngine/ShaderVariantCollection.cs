// Stand-in for the Unity engine (not Unity's code): a set of shader variants to compile ahead; warming up only marks it warm.
namespace UnityEngine
{
	public sealed class ShaderVariantCollection : Object
	{
		public bool isWarmedUp { get; private set; }

		public void WarmUp() => isWarmedUp = true;
	}
}
