/*
 * Extension methods that change one component of a transform's position, scale or Euler rotation
 * and keep the other components. They come in world and local forms.
 */
using UnityEngine;

public static class CSTransform
{
    public static void SetXAndY(this Transform transform, float x, float y)
    {
        // World z is kept, so only x and y change in world space. Unity then derives the local
        // position from the parent.
        Vector3 newPosition = new Vector3(x, y, transform.position.z);
        transform.position = newPosition;
    }
 
    public static void SetX(this Transform transform, float x)
    {
        // Vector3 is a struct, so the copy must be written back. Changing transform.position.x in
        // place is not allowed in C#.
        Vector3 newPosition = transform.position;
        newPosition.x = x;
        transform.position = newPosition;
    }
 
    public static void SetY(this Transform transform, float y)
    {
        Vector3 newPosition = transform.position;
        newPosition.y = y;
        transform.position = newPosition;
    }
 
    public static void SetZ(this Transform transform, float z)
    {
        Vector3 newPosition = transform.position;
        newPosition.z = z;
        transform.position = newPosition;
    }

    /// <summary>
    /// Local setters work relative to the parent, so the world position moves with any parent
    /// rotation or scale.
    /// </summary>
    public static void SetLocalX(this Transform transform, float x)
    {
        Vector3 newPosition = transform.localPosition;
        newPosition.x = x;
        transform.localPosition = newPosition;
    }
 
    public static void SetLocalY(this Transform transform, float y)
    {
        Vector3 newPosition = transform.localPosition;
        newPosition.y = y;
        transform.localPosition = newPosition;
    }
 
    public static void SetLocalZ(this Transform transform, float z)
    {
        Vector3 newPosition = transform.localPosition;
        newPosition.z = z;
        transform.localPosition = newPosition;
    }
 
    //Local

    public static void SetLocalScaleX(this Transform transform, float x)
    {
        // Scale only has a local form here because lossyScale is read-only.
        Vector3 newScale = transform.localScale;
        newScale.x = x;
        transform.localScale = newScale;
    }
 
    public static void SetLocalScaleY(this Transform transform, float y)
    {
        Vector3 newScale = transform.localScale;
        newScale.y = y;
        transform.localScale = newScale;
    }
 
    public static void SetLocalScaleZ(this Transform transform, float z)
    {
        Vector3 newScale = transform.localScale;
        newScale.z = z;
        transform.localScale = newScale;
    }
 
    // Local
 
    public static void SetLocalEulerAngleX(this Transform transform, float x)
    {
        // The other two angles are read back from the current rotation. Unity gives them in the 0
        // to 360 range, so they may be an equivalent set rather than the values set earlier.
        Vector3 e = transform.localEulerAngles;
        Vector3 newEulerAngles = new Vector3(x, e.y, e.z);
        transform.localEulerAngles = newEulerAngles;
    }
 
    public static void SetLocalEulerAngleY(this Transform transform, float y)
    {
        Vector3 e = transform.localEulerAngles;
        Vector3 newEulerAngles = new Vector3(e.x, y, e.z);
        transform.localEulerAngles = newEulerAngles;
    }
 
    public static void SetLocalEulerAngleZ(this Transform transform, float z)
    {
        Vector3 e = transform.localEulerAngles;
        Vector3 newEulerAngles = new Vector3(e.x, e.y, z);
        transform.localEulerAngles = newEulerAngles;
    }
 
	public static void SetWorldEulerAngleX(this Transform transform, float x)
    {
        // Works like the local version, but on rotation in world space.
        Vector3 e = transform.eulerAngles;
        Vector3 newEulerAngles = new Vector3(x, e.y, e.z);
        transform.eulerAngles = newEulerAngles;
    }
 
    public static void SetWorldEulerAngleY(this Transform transform, float y)
    {
        Vector3 e = transform.eulerAngles;
        Vector3 newEulerAngles = new Vector3(e.x, y, e.z);
        transform.eulerAngles = newEulerAngles;
    }
 
    public static void SetWorldEulerAngleZ(this Transform transform, float z)
    {
        Vector3 e = transform.eulerAngles;
        Vector3 newEulerAngles = new Vector3(e.x, e.y, z);
        transform.eulerAngles = newEulerAngles;
    }
 
}
