using UnityEngine;
using System;

public class EnumMaskAttribute : PropertyAttribute
{
    public string[] names;
    /// <summary>
    /// Stores enum names in declaration order for the mask drawer.
    /// </summary>
    public EnumMaskAttribute(Type enumType)
    {
        this.names = Enum.GetNames(enumType);
    }

    /// <summary>
    /// Simple method in order to get the enumInt when given an Enum filter and its string version
    /// </summary>
    /// <param name="enumAsString"></param>
    /// <param name="enumType"></param>
    /// <returns></returns>
    public static int GetEnumIndex(string enumAsString, Type enumType)
    {
        int enumIndex = 0;
        foreach (string name in Enum.GetNames(enumType))
        {
            if (name.CompareTo(enumAsString) == 0)
            {
                return enumIndex;
            }

            enumIndex++;
        }

        return -1;
    }

    public static bool EnumInMaskedAttribute(int enumValue, int maskedAttribute)
    {
        // Treats enumValue as a bit index: value 3 tests bit value 8 of the mask. Values of 32 or
        // more wrap, since int shifts use only the low five bits.
        return (((1 << enumValue) & maskedAttribute) != 0);
    }
}
