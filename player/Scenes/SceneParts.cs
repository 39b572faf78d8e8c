global using static SceneParts;

using UnityEngine;

// The helpers the scene builders share (MenuScene, SalonScene, CharacterBuilder): device filters,
// blank objects, materials, clips, curves and sounds.
static class SceneParts
{
	// Thresholds in MB of memory: under 1500 is low-end (hair material, antialiasing), under 1100
	// loads the next level synchronously. Adreno 2xx and Tegra 3 GPUs are matched by name.
	internal static HS3LockFilterManager Filters()
	{
		HS3LockFilterManager filters = new GameObject("HS3LockFilterManager").AddComponent<HS3LockFilterManager>();
		filters.lowEndHairFilter = MemoryFilter("LowEndHairFilter", 1500);
		filters.antialiasingFilter = MemoryFilter("AntialiasingFilter", 1500);
		filters.loadLevelSynchronouslyFilter = MemoryFilter("LoadLevelSynchronouslyFilter", 1100);
		filters.adrenoFilter = GraphicsFilter("AdrenoFilter", "adreno", 200, 299);
		filters.tegraFilter = GraphicsFilter("TegraFilter", "tegra", 3, 3);
		filters.hairMaterial = BlankMaterial("Hair");
		filters.hairMaterialLowEnd = BlankMaterial("HairLowEnd");
		filters.antialiasing = 4;
		filters.antialiasingLowEnd = 0;
		filters.sprayCanMaterial = BlankMaterial("SprayCan");
		filters.sprayCanMaterialAdreno = BlankMaterial("SprayCanAdreno");
		return filters;
	}

	// A filter judges the device when it is enabled, once the build has filled it in.
	internal static DeviceLockFilter MemoryFilter(string name, int excludeDevicesOverRAM)
	{
		DeviceLockFilter filter = ScriptableObject.CreateInstance<DeviceLockFilter>();
		filter.excludeDevicesOverRAM = excludeDevicesOverRAM;
		filter.name = name;
		return filter;
	}

	internal static DeviceLockFilterAndroidGraphicsDevice GraphicsFilter(string name, string graphicsDeviceName, int versionMin, int versionMax)
	{
		DeviceLockFilterAndroidGraphicsDevice filter = ScriptableObject.CreateInstance<DeviceLockFilterAndroidGraphicsDevice>();
		filter.graphicsDeviceNameToMatch = graphicsDeviceName;
		filter.deviceVersionRangeMin = versionMin;
		filter.deviceVersionRangeMax = versionMax;
		filter.name = name;
		return filter;
	}

	// A point on the GUI plane (10 in front of the GUI camera) from a screen point at 1024x768.
	internal static Vector3 GuiPosition(float x, float y)
	{
		return new Vector3((x - 512f) / 76.8f, (y - 384f) / 76.8f, 10f);
	}

	// The viewport anchors as a scene holds them: the object's offset from a point of the GUI
	// camera's view (x, y: 0 left or bottom, 1 centre, 2 right or top) as laid out at 1024x768; on
	// another screen the object keeps that offset from the same point. ViewportAnchor corrects the
	// place in Awake, ViewportAnchor3D (its camera left empty: the GUI camera of Game or the main
	// menu) in Start.
	internal static void Anchor(GameObject target, Camera guiCamera, int x, int y)
	{
		ViewportAnchor anchor = target.AddComponent<ViewportAnchor>();
		anchor.ViewportCamera = guiCamera;
		anchor.XAnchor = x;
		anchor.YAnchor = y;
		anchor.Anchor = AnchorOffset(target, guiCamera, x, y);
	}

	internal static void Anchor3D(GameObject target, Camera guiCamera, int x, int y)
	{
		ViewportAnchor3D anchor = target.AddComponent<ViewportAnchor3D>();
		anchor.XAnchor = x;
		anchor.YAnchor = y;
		anchor.Anchor = AnchorOffset(target, guiCamera, x, y);
	}

	static Vector2 AnchorOffset(GameObject target, Camera guiCamera, int x, int y)
	{
		Transform camera = guiCamera.transform;
		return camera.rotation * (camera.InverseTransformPoint(target.transform.position) - GuiPosition(x * 512f, y * 384f));
	}

	// A sound (an effect or a loop) with one silent clip of the given length.
	internal static T Sound<T>(string name, float length) where T : SABase
	{
		T sound = ScriptableObject.CreateInstance<T>();
		sound.name = name;
		sound.Clips = new[] { AudioClip.Create(name, (int)(length * 44100), 1, 44100, false) };
		return sound;
	}

	// A legacy clip on the animation, played by its name.
	internal static AnimationClip AddClip(Animation animation, string name, float length, WrapMode wrapMode)
	{
		AnimationClip clip = Clip(name, length, wrapMode);
		clip.legacy = true;
		animation.AddClip(clip, name);
		return clip;
	}

	// A clip with events (time, function) sent to its object's scripts as it passes them.
	internal static AnimationClip Clip(string name, float length, WrapMode wrapMode, params (float time, string function)[] events)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = length;
		clip.wrapMode = wrapMode;
		foreach (var entry in events) {
			AnimationEvent animationEvent = new AnimationEvent();
			animationEvent.time = entry.time;
			animationEvent.functionName = entry.function;
			clip.AddEvent(animationEvent);
		}
		return clip;
	}

	internal static AnimationCurve Linear()
	{
		return AnimationCurve.Linear(0f, 0f, 1f, 1f);
	}

	// A new object under the parent (none: the scene).
	internal static GameObject Child(string name, Transform parent, Vector3 localPosition)
	{
		GameObject gameObject = new GameObject(name);
		if (parent != null) {
			gameObject.transform.SetParent(parent, false);
		}
		gameObject.transform.localPosition = localPosition;
		return gameObject;
	}

	internal static BoxCollider Box(GameObject gameObject, Vector3 size)
	{
		BoxCollider box = gameObject.AddComponent<BoxCollider>();
		box.size = size;
		return box;
	}

	// A blank quad of the given size in its object's xy plane, facing the cameras: vertices 0 and 3
	// along its bottom edge.
	internal static MeshRenderer Quad(GameObject gameObject, Vector2 size)
	{
		Mesh mesh = new Mesh();
		mesh.name = gameObject.name;
		float x = size.x * 0.5f, y = size.y * 0.5f;
		mesh.vertices = new Vector3[] { new Vector3(-x, -y, 0f), new Vector3(-x, y, 0f), new Vector3(x, y, 0f), new Vector3(x, -y, 0f) };
		mesh.uv = new Vector2[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) };
		mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
		mesh.RecalculateBounds();
		gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
		MeshRenderer renderer = gameObject.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = BlankMaterial(gameObject.name);
		return renderer;
	}

	internal static Material BlankMaterial(string name)
	{
		Material material = new Material(Shader.Find("Unlit/Transparent"));
		material.name = name;
		return material;
	}
}
