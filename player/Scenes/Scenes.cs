using UnityEngine;

// The build order: 0 intro, 1 main menu, 2 salon (the code loads loadedLevel ± 1).
public static class Scenes
{
	public static void RegisterAll()
	{
		IntroScene.RegisterAssets();
		MenuScene.RegisterAssets();
		Host.RegisterScene(0, IntroScene.Build);
		Host.RegisterScene(1, MenuScene.Build);
		Host.RegisterScene(2, SalonScene.Build);
	}
}
