/*
 * Builds the salon in code, piece by piece: stations with their tray buttons, one tool component
 * per tool type, the settings objects of the managers (background, times of day and weather,
 * curves, colours, hair types, music, accessories, clothes, particle effects), and the radio,
 * clock, street traffic and item boxes. Each builder makes GameObjects through the helpers Child,
 * Quad, Box and Animation, adds a component, fills its fields, writes underscore-named fields by
 * name through Set, and returns the component for the caller to keep. Tray order carries meaning.
 * Station reads buttons by index for the beard, photo and picker wiring, and a Paint button's size
 * depends on how many cans the station already holds, so buttons are built in the order the tray
 * lists them. The static tables Palette and Tints, and the Stations and StationSpacing values,
 * feed the builders. Objects made under prefabs are templates handed to pools, managers and boxes.
 */
using System.Collections.Generic;
using PlaygroundSplines;
using UnityEngine;

// The salon's parts: stations and trays, tools, managers' data, radio, clock and cars.
public static partial class SalonScene
{
	// A station: its drag area along the bottom of the screen (a BoxCollider 2 in front of the
	// character) and its tray of buttons on the ToolGUI layer, 0.8 apart from left to right.
	static Station Station(StationType type, ToolType[] tray, Transform parent, Vector3 position)
	{
		// The station object is named after its type, for example "BeardStation". The component is
		// picked by type so that the subclass fields filled further down exist.
		GameObject stationObject = Child(type + "Station", parent, position);
		Station station;
		// Beard, Photo and Accessories get their own subclasses. Every other type gets a plain
		// Station.
		switch (type) {
		case StationType.Beard:
			station = stationObject.AddComponent<BeardStation>();
			break;
		case StationType.Photo:
			station = stationObject.AddComponent<PhotoStation>();
			break;
		case StationType.Accessories:
			station = stationObject.AddComponent<AccessoriesStation>();
			break;
		default:
			station = stationObject.AddComponent<Station>();
			break;
		}
		station.type = type;
		// The drag area is 4 wide, 0.7 high and 0.2 deep. Its centre is moved 2 forward in z and
		// 0.2 down, so it lies in front of the character.
		station.collider = Box(stationObject, new Vector3(4f, 0.7f, 0.2f));
		station.collider.center = new Vector3(0f, -0.2f, 2f);
		// The intro clip is found by name, for example "BeardIntro".
		station.stationIntroSound = CharacterBuilder.Sound(type + "Intro", 1f);
		// Buttons are made one at a time in tray order. Later code relies on that order: the Paint
		// size count, and the beard and picker lookups by index.
		ToolGUI[] buttons = new ToolGUI[tray.Length];
		for (int i = 0; i < tray.Length; i++) {
			// The x of button i is 1.2 - 0.8·i, which gives 1.2, 0.4, -0.4 and -1.2 for a
			// four-slot tray. All buttons sit at y -0.05 and z 2, level with the drag area.
			buttons[i] = TrayButton(tray[i], stationObject.transform, new Vector3(1.2f - 0.8f * i, -0.05f, 2f));
		}

		// The beard wiring reads buttons 0 to 3, so a Beard tray needs at least four entries. A
		// shorter tray throws IndexOutOfRangeException.
		BeardStation beard = station as BeardStation;
		if (beard != null) {
			// The flap covers every tool but the lotion until a beard shows.
			beard.toolFlap = Animation(Child("ToolFlap", stationObject.transform, new Vector3(-0.4f, -0.05f, 2.2f)),
				("open", 0.5f, WrapMode.Once), ("openIdle", 1f, WrapMode.Loop), ("close", 0.5f, WrapMode.Once), ("closeIdle", 1f, WrapMode.Loop));
			// Button 0 (the lotion) stays outside the flap list. Buttons 1 to 3 are the ones the
			// flap covers, and the scissors are button 1.
			beard.growLotionToolGUI = buttons[0];
			beard.scissorsToolGUI = buttons[1];
			beard.toolsInFlap = new List<ToolGUI> { buttons[1], buttons[2], buttons[3] };
			beard.beardStationIntroSound = CharacterBuilder.Sound("BeardFlapOpen", 0.5f);
		}
		PhotoStation photo = station as PhotoStation;
		if (photo != null) {
			// The hard cast needs the Photo station's first tray entry to be ToolType.Photo. Only
			// that type is built by PhotoButton; any other first entry throws
			// InvalidCastException.
			photo.photoGUI = (ToolGUIPhoto)buttons[0];
		}
		// Every station reads buttons[0] here, so an empty tray throws. TrayButton makes a colour
		// picker only for ToolType.None, so only a tray that starts with None gets its cans wired.
		ToolGUIColorPicker picker = buttons[0] as ToolGUIColorPicker;
		// FindAll keeps the tray order. canRenderers[k] is therefore the k-th can, the same order
		// TrayButton used to give each can its paintSize. Each renderer is the one Quad put on
		// that button.
		if (picker != null) {
			// The cans show the colours picked.
			picker.canRenderers = System.Array.ConvertAll(System.Array.FindAll(buttons, button => button is ToolGUIColouring), button => button.GetComponent<Renderer>());
		}
		return station;
	}

	// A tray button: its collider on the ToolGUI layer, and select/unselect/poke clips.
	static ToolGUI TrayButton(ToolType type, Transform station, Vector3 localPosition)
	{
		// The button object is named "ToolGUI" plus the type and parented to the station, so a
		// later GetComponentsInChildren on the station finds it.
		GameObject buttonObject = Child("ToolGUI" + type, station, localPosition);
		// The button goes on the layer named "ToolGUI", like every tray button.
		buttonObject.layer = LayerMask.NameToLayer("ToolGUI");
		// The quad is 0.5 by 0.4, the same face size as the box collider added below.
		Quad(buttonObject, new Vector2(0.5f, 0.4f));
		ToolGUI button;
		// The component is chosen by type. ToolType.None means the colour picker, and types not
		// named here get a plain ToolGUI.
		if (type == ToolType.Photo) {
			button = PhotoButton(buttonObject);
		} else if (type == ToolType.PhotoBackgroundSelector) {
			button = BackgroundSelectorButton(buttonObject);
		} else if (type == ToolType.PhotoFaceChanger) {
			button = buttonObject.AddComponent<ToolGUIPhotoFaceChanger>();
		} else if (type == ToolType.None) {
			button = ColorPicker(buttonObject);
		} else if (type == ToolType.Paint) {
			// The first can in the tray is the Big one, the next the Small one.
			ToolGUIColouring can = Sounds(buttonObject.AddComponent<ToolGUIColouring>());
			// The count includes the can just added, because its object is already under the
			// station. First can: 1 - 1 = 0. Second can: 2 - 1 = 1. Those two values are cast to
			// PaintSizeType.
			can.paintSize = (PaintSizeType)(station.GetComponentsInChildren<ToolGUIColouring>().Length - 1);
			button = can;
		} else {
			button = buttonObject.AddComponent<ToolGUI>();
		}
		// Every kind of button gets the same tool type, a 0.5 × 0.4 × 0.2 box collider and the
		// four clips, whichever subclass was picked above.
		button.tool = type;
		button.collider = Box(buttonObject, new Vector3(0.5f, 0.4f, 0.2f));
		button.newToolAnimation = Animation(buttonObject, ("select", 0.3f, WrapMode.Once), ("unselect", 0.3f, WrapMode.Once),
			("poke", 0.5f, WrapMode.Once), ("takePhoto", 1f, WrapMode.Once));
		return button;
	}

	// The colour picker: its face is the palette of 12 columns by 2 rows (a colour for each column,
	// light on top and dark below, a rainbow in column 11 of the bottom row); a touch held on it picks the
	// gradient the cans paint with, under its indicator. It unfolds as the station starts.
	static ToolGUIColorPicker ColorPicker(GameObject buttonObject)
	{
		// The picker's renderer is the one Quad already put on the button in TrayButton.
		ToolGUIColorPicker picker = Sounds(buttonObject.AddComponent<ToolGUIColorPicker>());
		picker.renderer = buttonObject.GetComponent<Renderer>();
		// The Palette child sits at the button's origin and holds the open and close clips that
		// unfold and fold it.
		picker.colorPickerAnimation = Animation(Child("Palette", buttonObject.transform, Vector3.zero), ("open", 0.5f, WrapMode.Once), ("close", 0.5f, WrapMode.Once));
		// The indicator sits 0.05 forward in z so that it draws over the palette. It is a 0.05
		// square.
		GameObject indicator = Child("Indicator", buttonObject.transform, new Vector3(0f, 0f, 0.05f));
		// Its up faces the camera: it moves in the palette's plane.
		indicator.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		Quad(indicator, Vector2.one * 0.05f);
		picker.colorPickerIndicator = indicator.AddComponent<ColorPickerIndicator>();
		// The starting gradient is three white keys at 0, 0.5 and 1.
		picker.selectedGradient = Gradient(Color.white, Color.white, Color.white);
		ColorPickerGUI colors = buttonObject.AddComponent<ColorPickerGUI>();
		// This writes into the ColorPickerGUI's own colorSectionsTop and colorSectionsBottom
		// arrays, so both need at least 12 slots. Column 0 (0.9, 0.1, 0.1) works out to a top half
		// from (0.94, 0.46, 0.46) to the pure colour, and a bottom half from the pure colour to
		// (0.45, 0.05, 0.05).
		for (int column = 0; column < 12; column++) {
			Color colour = Palette[column];
			colors.colorSectionsTop[column] = Section(Color.Lerp(colour, Color.white, 0.4f), colour);
			colors.colorSectionsBottom[column] = Section(colour, Color.Lerp(colour, Color.black, 0.5f));
		}
		// The rainbow is placed at row 1, column 11, the same cell the loop filled as column 11's
		// bottom section. Its three gradients run red→yellow, green→cyan and blue→magenta, from
		// top to bottom.
		colors.rainbowSection = new ColorPickerRainbowSection();
		colors.rainbowSection.rowPos = 1;
		colors.rainbowSection.columnPos = 11;
		colors.rainbowSection.topToBottomGradients = new[] { Gradient(Color.red, Color.yellow), Gradient(Color.green, Color.cyan), Gradient(Color.blue, Color.magenta) };
		// There is one starting colour: column 3, the (0.6, 0.9, 0.2) green, halfway from top to
		// bottom.
		ColorPickerStartingColor start = new ColorPickerStartingColor();
		start.columnPos = 3;
		start.topToBottomPercentage = 0.5f;
		colors.startingColors = new[] { start };
		picker.colors = colors;
		return picker;
	}

	// The palette's columns, 0 to 11 (0 on the screen's left here, the cameras looking along -z).
	static readonly Color[] Palette = {
		new Color(0.9f, 0.1f, 0.1f, 1f), new Color(1f, 0.5f, 0.1f, 1f), new Color(1f, 0.9f, 0.2f, 1f), new Color(0.6f, 0.9f, 0.2f, 1f),
		new Color(0.1f, 0.7f, 0.2f, 1f), new Color(0.1f, 0.8f, 0.7f, 1f), new Color(0.2f, 0.6f, 1f, 1f), new Color(0.1f, 0.2f, 0.9f, 1f),
		new Color(0.5f, 0.2f, 0.9f, 1f), new Color(0.9f, 0.3f, 0.9f, 1f), new Color(1f, 0.4f, 0.7f, 1f), new Color(0.5f, 0.3f, 0.1f, 1f),
	};

	/// <summary>
	/// The section is flat. Each half is a two-key gradient of a single colour.
	/// </summary>
	static ColorPickerSection Section(Color top, Color bottom)
	{
		ColorPickerSection section = new ColorPickerSection();
		section.gradientTop = Gradient(top, top);
		section.gradientBottom = Gradient(bottom, bottom);
		return section;
	}

	// Colours spread evenly from 0 to 1, opaque.
	static Gradient Gradient(params Color[] colours)
	{
		// The key times are i/(n-1). Three colours land at 0, 0.5 and 1, two colours at 0 and 1.
		// Every caller in this file passes two or three colours.
		GradientColorKey[] keys = new GradientColorKey[colours.Length];
		for (int i = 0; i < colours.Length; i++) {
			keys[i] = new GradientColorKey(colours[i], i / (colours.Length - 1f));
		}
		Gradient gradient = new Gradient();
		// Two alpha keys of 1 at both ends keep the whole gradient opaque.
		gradient.SetKeys(keys, new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
		return gradient;
	}

	// The camera button: pressed it aims (OnTouchIn/Out); released over it the Capture clip's events
	// take the photo and show it until a touch or Back puts it away (PutAway).
	static ToolGUIPhoto PhotoButton(GameObject buttonObject)
	{
		ToolGUIPhoto button = buttonObject.AddComponent<ToolGUIPhoto>();
		// Each state is registered by name with its clip. The Capture clip is 1.5 s long and fires
		// CapturePhoto at 0.2 s, TriggerCameraAnimation at 0.3 s and SetReadyForPutAwayPhoto at
		// 1.4 s. PutAway is 0.5 s and fires AllowTouchesAgain at 0.45 s.
		Animator animator = buttonObject.AddComponent<Animator>();
		animator.AddState("OnTouchIn", Clip("OnTouchIn", 0.3f, WrapMode.Once));
		animator.AddState("OnTouchOut", Clip("OnTouchOut", 0.3f, WrapMode.Once));
		animator.AddState("Capture", Clip("Capture", 1.5f, WrapMode.Once,
			(0.2f, "CapturePhoto"), (0.3f, "TriggerCameraAnimation"), (1.4f, "SetReadyForPutAwayPhoto")));
		animator.AddState("PutAway", Clip("PutAway", 0.5f, WrapMode.Once, (0.45f, "AllowTouchesAgain")));
		// The camera hangs under the station, 1.2 up and 5 forward. Turned 180° about y, it looks
		// back along -z toward the station's origin.
		Camera captureCamera = Child("PhotoCamera", buttonObject.transform.parent, new Vector3(0f, 1.2f, 5f)).AddComponent<Camera>();
		captureCamera.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
		// A disabled Camera does not render on its own each frame.
		captureCamera.enabled = false;
		// The viewport is the lower-left quarter of the screen.
		captureCamera.rect = new Rect(0f, 0f, 0.25f, 0.25f);
		// One camera fills both the capture field and the preview field.
		Set(button, "_captureCamera", captureCamera);
		Set(button, "_previewCamera", captureCamera);
		// The photo shows on the polaroid that comes out over the character.
		Set(button, "_photoMaterial", Quad(Child("Polaroid", buttonObject.transform.parent, new Vector3(0f, 1.2f, 1.5f)), new Vector2(1.2f, 1.4f)).sharedMaterial);
		// The watermark is a blank 8 × 4 texture.
		Set(button, "_watermarkTexture", new Texture2D(8, 4));
		return button;
	}

	// The backdrop machine: each press shows the next backdrop (the update's list) behind the
	// character, in the machine's window and on the photo's backdrop.
	static ToolGUIPhotoBackgroundSelector BackgroundSelectorButton(GameObject buttonObject)
	{
		ToolGUIPhotoBackgroundSelector button = buttonObject.AddComponent<ToolGUIPhotoBackgroundSelector>();
		Transform station = buttonObject.transform.parent;
		// The selector holds two lists. The base one has only Beach; the update's has Beach, Space
		// and Jungle.
		AppContentSelector selector = Child("BackdropsSelector", station, Vector3.zero).AddComponent<AppContentSelector>();
		selector.contents = new AppContent[] { Backdrops(selector.transform, AppContentSelectorEnum.TELVELIX_HS3, "Beach"),
			Backdrops(selector.transform, AppContentSelectorEnum.TELVELIX_HS3_UPDATE, "Beach", "Space", "Jungle") };
		button.backgroundMeshesSelector = selector;
		// There are two pools. One shows backdrops behind the character, 0.5 back from the
		// station. The other shows them in the machine's window, 0.25 up on the button.
		button.background = BackdropPool(station, "Backdrop", new Vector3(0f, 1.2f, -0.5f));
		button.backgroundGUI = BackdropPool(buttonObject.transform, "MachineWindow", new Vector3(0f, 0.25f, 0f));
		Set(button, "_backgroundMachine", Animation(Child("BackdropMachine", buttonObject.transform, Vector3.zero), ("changeBackground", 0.5f, WrapMode.Once)));
		Set(button, "_backgroundCalendar", Animation(Child("Calendar", buttonObject.transform, Vector3.zero),
			("changeBackground", 0.3f, WrapMode.Once), ("OnTouchInCalendar", 0.2f, WrapMode.Once), ("OnTouchOutCalendar", 0.2f, WrapMode.Once)));
		// The photo backdrop hangs at the Polaroid's height, 1.49 forward against the Polaroid's
		// 1.5, so the two lie 0.01 apart in z. It starts with an empty MeshFilter and a blank
		// material.
		GameObject photoBackdrop = Child("PhotoBackdrop", station, new Vector3(0f, 1.2f, 1.49f));
		photoBackdrop.AddComponent<MeshFilter>();
		photoBackdrop.AddComponent<MeshRenderer>().sharedMaterial = BlankMaterial("PhotoBackdrop");
		Set(button, "_backgroundOnPhotoMesh", photoBackdrop.GetComponent<MeshFilter>());
		return button;
	}

	/// <summary>
	/// One new, empty Mesh is made per name, in order. The list carries only the names and the
	/// content type.
	/// </summary>
	static MeshListContent Backdrops(Transform parent, AppContentSelectorEnum contentType, params string[] names)
	{
		MeshListContent list = Child(contentType + "Backdrops", parent, Vector3.zero).AddComponent<MeshListContent>();
		list.contentType = contentType;
		list.meshes = new Mesh[names.Length];
		for (int i = 0; i < names.Length; i++) {
			list.meshes[i] = new Mesh();
			list.meshes[i].name = names[i];
		}
		return list;
	}

	// The pool copies its template (frameEnter/frameLeave clips) beside it.
	static BackgroundMeshPool BackdropPool(Transform parent, string name, Vector3 localPosition)
	{
		// The template is a live scene object with its own MeshFilter, blank material and
		// enter/leave clips. The pool, made as a sibling at the parent's origin, holds it as
		// backgroundPrefab.
		GameObject template = Child(name, parent, localPosition);
		BackgroundMeshInfo info = template.AddComponent<BackgroundMeshInfo>();
		info.backgroundMeshFilter = template.AddComponent<MeshFilter>();
		template.AddComponent<MeshRenderer>().sharedMaterial = BlankMaterial(name);
		info.animation = Animation(template, ("frameEnter", 0.5f, WrapMode.Once), ("frameLeave", 0.5f, WrapMode.Once));
		BackgroundMeshPool pool = Child(name + "Pool", parent, Vector3.zero).AddComponent<BackgroundMeshPool>();
		pool.backgroundPrefab = info;
		return pool;
	}

	// One tool per type the trays offer, and the None tool; ToolEmpty where a type has no class.
	static Tool[] Tools(List<ToolType> types, Transform parent, Transform prefabs)
	{
		// tools[i] matches types[i]. Each tool object is named "Tool" plus its type and parented
		// under parent.
		Tool[] tools = new Tool[types.Count];
		for (int i = 0; i < types.Count; i++) {
			GameObject toolObject = Child("Tool" + types[i], parent, Vector3.zero);
			Tool tool;
			switch (types[i]) {
			case ToolType.Comb: tool = toolObject.AddComponent<ToolComb>(); break;
			case ToolType.Brush: tool = toolObject.AddComponent<ToolBrush>(); break;
			case ToolType.Cut: tool = toolObject.AddComponent<ToolCut>(); break;
			case ToolType.ToolCutBeard:
				tool = toolObject.AddComponent<ToolCut>();
				// The beard variants reuse the head-hair classes and only narrow
				// affectedHairLocationTypes to FacialHair. Cut, Trimmer and the other plain cases
				// keep the component's own value.
				tool.affectedHairLocationTypes = HairLocationType.FacialHair;
				break;
			case ToolType.Grow:
				tool = toolObject.AddComponent<ToolGrow>();
				tool.affectedHairLocationTypes = HairLocationType.HeadHair;
				break;
			case ToolType.BeardGrowingLotion:
				tool = toolObject.AddComponent<ToolGrow>();
				tool.affectedHairLocationTypes = HairLocationType.FacialHair;
				break;
			case ToolType.Trimmer: tool = toolObject.AddComponent<ToolTrimmer>(); break;
			case ToolType.ToolBeardTrimmer:
				tool = toolObject.AddComponent<ToolTrimmer>();
				tool.affectedHairLocationTypes = HairLocationType.FacialHair;
				break;
			// Each hair-type tool pushes hair toward a target type and factor. The curler aims for
			// Curly at 1, the straightener for Straight at 0.
			case ToolType.Curler: tool = HairTypeTool<ToolCurl>(toolObject, HairTypeEnum.Curly, 1f); break;
			case ToolType.Straightener: tool = HairTypeTool<ToolStraighten>(toolObject, HairTypeEnum.Straight, 0f); break;
			// Toward 0, as the straightener: curls unwind below the afro level and pop out into afro.
			case ToolType.Frizzer: tool = HairTypeTool<ToolCurlStraightenFrizz>(toolObject, HairTypeEnum.Afro, 0f); break;
			case ToolType.Braider:
				// The braider aims for Braid at 1 and gets a braid config with a single variation.
				ToolBraider braider = HairTypeTool<ToolBraider>(toolObject, HairTypeEnum.Braid, 1f);
				braider.activeBraidType = new ToolBraider.BraidTypeConfig();
				braider.activeBraidType.braidTypeVariations = 1;
				tool = braider;
				break;
			case ToolType.Paint: tool = toolObject.AddComponent<ToolPaint>(); break;
			case ToolType.Shower:
				ToolShower shower = toolObject.AddComponent<ToolShower>();
				// The shower handle's acceleration follows the shared linear curve.
				shower.showerHandleAccelerationCurve = Linear();
				tool = shower;
				break;
			case ToolType.Towel: tool = toolObject.AddComponent<ToolTowel>(); break;
			case ToolType.Blowdryier: tool = toolObject.AddComponent<ToolBlowdryer>(); break;
			case ToolType.Shampoo:
			// Shampoo and ShavingFoam share the ToolShavingFoam class. Only their particle
			// descriptors differ.
			case ToolType.ShavingFoam:
				ToolShavingFoam foam = toolObject.AddComponent<ToolShavingFoam>();
				foam.particleDescriptor = ParticleDescriptor(types[i], prefabs);
				tool = foam;
				break;
			case ToolType.Photo: tool = toolObject.AddComponent<ToolPhoto>(); break;
			case ToolType.PhotoBackgroundSelector: tool = toolObject.AddComponent<ToolPhotoBackgroundSelector>(); break;
			case ToolType.AccessoriesPlacer:
			// The same builder serves both item tools. The flag picks clothes for ClothChanger and
			// accessories for AccessoriesPlacer.
			case ToolType.ClothChanger: tool = ItemsBox(toolObject, types[i] == ToolType.ClothChanger, prefabs); break;
			default: tool = toolObject.AddComponent<ToolEmpty>(); break;
			}
			// The type is set after the switch for every case, ToolEmpty included. Then Sounds
			// passes the tool through before it is stored.
			tool.type = types[i];
			tools[i] = Sounds(tool);
		}
		return tools;
	}

	/// <summary>
	/// The ToolCurlStraightenFrizz constraint guarantees the two target fields exist on every tool
	/// type built this way.
	/// </summary>
	static T HairTypeTool<T>(GameObject toolObject, HairTypeEnum target, float factor) where T : ToolCurlStraightenFrizz
	{
		T tool = toolObject.AddComponent<T>();
		tool.hairTypeTarget = target;
		tool.hairFactorTarget = factor;
		return tool;
	}

	static HairAttachedParticleDescriptor ParticleDescriptor(ToolType type, Transform prefabs)
	{
		// One descriptor per type is made under prefabs, named for example "ShampooParticle". Any
		// type other than Shampoo gets Foam particles.
		HairAttachedParticleDescriptor descriptor = Child(type + "Particle", prefabs, Vector3.zero).AddComponent<HairAttachedParticleDescriptor>();
		descriptor.particleType = type == ToolType.Shampoo ? HairAttachedParticleType.Shampoo : HairAttachedParticleType.Foam;
		// The descriptor uses one sprite out of the four in its texture. Its create, bounce and
		// destroy curves start empty.
		descriptor.spriteCount = 1;
		descriptor.totalSpritesInTexture = 4;
		descriptor.createAnimationCurve = new Vector3Curve();
		descriptor.bounceAnimationCurve = new Vector3Curve();
		descriptor.destroyAnimationCurve = new Vector3Curve();
		return descriptor;
	}

	// The salon's wall behind the stations, the sky beyond the window; time of day and weather tint
	// both.
	static BackgroundManager Background()
	{
		// BackgroundManager is created with new, not added to an object. Both quads are placed at
		// the world root.
		BackgroundManager background = new BackgroundManager();
		// The wall is 48 wide and centred at x -18, so it spans x -42 to 6. It stands 2 back in z.
		Renderer wall = Quad(Child("Background", null, new Vector3(-18f, 1.5f, -2f)), new Vector2(48f, 6f));
		background.tintMaterial = wall.sharedMaterial;
		GameObject sky = Child("Sky", null, new Vector3(-18f, 3f, -8f));
		// The sky is 60 by 10 and centred at x -18, so it spans x -48 to 12. At z -8 it lies
		// farther back than the wall. Its material and MeshFilter come from its quad.
		background.skyTintMaterial = Quad(sky, new Vector2(60f, 10f)).sharedMaterial;
		background.skyMeshFilter = sky.GetComponent<MeshFilter>();
		return background;
	}

	// Four times of day by the hour they start; sunny weather, some rain, and snow only in winter.
	static TimeOfDayManager TimeOfDays(GameObject gameObject)
	{
		TimeOfDayManager manager = gameObject.AddComponent<TimeOfDayManager>();
		// The start hours are 6, 10, 18 and 21, in rising order.
		manager.timeOfDays = new[] { TimeOfDay("Morning", 6), TimeOfDay("Day", 10), TimeOfDay("Evening", 18), TimeOfDay("Night", 21) };
		// Snow has a base probability of 0. Its two season modifiers of 0.5 cover December 1–31
		// and January 1 to February 28.
		manager.weathers = new[] {
			Weather("Sunny", 1f),
			Weather("Rainy", 0.3f),
			Weather("Snowy", 0f, Season(0.5f, ProbabilityTemporalModifier.CustomDate.MonthEnum.December, 1, ProbabilityTemporalModifier.CustomDate.MonthEnum.December, 31),
				Season(0.5f, ProbabilityTemporalModifier.CustomDate.MonthEnum.January, 1, ProbabilityTemporalModifier.CustomDate.MonthEnum.February, 28)),
		};
		return manager;
	}

	static TimeOfDayContent TimeOfDay(string name, float startTime)
	{
		TimeOfDayContent content = new TimeOfDayContent();
		content.name = name;
		content.startTime = startTime;
		return content;
	}

	static WeatherContent Weather(string name, float probability, params ProbabilityTemporalModifier[] modifiers)
	{
		WeatherContent content = new WeatherContent();
		content.name = name;
		content.probability = probability;
		content.probabilityModifiers = modifiers;
		return content;
	}

	/// <summary>
	/// The modifier builder pairs a probability with a start month and day and an end month and
	/// day.
	/// </summary>
	static ProbabilityTemporalModifier Season(float probability, ProbabilityTemporalModifier.CustomDate.MonthEnum startMonth, int startDay,
		ProbabilityTemporalModifier.CustomDate.MonthEnum endMonth, int endDay)
	{
		ProbabilityTemporalModifier modifier = new ProbabilityTemporalModifier();
		modifier.probability = probability;
		modifier.startDate = new ProbabilityTemporalModifier.CustomDate { month = startMonth, day = startDay };
		modifier.endDate = new ProbabilityTemporalModifier.CustomDate { month = endMonth, day = endDay };
		return modifier;
	}

	/// <summary>
	/// TimeOfDayAsset and WeatherAsset look up their tint here by the same names TimeOfDays uses. A
	/// name missing from this table throws KeyNotFoundException.
	/// </summary>
	static readonly Dictionary<string, Color> Tints = new Dictionary<string, Color> {
		{ "Morning", new Color(1f, 0.9f, 0.8f, 1f) }, { "Day", Color.white }, { "Evening", new Color(1f, 0.7f, 0.5f, 1f) },
		{ "Night", new Color(0.3f, 0.3f, 0.6f, 1f) }, { "Sunny", Color.white }, { "Rainy", new Color(0.6f, 0.6f, 0.7f, 1f) },
		{ "Snowy", new Color(0.85f, 0.9f, 1f, 1f) },
	};

	static GameObject TimeOfDayAsset(string name)
	{
		GameObject asset = new GameObject(name);
		TimeOfDayDescriptor descriptor = asset.AddComponent<TimeOfDayDescriptor>();
		// Each time of day gets an empty sky mesh, named for example "NightSky".
		descriptor.backgroundMesh = new Mesh();
		descriptor.backgroundMesh.name = name + "Sky";
		descriptor.tintColor = Tints[name];
		// Night is the only time of day marked dark.
		descriptor.dark = name == "Night";
		return asset;
	}

	static GameObject WeatherAsset(string name)
	{
		GameObject asset = new GameObject(name);
		WeatherDescriptor descriptor = asset.AddComponent<WeatherDescriptor>();
		descriptor.tintColor = Tints[name];
		// Rainy is the only weather marked dark.
		descriptor.dark = name == "Rainy";
		return asset;
	}

	// Every curve linear from 0 to 1 over a second, but the entrance's pan (2 s, eased), the spray's and
	// the comb's.
	static AnimationCurveManager Curves(AnimationCurveManager curves)
	{
		// Reflection gives every public AnimationCurve field of the manager its own fresh linear
		// curve. The overrides below come after this loop; placed before it, they would be
		// overwritten.
		foreach (var field in typeof(AnimationCurveManager).GetFields()) {
			if (field.FieldType == typeof(AnimationCurve)) {
				field.SetValue(curves, Linear());
			}
		}
		// The entrance pan eases in and out from 0 to 1 over 2 s.
		curves.enterSalonCameraPan = AnimationCurve.EaseInOut(0f, 0f, 2f, 1f);
		// The spray colours fastest in its middle, nothing at its rim.
		curves.sprayColorAffectanceCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
		// combHairCurves is an array, not an AnimationCurve field, so the loop leaves it alone.
		// Here it gets a single linear "Straight" entry.
		AnimationCurveManager.CombHairCurve comb = new AnimationCurveManager.CombHairCurve();
		comb.name = "Straight";
		comb.curve = Linear();
		curves.combHairCurves = new[] { comb };
		return curves;
	}

	static ColorManager Colours()
	{
		ColorManager colours = new ColorManager();
		// There are two paints, Pink and Blue.
		colours.colorPaints = new[] { Paint("Pink", new Color(1f, 0.4f, 0.7f, 1f)), Paint("Blue", new Color(0.2f, 0.4f, 1f, 1f)) };
		return colours;
	}

	static ColorManager.ColorPaint Paint(string name, Color colour)
	{
		ColorManager.ColorPaint paint = new ColorManager.ColorPaint();
		paint.name = name;
		// A paint's gradient runs from its colour at the root (time 0) to white at the tip (time
		// 1).
		paint.rootToTipGradient = Gradient(colour, Color.white);
		return paint;
	}

	static HairTypeManager HairTypes(GameObject gameObject, Transform prefabs)
	{
		HairTypeManager manager = gameObject.AddComponent<HairTypeManager>();
		// One HairType is made per enum value. hairTypes[i] follows the order GetValues returns.
		System.Array values = System.Enum.GetValues(typeof(HairTypeEnum));
		manager.hairTypes = new HairType[values.Length];
		for (int i = 0; i < values.Length; i++) {
			HairType hairType = Child("HairType" + values.GetValue(i), gameObject.transform, Vector3.zero).AddComponent<HairType>();
			hairType.hairType = (HairTypeEnum)values.GetValue(i);
			// Afro cuts use AfroHairCut and Curly cuts use CurlHairCut. Every other type, Braid
			// included, uses StraightHairCut.
			hairType.hairCutEffectType = hairType.hairType == HairTypeEnum.Afro ? EffectType.AfroHairCut : hairType.hairType == HairTypeEnum.Curly ? EffectType.CurlHairCut : EffectType.StraightHairCut;
			hairType.hairFallOffCurve = Linear();
			// Curls and braids pop in and out of their type.
			hairType.popTransition = hairType.hairType == HairTypeEnum.Curly || hairType.hairType == HairTypeEnum.Braid;
			hairType.popInCurve = Linear();
			hairType.popOutCurve = Linear();
			manager.hairTypes[i] = hairType;
		}
		// The hair-cutoff template goes under prefabs with its own MeshFilter, MeshRenderer and
		// blank material.
		GameObject cutOff = Child("HairCutoff", prefabs, Vector3.zero);
		HairCutoff hairCutoff = cutOff.AddComponent<HairCutoff>();
		hairCutoff.meshFilter = cutOff.AddComponent<MeshFilter>();
		hairCutoff.rend = cutOff.AddComponent<MeshRenderer>();
		hairCutoff.rend.sharedMaterial = BlankMaterial("HairCutoff");
		manager.hairCutOffPrefab = hairCutoff;
		return manager;
	}

	// The radio's songs are the update's music list; the base game's list is there too.
	static MusicManager Music()
	{
		// MusicManager is created with new. Volume is 0.35 and crossfades take 1 s.
		MusicManager music = new MusicManager();
		music.Volume = 0.35f;
		music.CrossfadeTime = 1f;
		// The selector object is made at the world root, not under a station.
		GameObject selectorObject = new GameObject("RadioMusicSelector");
		AppContentSelector selector = selectorObject.AddComponent<AppContentSelector>();
		selector.contents = new AppContent[] {
			MusicList(selectorObject.transform, AppContentSelectorEnum.TELVELIX_HS3, ("SalonSong", 100f)),
			MusicList(selectorObject.transform, AppContentSelectorEnum.TELVELIX_HS3_UPDATE, ("SalonSongA", 120f), ("SalonSongB", 90f), ("SalonSongC", 140f)),
		};
		music.radioMusicListSelector = selector;
		return music;
	}

	static MusicListContent MusicList(Transform parent, AppContentSelectorEnum contentType, params (string name, float bpm)[] songs)
	{
		MusicListContent list = Child(contentType + "Music", parent, Vector3.zero).AddComponent<MusicListContent>();
		list.contentType = contentType;
		list.music = new RadioMusic[songs.Length];
		for (int i = 0; i < songs.Length; i++) {
			list.music[i] = new RadioMusic();
			// Each clip is 44100 × 60 = 2,646,000 samples per channel, in stereo at 44100 Hz and
			// not streamed, so it lasts 60 s. Its bpm is kept beside it, for example 120 for
			// SalonSongA.
			list.music[i].clip = AudioClip.Create(songs[i].name, 44100 * 60, 2, 44100, false);
			list.music[i].bpm = songs[i].bpm;
		}
		return list;
	}

	static AccessoryManager Accessories(GameObject gameObject, Transform spawn)
	{
		AccessoryManager accessories = gameObject.AddComponent<AccessoryManager>();
		// Disabled: Game's Tick runs its Update, once a frame.
		accessories.enabled = false;
		// accessorySounds[i] matches the i-th AccessorySoundType value in enum order.
		System.Array soundTypes = System.Enum.GetValues(typeof(AccessorySoundType));
		accessories.accessorySounds = new AccessorySounds[soundTypes.Length];
		for (int i = 0; i < soundTypes.Length; i++) {
			accessories.accessorySounds[i] = Sounds(new AccessorySounds());
			accessories.accessorySounds[i].accessorySoundType = (AccessorySoundType)soundTypes.GetValue(i);
		}
		// Hats go on the hair first, else on the head; necklaces on the neck, else the body; glasses
		// on the face; hair clips on the hair; the colliders not named follow in the character's order.
		accessories.attachingPriorities = new[] {
			Priority(AccessoryType.Hat, BodyCollider.BodyColliderType.Hair, BodyCollider.BodyColliderType.Head),
			Priority(AccessoryType.Necklace, BodyCollider.BodyColliderType.Neck, BodyCollider.BodyColliderType.Body),
			Priority(AccessoryType.Glasses, BodyCollider.BodyColliderType.Face),
			Priority(AccessoryType.HeadDecoration, BodyCollider.BodyColliderType.Hair, BodyCollider.BodyColliderType.Head),
			Priority(AccessoryType.Other, BodyCollider.BodyColliderType.Hair),
		};
		// The hair collider is a 0.45-radius sphere 1.75 above the spawn point, tagged as Hair.
		GameObject hair = Child("HairCollider", spawn, new Vector3(0f, 1.75f, 0f));
		SphereCollider collider = hair.AddComponent<SphereCollider>();
		collider.radius = 0.45f;
		accessories.hairCollider = hair.AddComponent<BodyCollider>();
		accessories.hairCollider.colliderType = BodyCollider.BodyColliderType.Hair;
		accessories.hairCollider.collider = collider;
		return accessories;
	}

	static AccessoryTypeAttachingPriority Priority(AccessoryType type, params BodyCollider.BodyColliderType[] higherToLower)
	{
		AccessoryTypeAttachingPriority priority = new AccessoryTypeAttachingPriority();
		priority.accessoryType = type;
		priority.higherToLowerPriority = higherToLower;
		return priority;
	}

	static ClothManager Clothes(GameObject gameObject, Transform prefabs)
	{
		ClothManager clothes = gameObject.AddComponent<ClothManager>();
		GameObject cloth = Child("DraggableCloth", prefabs, Vector3.zero);
		DraggableCloth draggable = cloth.AddComponent<DraggableCloth>();
		// Each cloth quad is a child of the jiggle bone, so it follows the bone's transform.
		draggable.jiggleBone = Child("JiggleBone", cloth.transform, Vector3.zero).transform;
		// Four cloth types each get a 1 × 1 quad named after the type.
		ClothType[] types = { ClothType.Sweater, ClothType.Jacket, ClothType.Dress, ClothType.Tshirt };
		draggable.clothTypeToMeshData = new ClothTypeToMeshData[types.Length];
		for (int i = 0; i < types.Length; i++) {
			draggable.clothTypeToMeshData[i] = new ClothTypeToMeshData();
			draggable.clothTypeToMeshData[i].clothType = types[i];
			draggable.clothTypeToMeshData[i].meshRenderer = new[] { Quad(Child(types[i].ToString(), draggable.jiggleBone, Vector3.zero), Vector2.one) };
		}
		clothes.draggableClothPrefab = draggable;
		// The wobbly-cloth material is a blank material.
		clothes.wooblyClothMaterial = BlankMaterial("WooblyCloth");
		return clothes;
	}

	// A pool of one particle system for each effect, in EffectType order.
	static ParticleEffectsManager ParticleEffects(GameObject gameObject, Transform prefabs)
	{
		ParticleEffectsManager effects = gameObject.AddComponent<ParticleEffectsManager>();
		System.Array values = System.Enum.GetValues(typeof(EffectType));
		// particleFx[i] matches the i-th EffectType value. Each prefab is named after its effect
		// plus "Fx".
		effects.particleFx = new ParticleFx[values.Length];
		for (int i = 0; i < values.Length; i++) {
			GameObject prefab = Child(values.GetValue(i) + "Fx", prefabs, Vector3.zero);
			ParticleSystem particles = prefab.AddComponent<ParticleSystem>();
			// Turning off playOnAwake keeps pooled copies from playing as soon as they are made.
			particles.playOnAwake = false;
			particles.startSize = 0.05f;
			effects.particleFx[i] = new ParticleFx();
			effects.particleFx[i].effectType = (EffectType)values.GetValue(i);
			effects.particleFx[i].prefab = prefab;
			// Each effect pools two systems.
			effects.particleFx[i].poolAmount = 2;
		}
		return effects;
	}

	// On the Cutting station's wall: a tap switches to the next song (or to silence); it bobs to the
	// beat, and its indicator slides along the rail to the song.
	static Radio Radio(Vector3 position)
	{
		GameObject radioObject = Child("Radio", null, position);
		// Turning 90° about y maps the radio's local z onto world x, so its 0.6-deep collider and
		// its rail run along the wall.
		radioObject.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		Radio radio = Sounds(radioObject.AddComponent<Radio>());
		// The indicator slides with an ease-in-out over 0.5 s.
		radio.trackIndicatorCurve = AnimationCurve.EaseInOut(0f, 0f, 0.5f, 1f);
		radio.trackIndicatorBeatCurve = Linear();
		// The touch area is a 0.3 × 0.4 × 0.6 box.
		Set(radio, "_touchCollider", Box(radioObject, new Vector3(0.3f, 0.4f, 0.6f)));
		Set(radio, "_animation", Animation(radioObject, ("upBeat", 0.5f, WrapMode.Once), ("downBeat", 0.5f, WrapMode.Once), ("switch", 0.4f, WrapMode.Once)));
		// The rail box is 0.5 long in local z and centred at 0, so it runs from -0.25 to 0.25. The
		// indicator starts at z 0.25, the rail's end, 0.1 up like the rail.
		GameObject indicator = Child("TrackIndicator", radioObject.transform, new Vector3(0f, 0.1f, 0.25f));
		Set(radio, "_trackIndicatorRenderer", Quad(indicator, new Vector2(0.05f, 0.1f)));
		Set(radio, "_trackRailCollider", Box(Child("TrackRail", radioObject.transform, new Vector3(0f, 0.1f, 0f)), new Vector3(0.1f, 0.05f, 0.5f)));
		return radio;
	}

	// The wall clock's hands turn about their x axis.
	static Clock Clock(Vector3 position)
	{
		GameObject clockObject = Child("Clock", null, position);
		// The clock uses the same 90° turn about y as the radio.
		clockObject.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		Clock clock = clockObject.AddComponent<Clock>();
		// The hands are quads of growing length: 0.15 for hours, 0.22 for minutes and 0.25 for
		// seconds.
		clock.hoursTrans = Quad(Child("Hours", clockObject.transform, Vector3.zero), new Vector2(0.03f, 0.15f)).transform;
		clock.minutesTrans = Quad(Child("Minutes", clockObject.transform, Vector3.zero), new Vector2(0.02f, 0.22f)).transform;
		clock.secondsTrans = Quad(Child("Seconds", clockObject.transform, Vector3.zero), new Vector2(0.01f, 0.25f)).transform;
		// Each second hand step eases over 0.3 s, and each minute hand step over 1 s.
		clock.secondsCurve = AnimationCurve.EaseInOut(0f, 0f, 0.3f, 1f);
		clock.minutesCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
		return clock;
	}

	// The street beyond the window: two lanes, one each way, along the whole row of stations.
	static CarManager Cars(Transform prefabs)
	{
		CarManager cars = new GameObject("Cars").AddComponent<CarManager>();
		// LaneLeft runs from x 12 to -50 at z -7. LaneRight runs back from -50 to 12 at z -9.
		cars.carLanes = new[] {
			Lane(cars.transform, "LaneLeft", new Vector3(12f, 0.3f, -7f), new Vector3(-50f, 0.3f, -7f)),
			Lane(cars.transform, "LaneRight", new Vector3(-50f, 0.3f, -9f), new Vector3(12f, 0.3f, -9f)),
		};
		// Cars have two speed curves: a flat 1 over 2 s, and an ease from 0.8 to 1.2 over 3 s.
		cars.carVelocityCurves = new[] { AnimationCurve.Linear(0f, 1f, 2f, 1f), AnimationCurve.EaseInOut(0f, 0.8f, 3f, 1.2f) };
		// Each lane holds two cars.
		cars.carsPerLane = 2;

		GameObject carObject = Child("Car", prefabs, Vector3.zero);
		Car car = carObject.AddComponent<Car>();
		// The chassis sits 0.3 up and carries the mesh, the material and the headlights.
		car.chasisTransform = Child("Chasis", carObject.transform, new Vector3(0f, 0.3f, 0f)).transform;
		car.meshFilter = car.chasisTransform.gameObject.AddComponent<MeshFilter>();
		car.chasisTransform.gameObject.AddComponent<MeshRenderer>().sharedMaterial = BlankMaterial("Car");
		// The car has two empty meshes, named Hatchback and Van.
		car.carMeshes = new[] { new Mesh(), new Mesh() };
		car.carMeshes[0].name = "Hatchback";
		car.carMeshes[1].name = "Van";
		// The headlights sit at the chassis front (x 0.8), 0.3 to either side in z.
		car.lightGameObjects = new[] { Child("HeadLightLeft", car.chasisTransform, new Vector3(0.8f, 0f, 0.3f)), Child("HeadLightRight", car.chasisTransform, new Vector3(0.8f, 0f, -0.3f)) };
		// The car bobs by up to 0.02 over 1 s.
		car.bobbingCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 0.02f);
		car.tyuvalue = 10f;
		car.carSound = Loop("CarEngine", 2f);
		car.wheels = carObject.AddComponent<AnimatedWheels>();
		// The wheels sit 0.6 front and back of the chassis centre.
		car.wheels.wheels = new[] { Wheel(car.chasisTransform, "Front", 0.6f), Wheel(car.chasisTransform, "Back", -0.6f) };
		cars.carPrefab = car;
		return cars;
	}

	static CarLane Lane(Transform parent, string name, Vector3 from, Vector3 to)
	{
		GameObject laneObject = Child(name, parent, Vector3.zero);
		PlaygroundSpline spline = laneObject.AddComponent<PlaygroundSpline>();
		// The spline gets four control points at thirds of the straight line. For LaneLeft the x
		// values are 12, -8.67, -29.33 and -50.
		spline.ctrlPoints = new List<Vector3> { from, Vector3.Lerp(from, to, 1f / 3f), Vector3.Lerp(from, to, 2f / 3f), to };
		CarLane lane = new CarLane();
		lane.curves = new[] { spline };
		// The scale transform sits at the lane's start point and is scaled to 0.8.
		lane.carScaleTransform = Child(name + "CarScale", laneObject.transform, from).transform;
		lane.carScaleTransform.localScale = Vector3.one * 0.8f;
		return lane;
	}

	static CarWheel Wheel(Transform chasis, string name, float x)
	{
		CarWheel wheel = new CarWheel();
		// A wheel's pivot and its wheel sit at the same spot, 0.2 below the chassis and at the
		// given x.
		wheel.pivot = Child(name + "WheelPivot", chasis, new Vector3(x, -0.2f, 0f)).transform;
		wheel.wheel = Child(name + "Wheel", chasis, new Vector3(x, -0.2f, 0f)).transform;
		return wheel;
	}

	// The box of the Accessories station's AccessoriesPlacer or ClothChanger button, its slots beside
	// the character there (the header gives where): the accessories or the clothes of the update's
	// list, prefabs under the inactive holder on the Accessory layer; the base game's list holds the
	// first only.
	static ToolItemsBox ItemsBox(GameObject toolObject, bool clothes, Transform prefabs)
	{
		// The world x is minus StationSpacing times the Accessories entry's index in Stations.
		// Index 3, for example, gives -3·StationSpacing. If no entry matches, FindIndex returns -1
		// and x becomes +StationSpacing.
		toolObject.transform.position = new Vector3(-StationSpacing * System.Array.FindIndex(Stations, s => s.station == StationType.Accessories), 0f, 0f);
		ToolItemsBox box = toolObject.AddComponent<ToolItemsBox>();
		// Clothes are a Jacket and a Dress. Accessories are Hat, Glasses, HairClip (type Other)
		// and Necklace.
		Accessory[] items = clothes ? new Accessory[] { Cloth("Jacket", ClothType.Jacket, prefabs), Cloth("Dress", ClothType.Dress, prefabs) } : new[] {
			Accessory<Accessory>("Hat", AccessoryType.Hat, AccessorySoundType.HatSounds, new Vector2(0.5f, 0.3f), prefabs),
			Accessory<Accessory>("Glasses", AccessoryType.Glasses, AccessorySoundType.GlassesSounds, new Vector2(0.4f, 0.15f), prefabs),
			Accessory<Accessory>("HairClip", AccessoryType.Other, AccessorySoundType.SmallMetallicSounds, new Vector2(0.2f, 0.1f), prefabs),
			Accessory<Accessory>("Necklace", AccessoryType.Necklace, AccessorySoundType.SmallMetallicSounds, new Vector2(0.3f, 0.2f), prefabs),
		};
		// Clothing uses two slots at height 0.37, one on each side at x ±1.7. Accessories use
		// four: two per side, at heights 1.55 and 0.96.
		Vector3[] slots = clothes ? new[] { new Vector3(1.7f, 0.37f, 1f), new Vector3(-1.7f, 0.37f, 1f) }
			: new[] { new Vector3(1.7f, 1.55f, 1f), new Vector3(1.7f, 0.96f, 1f), new Vector3(-1.7f, 1.55f, 1f), new Vector3(-1.7f, 0.96f, 1f) };
		// Each slot is a "Slot" child of the tool object at its listed local position.
		box.slots = System.Array.ConvertAll(slots, slot => Child("Slot", toolObject.transform, slot).transform);
		box.accessoriesSelector = Child("ItemsSelector", toolObject.transform, Vector3.zero).AddComponent<AppContentSelector>();
		// The base list gets only items[0], the Hat or the Jacket. The update's list gets every
		// item.
		box.accessoriesSelector.contents = new AppContent[] { ItemsList(box.accessoriesSelector.transform, AppContentSelectorEnum.TELVELIX_HS3, items[0]),
			ItemsList(box.accessoriesSelector.transform, AppContentSelectorEnum.TELVELIX_HS3_UPDATE, items) };
		return box;
	}

	static AccessoriesListContent ItemsList(Transform parent, AppContentSelectorEnum contentType, params Accessory[] accessories)
	{
		// The list object is named after the content type plus "Items".
		AccessoriesListContent list = Child(contentType + "Items", parent, Vector3.zero).AddComponent<AccessoriesListContent>();
		list.contentType = contentType;
		list.accessories = accessories;
		return list;
	}

	/// <summary>
	/// The generic type lets Cloth reuse this builder for ClothAccessory.
	/// </summary>
	static T Accessory<T>(string name, AccessoryType type, AccessorySoundType soundType, Vector2 size, Transform prefabs) where T : Accessory
	{
		GameObject accessoryObject = Child(name, prefabs, Vector3.zero);
		// The accessory goes on the layer named "Accessory".
		accessoryObject.layer = LayerMask.NameToLayer("Accessory");
		Quad(accessoryObject, size);
		// The quad and the box share the given size, and the box is 0.05 deep. For the Hat that
		// makes a 0.5 × 0.3 quad and a 0.5 × 0.3 × 0.05 box.
		Box(accessoryObject, new Vector3(size.x, size.y, 0.05f));
		T accessory = accessoryObject.AddComponent<T>();
		accessory.accessoryType = type;
		accessory.accessorySoundType = soundType;
		return accessory;
	}

	static ClothAccessory Cloth(string name, ClothType type, Transform prefabs)
	{
		// Every cloth is a 0.5 square of type Clothing that uses the clothing sounds.
		ClothAccessory cloth = Accessory<ClothAccessory>(name, AccessoryType.Clothing, AccessorySoundType.ClothingSounds, new Vector2(0.5f, 0.5f), prefabs);
		cloth.clothType = type;
		// Each cloth gets its own blank material named after it, with a 4 × 4 blank texture.
		cloth.clothMaterial = BlankMaterial(name);
		cloth.clothMaterial.mainTexture = new Texture2D(4, 4);
		return cloth;
	}
}
