/*
 * Spawns the character at the spawn transform during Setup. It uses a prefab that the main menu
 * left in static fields or, when none was left, the default prefab. Hair, animation and voice
 * variations are copied from the stored variation only when the prefab came from the menu.
 */
using UnityEngine;

[System.Serializable]
public class CharacterManager : SubComponent
{
	public Character defaultCharacterToLoad;
	public Transform characterSpawnTransform;
	public Character characterInstance;
	public static Character characterToLoadPrefab;
	public static CharacterVariation characterVariationToLoad;
	public static bool IsDebugLoadingCharacter;

	public override void Setup()
	{
		// With no prefab passed in statically, the default is written into the static field and
		// the load is not treated as coming from the menu, so any stored variation is ignored.
		// Because the field is static, a later Setup in the same run sees it as non-null.
		bool loadingFromMainMenu = true;
		if (characterToLoadPrefab == null) {
			characterToLoadPrefab = defaultCharacterToLoad;
			loadingFromMainMenu = false;
		}

		characterInstance = ((GameObject) Object.Instantiate(characterToLoadPrefab.gameObject, characterSpawnTransform.position, characterSpawnTransform.rotation)).GetComponent<Character>();
		// Parenting to the spawn transform makes the character follow any later moves of that
		// transform.
		characterInstance.transform.parent = characterSpawnTransform;

		if (loadingFromMainMenu && characterVariationToLoad != null) {
			characterInstance.hairVariation = characterVariationToLoad.hairVariation;
			characterInstance.animationVariation = characterVariationToLoad.animationVariation;
			characterInstance.voiceVariation = characterVariationToLoad.voiceVariation;
		}
	}

	private void ResourcesLoadCharacter(string id)
	{
		// Loads the prefab from the Characters resources folder by
		// SharedGameState.Instance.currentModel and parents it to the main camera. A new Character
		// component is attached and set as characterInstance before its hair is set up with it.
		GameObject model = (GameObject)Object.Instantiate(Resources.Load("Characters/" + SharedGameState.Instance.currentModel, typeof(GameObject)));
		
		model.transform.parent = Camera.main.transform;
		
		Character characterComponent = model.AddComponent<Character>();
		
		characterInstance = characterComponent;
		
		characterComponent.characterGameObject = model;
		characterComponent.characterHairs.SetupHair(characterInstance);
	}
}
