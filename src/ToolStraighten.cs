/*
 * Reuses ToolCurlStraightenFrizz unchanged as its own tool type.
 */
using UnityEngine;

public class ToolStraighten : ToolCurlStraightenFrizz
{
}
