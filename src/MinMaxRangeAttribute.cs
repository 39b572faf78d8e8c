using UnityEngine;

/// <summary>
/// A class we can use in our view in order to create a minmax slider
/// </summary>
public class MinMaxRangeAttribute : PropertyAttribute {
    public Vector2 MinMax;
    public bool UseFloat;
    /// <summary>
    /// The int constructor marks the drawer for whole numbers; both store the bounds as x = min, y
    /// = max.
    /// </summary>
    public MinMaxRangeAttribute(int min, int max)
    {
        UseFloat = false;
        MinMax = new Vector2(min, max);
    }
    public MinMaxRangeAttribute(float min, float max)
    {
        UseFloat = true;
        MinMax = new Vector2(min, max);
    }
}
