/*
 * Target platforms: Unknown at zero, then eleven named platforms numbered one to eleven.
 */
namespace NorvoRa
{
    public enum Platform
    {
		Unknown = 0,
		iOS,
		GooglePlay,
		Kindle,
        KindleFreeTime,
        AmazonTeal,
		SmartEducation,
        Leapfrog,
        Putao,
        Thales,
        WindowsStore,
        WindowsPhone
    }
}
