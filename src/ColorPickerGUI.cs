/*
 * Picks colors from a grid of two rows of twelve sections. Each section blends a top and a bottom
 * gradient, both sampled at a time value. Init must run before sampling, so that the rainbow
 * section sits at its configured row and column and replaces whatever section was assigned there.
 * GetStartingColor gives the first row, column and vertical position to sample, taken from the
 * configured list or chosen at random.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using System.Security.Cryptography;

public class ColorPickerGUI : MonoBehaviour
{
    public ColorPickerRainbowSection rainbowSection;
    public ColorPickerStartingColor[] startingColors;


    public ColorPickerSection[] colorSectionsTop = new ColorPickerSection[12];
    public ColorPickerSection[] colorSectionsBottom = new ColorPickerSection[12];
    

    public void Init()
    {
        // Row 0 selects the top row; any other value selects the bottom row.
        var collection = rainbowSection.rowPos == 0 ? colorSectionsTop : colorSectionsBottom;
        collection[rainbowSection.columnPos] = rainbowSection;
    }

    public Color SampleColorAt(int columnPos, int rowPos, float topToBottomPercentage, float time)
    {
        var collection = rowPos == 0 ? colorSectionsTop : colorSectionsBottom;
        return collection[columnPos].SampleAt(topToBottomPercentage, time);
    }

    public ColorPickerStartingColor GetStartingColor()
    {
        ColorPickerStartingColor startingColor;
        if (startingColors.Length > 0)
        {
            startingColor = startingColors[UnityEngine.Random.Range(0, startingColors.Length)];
        }
        else
        {
            startingColor = new ColorPickerStartingColor();
            // Integer Random.Range excludes its upper bound, so this yields row 0 or 1 and column
            // 0 to 11, which matches the grid.
            startingColor.rowPos = UnityEngine.Random.Range(0, 2);
            startingColor.columnPos = UnityEngine.Random.Range(0, 12);
            startingColor.topToBottomPercentage = UnityEngine.Random.Range(0f, 1f);
        }
        return startingColor;
    }
}

[Serializable]
public class ColorPickerStartingColor
{
	[Range(0, 1)] public int rowPos;
	[Range(0, 11)] public int columnPos;
    [Range(0, 1)] public float topToBottomPercentage;
}

[Serializable]
public class ColorPickerSection
{
    public Gradient gradientTop;
    public Gradient gradientBottom;

    public virtual Color SampleAt(float topToBottomLerp, float time)
    {
        return Color.Lerp(gradientTop.Evaluate(time), gradientBottom.Evaluate(time), topToBottomLerp);
    }
}

[Serializable]
public sealed class ColorPickerRainbowSection : ColorPickerSection
{
    public int rowPos;
    public int columnPos;
    public Gradient[] topToBottomGradients;

    public override Color SampleAt(float topToBottomLerp, float time)
    {
        // The gradients are evenly spaced over 0..1, so at least two are needed. With five
        // gradients, jumpLerp is 0.25, and at 0.6 the left gradient is index 2 with lerp (0.6 -
        // 0.5) / 0.25 = 0.4. At 1.0 the index would be 4, past the last pair, so it steps back to
        // 3 with lerp 1, which gives exactly the last gradient.
        var jumpLerp = 1f / (topToBottomGradients.Length - 1);

        var leftGradientPos = Mathf.FloorToInt(topToBottomLerp / jumpLerp);
        var lerp = (topToBottomLerp - leftGradientPos * jumpLerp) / jumpLerp;

        if (leftGradientPos >= topToBottomGradients.Length - 1)
        {
            leftGradientPos--;
            lerp = 1f;
        }
        return Color.Lerp(topToBottomGradients[leftGradientPos].Evaluate(time), topToBottomGradients[leftGradientPos + 1].Evaluate(time), lerp);
    }
}
