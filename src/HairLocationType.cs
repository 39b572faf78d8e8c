/*
 * Bit flags for hair locations; HeadHair | FacialHair gives 3, and zero means neither.
 */
using System;

[Flags]
public enum HairLocationType
{
    HeadHair = 0x1,
    FacialHair = 0x2,
}
