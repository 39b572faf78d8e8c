/*
 * Serializable holder for the sky mesh filter and the two tint materials used by the background.
 */
using UnityEngine;
[System.Serializable]
public class BackgroundManager : SubComponent 
{
	public MeshFilter skyMeshFilter;
	public Material tintMaterial;
	public Material skyTintMaterial;
}
