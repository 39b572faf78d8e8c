using UnityEngine;

// Level 0, the intro: the IntroManager, which starts loading the next level at once, and the
// IntroLoader with its fade quad and scissors, fading over that load. The SDK's own hierarchy
// (MelreDor) is made here too and stays for the whole run.
public static class IntroScene
{
	public static void Build()
	{
		IntroManager introManager = new GameObject("IntroManager").AddComponent<IntroManager>();
		introManager.loadingAnimation = new GameObject("LoadingAnimation");
		introManager.loadingAnimation.transform.parent = introManager.transform;

		GameObject loader = new GameObject("IntroLoader");
		IntroLoader introLoader = loader.AddComponent<IntroLoader>();
		introLoader.loaderAnimation = AddAnimation(loader, "FadeIn", "FadeOut");
		introLoader.fadeQuadRenderer = AddQuad("FadeQuad", loader);
		GameObject scissors = new GameObject("Scissors");
		scissors.transform.parent = loader.transform;
		introLoader.scissorAnimation = AddAnimation(scissors, "loader_scissors_loop", "loader_scissors_end");
		introLoader.scissorRenderers = new Renderer[] { AddQuad("ScissorBladeLeft", scissors), AddQuad("ScissorBladeRight", scissors) };

		// Asking for the instance builds the SDK's hierarchy; it is kept over level loads.
		MelreDor.Controller sdk = MelreDor.Controller.Instance;
	}

	// What the SDK loads from Resources: the product info for the stand-in phone's bundle id
	// (MelreDor.Native.BundleId), its addresses on this machine, and the lock screen's gesture
	// initializer (blank here).
	public static void RegisterAssets()
	{
		NorvoRa.ProductInfo productInfo = ScriptableObject.CreateInstance<NorvoRa.ProductInfo>();
		productInfo.ParentsEnabled = true;
		productInfo.PromoEnabled = true;
		productInfo.ParentsUrl = "http://localhost/parents";
		productInfo.CrossPromoAPI = NorvoRa.PromoAPIMode.Local;
		Host.RegisterAsset("ProductInfos/com.example.hairsalon", productInfo);
		Host.RegisterAsset("AndroidGestures/AK Finger Gestures Initializer", new GameObject("AK Finger Gestures Initializer"));
	}

	static Animation AddAnimation(GameObject owner, params string[] clipNames)
	{
		Animation animation = owner.AddComponent<Animation>();
		foreach (string clipName in clipNames) {
			AnimationClip clip = new AnimationClip();
			clip.name = clipName;
			clip.length = 0.5f;
			animation.AddClip(clip, clipName);
		}
		return animation;
	}

	static Renderer AddQuad(string name, GameObject parent)
	{
		GameObject quad = new GameObject(name);
		quad.transform.parent = parent.transform;
		quad.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		MeshRenderer renderer = quad.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
		return renderer;
	}
}
