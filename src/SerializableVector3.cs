using System;
using UnityEngine;

#pragma warning disable 0660, 0661
/// <summary>
/// Plain fields, so BinaryFormatter-style serializers can store a vector, which Unity's Vector3
/// does not allow.
/// </summary>
[Serializable]
public struct SerializableVector3 { 
	public float x;
	public float y;
	public float z;

	// Constructor
	public SerializableVector3(float rX, float rY, float rZ)
	{
		x = rX;
		y = rY;
		z = rZ;
	}

	// Debug
	public override string ToString ()
	{
		return string.Format ("[{0}, {1}, {2}]", x, y, z);
	}

	//lame as shit, but can't think of anything else ;/
	public static SerializableVector3[] SerializableVector3Array(Vector3[] v3array)
	{
		SerializableVector3[] serializablev3array = new SerializableVector3[v3array.Length];
		
		for (int i = 0; i < serializablev3array.Length; i++)
			serializablev3array[i] = (SerializableVector3)v3array[i];
		
		return serializablev3array;
	}
	
	//lame as shit, but can't think of anything else ;/
	public static Vector3[] Vector3Array(SerializableVector3[] serializablev3array)
	{
		Vector3[] v3array = new Vector3[serializablev3array.Length];
		
		for (int i = 0; i < v3array.Length; i++)
			v3array[i] = (Vector3)serializablev3array[i];
		
		return v3array;
	}

	// Automagic converter to Vector3, no need to specify .ToVector3
	public static implicit operator Vector3(SerializableVector3 rValue) { 
		return new Vector3(rValue.x, rValue.y, rValue.z);
	}

	// Automagic converter to SerializableVector3, no need to specify the constructor
	public static implicit operator SerializableVector3(Vector3 rValue) {
		return new SerializableVector3(rValue.x, rValue.y, rValue.z);
	}
}
