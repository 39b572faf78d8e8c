// Stand-in for the Unity engine (not Unity's code): SystemInfo, the device as the host describes it
// (Host.SetDevice); by default a handheld.
namespace UnityEngine
{
	public enum DeviceType
	{
		Unknown = 0,
		Handheld = 1,
		Console = 2,
		Desktop = 3
	}

	public static class SystemInfo
	{
		internal const string k_DefaultModel = "Stand-in Handheld";
		internal const string k_DefaultGraphicsDevice = "Stand-in GPU";

		public static DeviceType deviceType { get; internal set; } = DeviceType.Handheld;
		public static string deviceModel { get; internal set; } = k_DefaultModel;
		public static string deviceName => "stand-in";
		public static string graphicsDeviceName { get; internal set; } = k_DefaultGraphicsDevice;
		public static string graphicsDeviceVendor => "Stand-in";
		public static int graphicsDeviceID => 0;
		public static UnityEngine.Rendering.GraphicsDeviceType graphicsDeviceType => UnityEngine.Rendering.GraphicsDeviceType.OpenGLES2;
		public static int systemMemorySize { get; internal set; } = 2048;
		public static int processorCount => System.Environment.ProcessorCount;
	}
}

namespace UnityEngine.Rendering
{
	// the graphics API SystemInfo reports
	public enum GraphicsDeviceType
	{
		OpenGLES2 = 8,
		OpenGLES3 = 11
	}
}
