/*
 * Holds one set of accessories captured from a character and decides at random which of them to
 * add back. RandomizeAccessoryVariation must run before Set, because it creates the per-item flags
 * that Set reads.
 */
using System;
using UnityEngine;

public class SerializedCharacterAccessories : ScriptableObject
{
    public SerializedAccessory[] accessories;

    [Tooltip("If set to true it will allways spawn all items in the set")]
    public bool forceAllAccessoriesWhenRandomising;

    [NonSerialized] private int[] _accessoryLoaded;

    public SerializedCharacterAccessories(Character character)
    {
        var characterAccessories = character.characterAccessories;
        accessories = new SerializedAccessory[characterAccessories.accessoriesCount];
        var targetAccessories = characterAccessories.accessories;
        for (var i = 0; i < targetAccessories.Count; ++i)
        {
            accessories[i] = new SerializedAccessory(characterAccessories, targetAccessories[i]);
        }
    }

    public void RandomizeAccessoryVariation()
    {
        if (_accessoryLoaded == null)
        {
            // The flag array is sized once, on the first call, from the set's length.
            _accessoryLoaded = new int[accessories.Length];
        }

        // With a 30 percent chance, or when forced, every item is kept. Otherwise each item is
        // kept on its own 50 percent roll, so a set can end up empty.
        var allAccessories = UnityEngine.Random.Range(0f, 1f) > 0.7f;
        for (var i = 0; i < _accessoryLoaded.Length; ++i)
        {
            var count = !forceAllAccessoriesWhenRandomising && !allAccessories ? UnityEngine.Random.Range(0f, 1f) > 0.5f ? 1 : 0 : 1;
            _accessoryLoaded[i] = count;

        }
    }

    public void Set(CharacterAccessories characterAccessories)
    {
        for (var i = 0; i < accessories.Length; ++i)
        {
            if (_accessoryLoaded[i] > 0)
            {
                characterAccessories.AddLoadedAccessory(accessories[i]);
            }
        }
    }
}
