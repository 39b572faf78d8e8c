using UnityEngine;

/// <summary>
/// Use this to add descriptions to the switches in the inspector
/// </summary>
public class InspectorNoteAttribute : PropertyAttribute
{
    public readonly string header, message;
    /// <summary>
    /// message defaults to empty so a header alone is enough.
    /// </summary>
    public InspectorNoteAttribute(string header, string message = "")
    {
        this.header = header;
        this.message = message;
    }
}
