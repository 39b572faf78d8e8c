/*
 * A snapshot of one hair strand's shape, color, length, type, wetness, shave and visibility. The
 * constructor copies these from a Hair, and Set writes them back and refreshes the hair's visuals.
 */
using UnityEngine;

[System.Serializable]
public class SerializedHairStrand
{
    public Vector2[] pointPositions;
    public HairColor hairColor;
    public float length;
    public float hairTypeFactor;
    public HairTypeEnum hairType;
    public HairTypeEnum prevHairType;
    public float wetFactor;
    public float shaveFactor;
    public bool isShaved;
    public bool isInvisible;

    public SerializedHairStrand(Hair hair)
    {
        // Cloning the Vector2 array gives the snapshot its own point values, which later edits to
        // the hair do not change.
        pointPositions = (Vector2[]) hair.p.Clone();
        hairColor = hair.hairColor.Clone(hair, true);
        length = hair.length;
        hairType = hair.hairType;
        prevHairType = hair.prevHairType;
        hairTypeFactor = hair.hairTypeFactor;
        wetFactor = hair.wetFactor;
        shaveFactor = hair.shaveFactor;
        isShaved = hair.isShaved;
        isInvisible = hair.customLineRenderer.isInvisible;
    }

    public void Set(Hair hair)
    {

        hair.p = (Vector2[]) pointPositions.Clone();
        hair.hairColor = hairColor.Clone(hair, false);
        hair.hairColor.meshColors = hairColor.meshColors;
        hair.length = length;
        hair.hairTypeFactor = hairTypeFactor;
        hair.prevHairType = prevHairType;
        hair.hairType = hairType;
        hair.wetFactor = wetFactor;
        hair.shaveFactor = shaveFactor;
        hair.isShaved = isShaved;
        hair.customLineRenderer.isInvisible = isInvisible;

        // Animation frames are reset on restore, with the shaved frame reset only for shaved hair.
        // The update calls that follow then rebuild shadow, colors, type visuals and positions
        // from the restored values.
        if (isShaved)
            hair.customLineRenderer.SetShavedFrame(0);
        hair.customLineRenderer.SetCurlFrame(0); 

        hair.UpdateShadowDueToLengthChange();
        hair.UpdateColors();
        hair.UpdateVisualsBasedOnHairTypeFactor(false);
		hair.UpdatePositions();
    }
}
