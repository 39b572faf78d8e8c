/*
 * Spline modes: Vector3 at zero, the default, and Transform at one.
 */
namespace PlaygroundSplines
{
    public enum SplineMode
    {
        Vector3 = 0,
        Transform = 1,
    }
}
