/*
 * Chooses per-device rendering settings once, in Awake, from a set of device lock filters. A
 * filter whose Passed is true switches to the low-end or device-specific alternative for the hair
 * material and its alpha cutoff, the antialiasing level and the spray-can material. Passed also
 * sets the synchronous-level-load flag and the Adreno and Tegra problem flags. Results go into the
 * NonSerialized fields, which are computed at runtime and not saved with the scene, so they hold
 * meaningful values only after Awake has run.
 */
using UnityEngine;

public class HS3LockFilterManager : SingleBehaviour<HS3LockFilterManager>
{
	[Header("Hair material")]
	public DeviceLockFilter lowEndHairFilter;
	[System.NonSerialized]
	public float finalAlphaCutOffInCharacterSelect;
	public Material hairMaterial;
	public Material hairMaterialLowEnd;
	[System.NonSerialized]
	public Material finalHairMaterial;
	public float alphaCutOffInCharacterSelect = 0.352f;
	public float alphaCutOffInCharacterSelectLowEnd = 0.118f;
	
	[Header("Antialiasing")]
	public DeviceLockFilter antialiasingFilter;
	public int antialiasing;
	public int antialiasingLowEnd;
	[System.NonSerialized]
	public int finalAntialiasing;
	
	[Header("Load level synchronously")]
	public DeviceLockFilter loadLevelSynchronouslyFilter;
	[System.NonSerialized]
	public bool loadLevelSynchronously;
	
	[Header("Android Adreno 2xx GPU")]
	public DeviceLockFilterAndroidGraphicsDevice adrenoFilter;
	[System.NonSerialized]
	public bool hasAdrenoProblems;
	public Material sprayCanMaterial;
	public Material sprayCanMaterialAdreno;
	[System.NonSerialized]
	public Material finalSprayCanMaterial;
	
	[Header("Android Tegra 3 GPU")]
	public DeviceLockFilterAndroidGraphicsDevice tegraFilter;
	[System.NonSerialized]
	public bool hasTegraProblems;
	
	void Awake ()
	{
		// A passing filter takes the low-end material together with its lower cutoff; with the
		// defaults that is 0.118 instead of 0.352.
		if (lowEndHairFilter.Passed)
		{
			finalHairMaterial = hairMaterialLowEnd;
			finalAlphaCutOffInCharacterSelect = alphaCutOffInCharacterSelectLowEnd;
		}
		else
		{
			finalAlphaCutOffInCharacterSelect = alphaCutOffInCharacterSelect;
			finalHairMaterial = hairMaterial;
		}
		
		// Passed selects antialiasingLowEnd; otherwise the normal antialiasing value is used.
		if (antialiasingFilter.Passed)
		{
			finalAntialiasing = antialiasingLowEnd;
		}
		else
		{
			finalAntialiasing = antialiasing;
		}
		
		loadLevelSynchronously = loadLevelSynchronouslyFilter.Passed;
		// The Adreno flag is stored as a field and also picks the spray-can material just below.
		hasAdrenoProblems = adrenoFilter.Passed;
		if (hasAdrenoProblems)
		{
			finalSprayCanMaterial = sprayCanMaterialAdreno;
		}
		else
		{
			finalSprayCanMaterial = sprayCanMaterial;
		}
		
		hasTegraProblems = tegraFilter.Passed;
	}
}
