/*
 * AppContent subtype that adds nothing to the base content type field.
 */
using UnityEngine;

public class GlobalAppContent : AppContent
{
}
