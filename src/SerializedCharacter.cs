/*
 * Stores a character's look as an asset: hair strands, alternative accessory sets, cloth options
 * and polaroid colors. Save captures hair from a live character. Load writes the hair back, then
 * rebuilds accessories and applies one cloth option. The two Randomize methods choose which
 * accessory set and which cloth option the next Load uses; those choices are not saved with the
 * asset and start at -1, meaning none chosen.
 */
using System;

using UnityEngine;

public class SerializedCharacter : ScriptableObject
{
    public SerializedHairStrand[] hairs;
    public SerializedCharacterAccessories[] accessories;
    public ClothAccessory[] cloth;
    public Color32 polaroidColorTop = new Color32(255, 20, 147, 255);
    public Color32 polaroidColorBottom = new Color32(255, 20, 147, 255);

    /// <summary>
    /// Index into accessories used by Load; -1 means no accessory set is added.
    /// </summary>
    [NonSerialized] private int _accessoryVariationLoaded = -1;
    [NonSerialized] private int _clothVariationLoaded = -1;

    public SerializedCharacter() { }

    public SerializedCharacter(Character character)
    {   
        Save(character);
    }

    public void Save(Character character)
    {
        hairs = new SerializedHairStrand[character.characterHairs.hairs.Length];
        for (var i = 0; i < character.characterHairs.hairs.Length; i++)
        {
            hairs[i] = new SerializedHairStrand(character.characterHairs.hairs[i]);
        }


        // Cloth is captured only when none is stored yet, so an existing cloth list survives a
        // Save.
        if (cloth == null || cloth.Length == 0)
        {
            var currentCloth = character.characterClothes.GetCloth();
            if (currentCloth != null)
                cloth = new[] { character.characterClothes.GetCloth() };
        }
    }


    // On test apply, each character loads it's state of either the current serialized character
    public bool Load(Character character)
    {
        // Both checks return false before any change is made, so a failed Load leaves the
        // character as it was.
        if (hairs == null || hairs.Length == 0)
        {
            Debug.LogError("The assigned serialized character variation doesn't have any hair stored.", character.gameObject);
            return false;
        }
        if (hairs.Length != character.characterHairs.hairs.Length)
        {
            Debug.LogError("The number of hairs (" + character.characterHairs.hairs.Length + ") on the character" + character.name + " differs from the amount of serialized hairs (" + hairs.Length + ").", character.gameObject);
            return false;
        }

        // Load hair
        for (var i = 0; i < hairs.Length; i++)
        {
            hairs[i].Set(character.characterHairs.hairs[i]);
        }

        // Load accessories
        character.characterAccessories.DestroyExistingAccessories();
        if (accessories != null && accessories.Length > 0 && _accessoryVariationLoaded >= 0 && accessories[_accessoryVariationLoaded] != null)
        {  
            accessories[_accessoryVariationLoaded].Set(character.characterAccessories);
        }

        if (cloth != null && cloth.Length > 0)
        {
            // A cloth option is picked once and reused by later Loads until
            // RandomizeClothVariation changes it.
            if (_clothVariationLoaded == -1)
            {
                _clothVariationLoaded = UnityEngine.Random.Range(0, cloth.Length);
            }

            var targetCloth = cloth[_clothVariationLoaded];
            if (targetCloth != null)
                targetCloth.Set(character);
        }
        else
        {
            Debug.Log("Serialized character " + name + " for character " + character.name + "doesn't have any cloth items set.", this);
        }

        return true;
    }

    public void RandomizeClothVariation()
    {
        if (cloth != null)
        {
            _clothVariationLoaded = UnityEngine.Random.Range(0, cloth.Length);
        }
        else
        {
            _clothVariationLoaded = -1;
        }
    }

    public void RandomizeAccessoriesVariation()
    {
        if (accessories != null && accessories.Length > 0)
        {
            // Accessories are chosen with roughly a 60 percent chance; otherwise none are shown.
            var loadAccessories = UnityEngine.Random.Range(0f, 1f) > 0.4f;
            if (loadAccessories)
            {
                _accessoryVariationLoaded = UnityEngine.Random.Range(0, accessories.Length);
            }
            else
            {
                _accessoryVariationLoaded = -1;
            }

            // Load one accessory variation

            if (_accessoryVariationLoaded != -1 && accessories[_accessoryVariationLoaded] != null)
            {
                // The chosen set then decides which of its own items appear.
                accessories[_accessoryVariationLoaded].RandomizeAccessoryVariation();
            }
        }
        else
        {
            _accessoryVariationLoaded = -1;
        }
    }
}
