/*
 * Bezier control point modes: Aligned at zero, Mirrored at one, Free at two.
 */
namespace PlaygroundSplines
{
    public enum BezierControlPointMode
    {
        Aligned = 0,
        Mirrored = 1,
        Free = 2,
    }
}
