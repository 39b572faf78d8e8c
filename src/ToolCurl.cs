/*
 * Declares a tool that takes all its behaviour from ToolCurlStraightenFrizz unchanged.
 */
using UnityEngine;

public class ToolCurl : ToolCurlStraightenFrizz {
}
