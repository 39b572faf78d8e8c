/*
 * Records how one accessory is placed on a character, so that it can be added back later: its
 * prefab, what it follows, its offset, point index, angle and scale.
 */
using System;
using UnityEngine;
[Serializable]
public class SerializedAccessory
{
    public Accessory accessoryPrefab;
    public int hairObjectToFollowID;
    public int transformToFollowID;
    public Vector3 positionOffset;
    public int pointIndex;
    public float angle;
    public float scale;


    public SerializedAccessory(CharacterAccessories characterAccessories, Accessory accessory)
    {
        accessoryPrefab = accessory.accessoryPrefab;

        //Determine which hairObject is being followed.
        if (accessory.hairObjectToFollow != null)
        {
            // Exactly one of the two IDs is set; the other is -1, which marks the follow target
            // that is not used.
            hairObjectToFollowID = accessory.hairObjectToFollow.hairId;
            transformToFollowID = -1;
        }
        else
        {
            hairObjectToFollowID = -1;
            transformToFollowID = characterAccessories.AttachmentTransformToID(accessory.transform.parent);
        }

        positionOffset = accessory.positionOffset;
        pointIndex = accessory.pointIndex;
        angle = accessory.angle;
        // Only the x component is kept, so the restored scale is uniform.
        scale = accessory.transform.localScale.x;
    }

    public void Set(Accessory accessory)
    {
    }
}
