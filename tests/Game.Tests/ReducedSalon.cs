using System.Collections.Generic;
using UnityEngine;

// The salon reduced for a test: the Game root (its Awake, the whole salon's set-up, not run) with
// only the parts the test reads.
static class ReducedSalon
{
	public static Game GameRoot()
	{
		GameObject gameObject = new GameObject("Game");
		gameObject.SetActive(false);
		Game game = gameObject.AddComponent<Game>();
		Root.root = game;
		Root.MasterBehaviours = new List<MasterBehaviour>();
		return game;
	}

	// With what the hair reads: one hair type (straight) with its cut-off prefab, the hair width
	// curve, and a frame's delta time.
	public static Game HairRoot()
	{
		Game game = GameRoot();
		Game.deltaTime = 1f / 60f;
		var straight = game.gameObject.AddComponent<HairType>();
		straight.hairType = HairTypeEnum.Straight;
		straight.hairFallOffCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		game.hairTypeManager = game.gameObject.AddComponent<HairTypeManager>();
		game.hairTypeManager.hairTypes = new[] { straight };
		var cutoffPrefab = new GameObject("HairCutoff");
		cutoffPrefab.SetActive(false);
		game.hairTypeManager.hairCutOffPrefab = cutoffPrefab.AddComponent<HairCutoff>();
		game.hairTypeManager.Init(game.transform);
		game.curveManager = game.gameObject.AddComponent<AnimationCurveManager>();
		game.curveManager.hairWidthChangeCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		return game;
	}
}
