using System.Collections.Generic;
using System.Runtime.CompilerServices;
using PlaygroundSplines;
using UnityEngine;

// The character prefab: a Character wired as the prefab would be, with blank placeholder meshes,
// materials, clips and sounds. About 2 units tall at scale 1, feet at its origin:
//   Name [Character, PrefabHairs]
//     Model [Animation: a clip for each reaction the code plays by name]   characterGameObject
//       Root                                                             characterAnimation.root
//         Body [BoxCollider, BodyCollider]   bodyCollider, the clothes' drop area
//           Sweater, Jacket, Dress, Tshirt [MeshRenderer]   the worn cloth, one per ClothType
//         Neck [BoxCollider, BodyCollider]
//         Ears
//         HeadTranslation                                                headTranslation
//           Head [SphereCollider, BodyCollider]   headCollider, hatCollider, hairCenterTrans
//             HeadHair [HairRoots, PlaygroundSpline]   8 strands over the top of the head
//             Face [BoxCollider, BodyCollider]   faceCollider
//               LeftEye, RightEye, Tongue
//               Beard [HairRoots, PlaygroundSpline]   5 strands along the chin
//     Hair [SkinnedMeshRenderer, HairRenderer]
// Prefabs are kept under an inactive holder that survives level loads, as prefab assets would be:
// an Instantiate of one is a live character.
public static class CharacterBuilder
{
	// The reactions the animation system looks up, each with its clip's length in seconds and
	// whether it loops.
	static readonly (CharacterReactionType reaction, string clip, float length, bool loop)[] Clips = {
		(CharacterReactionType.IdleLoop, "idle", 3f, true),
		(CharacterReactionType.IdleLoop, "idle_sway", 4f, true),
		(CharacterReactionType.IdleBreakup, "idle_breakup", 2f, false),
		(CharacterReactionType.ReactionSmallStart, "reaction_small_start", 0.5f, false),
		(CharacterReactionType.ReactionSmallIdle, "reaction_small_idle", 1f, true),
		(CharacterReactionType.ReactionSmallEnd, "reaction_small_end", 0.4f, false),
		(CharacterReactionType.ReactionBigStart, "reaction_big_start", 0.6f, false),
		(CharacterReactionType.ReactionBigIdle, "reaction_big_idle", 1f, true),
		(CharacterReactionType.ReactionBigEnd, "reaction_big_end", 0.5f, false),
		(CharacterReactionType.BlowdryLoop, "blowdry_loop", 2f, true),
		(CharacterReactionType.FacesprayStart, "facespray_start", 0.5f, false),
		(CharacterReactionType.FacesprayLoop, "facespray_loop", 1.5f, true),
		(CharacterReactionType.ShowerStart, "shower_start", 0.5f, false),
		(CharacterReactionType.ShowerLoop, "shower_loop", 2f, true),
		(CharacterReactionType.StyleStart, "style_start", 1f, false),
		(CharacterReactionType.Enter, "enter", 2.5f, false),
		(CharacterReactionType.CharacterSelect, "character_select", 1.5f, false),
		(CharacterReactionType.ChairMoveLeft, "lean_left", 1f, false),
		(CharacterReactionType.ChairMoveRight, "lean_right", 1f, false),
		(CharacterReactionType.BeardClippingStart, "beard_start", 0.5f, false),
		(CharacterReactionType.BeardClippingLoop, "beard_loop", 2f, true),
		(CharacterReactionType.BeardClippingEnd, "beard_end", 0.5f, false),
		(CharacterReactionType.ReactionBeardClipping, "beard_reaction", 1f, false),
		(CharacterReactionType.BeardGrowingStart, "beard_growing_start", 0.5f, false),
		(CharacterReactionType.BeardGrowingLoop, "beard_growing_loop", 2f, true),
		(CharacterReactionType.HairGrowingStart, "hair_growing_start", 0.5f, false),
		(CharacterReactionType.HairGrowingLoop, "hair_growing_loop", 2f, true),
		(CharacterReactionType.TowelLoop, "towel_loop", 2f, true),
		(CharacterReactionType.PropsPoseStart, "props_start", 0.5f, false),
		(CharacterReactionType.PropsPoseLoop, "props_loop", 2f, true),
		(CharacterReactionType.PropsPoseEnd, "props_end", 0.5f, false),
		(CharacterReactionType.PropsPoseReaction, "props_reaction", 1f, false),
	};

	// The reactions the voice speaks for.
	static readonly CharacterReactionType[] VoicedReactions = {
		CharacterReactionType.Enter, CharacterReactionType.CharacterSelect, CharacterReactionType.IdleBreakup,
		CharacterReactionType.StyleStart, CharacterReactionType.ReactionSmallStart, CharacterReactionType.ReactionBigStart,
	};

	const int PhotoFaceCount = 3;

	static GameObject _holder;
	static readonly Dictionary<string, Character> _prefabs = new Dictionary<string, Character>();
	static readonly Dictionary<string, CharacterVariationsToLoad> _menuCharacters = new Dictionary<string, CharacterVariationsToLoad>();

	/// <summary>
	/// The character prefab of that name, built on first use (again after Host.Reset). It carries
	/// its first hair variation and a voice.
	/// </summary>
	public static Character Prefab(string name)
	{
		Character prefab;
		if (Holder() && _prefabs.TryGetValue(name, out prefab)) {
			return prefab;
		}
		prefab = Build(name, _holder.transform).GetComponent<Character>();
		prefab.hairVariation = HairVariation(prefab, name + "Hair", new Color32(110, 70, 40, 255), new Color32(190, 140, 90, 255), Cloth(name + "Sweater", ClothType.Sweater));
		prefab.voiceVariation = Voice(name + "Voice", CharacterEmotionType.typeA);
		_prefabs[name] = prefab;
		return prefab;
	}

	/// <summary>
	/// A menu card entry: the prefab with two hair variations (the second recoloured, in another
	/// cloth), one animation variation and a voice for it. Made once, as the prefab.
	/// </summary>
	public static CharacterVariationsToLoad MenuCharacter(string name)
	{
		Character prefab = Prefab(name);
		CharacterVariationsToLoad entry;
		if (_menuCharacters.TryGetValue(name, out entry)) {
			return entry;
		}
		CharacterVariations variations = new CharacterVariations();
		variations.hairVariations = new[] {
			prefab.hairVariation,
			HairVariation(prefab, name + "HairDyed", new Color32(200, 40, 120, 255), new Color32(250, 160, 200, 255), Cloth(name + "Tshirt", ClothType.Tshirt)),
		};

		CharacterAnimationVariation animationVariation = ScriptableObject.CreateInstance<CharacterAnimationVariation>();
		animationVariation.name = name + "Animations";
		animationVariation.characterEmotionType = CharacterEmotionType.typeA;
		CharacterAnimationReplacer replacer = new CharacterAnimationReplacer();
		replacer.reactionToReplace = CharacterReactionType.IdleLoop;
		replacer.animationClip = new List<AnimationClip> { prefab.characterGameObject.GetComponent<Animation>().GetClip("idle_happy") };
		animationVariation.animationReplacers = new[] { replacer };
		variations.animationVariations = new[] { animationVariation };

		CharacterVoiceSet voiceSet = new CharacterVoiceSet();
		voiceSet.emotionType = CharacterEmotionType.typeA;
		voiceSet.voices = new[] { prefab.voiceVariation };
		variations.voiceVariations = new CharacterVoiceVariations();
		variations.voiceVariations.voiceSets = new[] { voiceSet };

		entry = new CharacterVariationsToLoad();
		entry.characterPrefab = prefab;
		entry.characterVariations = variations;
		_menuCharacters[name] = entry;
		return entry;
	}

	/// <summary>
	/// Builds a character under the parent (none: the scene). Its hair roots are generated, and its
	/// voice and variations are left for the caller to set.
	/// </summary>
	public static GameObject Build(string name, Transform parent = null)
	{
		GameObject root = Child(name, parent, Vector3.zero);
		Character character = root.AddComponent<Character>();
		root.AddComponent<PrefabHairs>();
		character.polaroidOffset = new Vector3(0f, -1f, 0f);

		GameObject model = Child("Model", root.transform, Vector3.zero);
		character.characterGameObject = model;
		Transform skeleton = Child("Root", model.transform, Vector3.zero).transform;
		GameObject body = Child("Body", skeleton, new Vector3(0f, 0.7f, 0f));
		GameObject neck = Child("Neck", skeleton, new Vector3(0f, 1.15f, 0f));
		Transform ears = Child("Ears", skeleton, new Vector3(0f, 1.5f, 0f)).transform;
		Transform headTranslation = Child("HeadTranslation", skeleton, new Vector3(0f, 1.5f, 0f)).transform;
		GameObject head = Child("Head", headTranslation, Vector3.zero);
		GameObject face = Child("Face", head.transform, new Vector3(0f, -0.05f, 0.3f));
		Transform leftEye = Child("LeftEye", face.transform, new Vector3(-0.12f, 0.1f, 0f)).transform;
		Transform rightEye = Child("RightEye", face.transform, new Vector3(0.12f, 0.1f, 0f)).transform;
		Transform tongue = Child("Tongue", face.transform, new Vector3(0f, -0.15f, 0f)).transform;

		// Colliders
		BoxCollider bodyCollider = Box(body, new Vector3(0.8f, 1f, 0.4f));
		BoxCollider neckCollider = Box(neck, new Vector3(0.25f, 0.2f, 0.25f));
		SphereCollider headCollider = head.AddComponent<SphereCollider>();
		headCollider.radius = 0.35f;
		BoxCollider faceCollider = Box(face, new Vector3(0.5f, 0.45f, 0.1f));
		character.headCollider = headCollider;
		CharacterAccessories accessories = character.characterAccessories;
		accessories.hatCollider = headCollider;
		accessories.neckCollider = neckCollider;
		accessories.faceCollider = faceCollider;
		accessories.bodyCollider = bodyCollider;
		accessories.bodyColliders = new[] {
			BodyPart(head, headCollider, BodyCollider.BodyColliderType.Head),
			BodyPart(face, faceCollider, BodyCollider.BodyColliderType.Face),
			BodyPart(neck, neckCollider, BodyCollider.BodyColliderType.Neck),
			BodyPart(body, bodyCollider, BodyCollider.BodyColliderType.Body),
		};

		// Clothes: a blank mesh on the body for each cloth type.
		character.characterClothes = new CharacterClothes();
		character.characterClothes.dropArea = bodyCollider;
		ClothType[] clothTypes = { ClothType.Sweater, ClothType.Jacket, ClothType.Dress, ClothType.Tshirt };
		character.characterClothes.bodyMeshes = new ClothTypeToMeshData[clothTypes.Length];
		for (int i = 0; i < clothTypes.Length; i++) {
			GameObject clothMesh = Child(clothTypes[i].ToString(), body.transform, Vector3.zero);
			clothMesh.AddComponent<MeshFilter>().sharedMesh = new Mesh();
			ClothTypeToMeshData meshData = new ClothTypeToMeshData();
			meshData.clothType = clothTypes[i];
			meshData.meshRenderer = new[] { clothMesh.AddComponent<MeshRenderer>() };
			character.characterClothes.bodyMeshes[i] = meshData;
		}

		// Animation
		Animation animation = model.AddComponent<Animation>();
		CharacterAnimationSystem animationSystem = new CharacterAnimationSystem();
		animationSystem.root = skeleton;
		animationSystem.leftEye = leftEye;
		animationSystem.rightEye = rightEye;
		animationSystem.ears = ears;
		animationSystem.face = face.transform;
		animationSystem.headTranslation = headTranslation;
		animationSystem.toungeTransforms = new[] { tongue };
		animationSystem.animationEvents = new List<CharacterAnimationEvent>();
		foreach (var entry in Clips) {
			CharacterAnimationEvent animationEvent = new CharacterAnimationEvent();
			animationEvent.reactionType = entry.reaction;
			animationEvent.animationClip = AddClip(animation, entry.clip, entry.length, entry.loop ? WrapMode.Loop : WrapMode.Once);
			animationSystem.animationEvents.Add(animationEvent);
		}
		// The animation variations' idle.
		AddClip(animation, "idle_happy", 3f, WrapMode.Loop);
		animationSystem.photoFaces = new CharacterPhotoFaces();
		animationSystem.photoFaces.photoFaces = new CharacterPhotoFaces.PhotoFace[PhotoFaceCount];
		for (int i = 0; i < PhotoFaceCount; i++) {
			CharacterPhotoFaces.PhotoFace photoFace = new CharacterPhotoFaces.PhotoFace();
			photoFace.transition = AddClip(animation, "photo_face_" + (i + 1), 0.5f, WrapMode.Once);
			photoFace.idle = AddClip(animation, "photo_face_" + (i + 1) + "_idle", 1.5f, WrapMode.Loop);
			animationSystem.photoFaces.photoFaces[i] = photoFace;
		}
		character.characterAnimation = animationSystem;

		// Hair: head hair and a beard, drawn by one renderer.
		HairInfo hairBase = HairBase();
		// The second point leans in, so the first root's tangent is not parallel to rootUp.
		HairRoots(head.transform, "HeadHair", hairBase, HairLocationEnum.Head, 8, 0.6f,
			new Vector3(-0.35f, 0f, 0f), new Vector3(-0.3f, 0.45f, 0f), new Vector3(0.35f, 0.45f, 0f), new Vector3(0.35f, 0f, 0f));
		HairRoots(face.transform, "Beard", hairBase, HairLocationEnum.Beard, 5, 0.15f,
			new Vector3(-0.2f, -0.1f, 0f), new Vector3(-0.1f, -0.25f, 0f), new Vector3(0.1f, -0.25f, 0f), new Vector3(0.2f, -0.1f, 0f));
		GameObject hair = Child("Hair", root.transform, Vector3.zero);
		SkinnedMeshRenderer skinnedMesh = hair.AddComponent<SkinnedMeshRenderer>();
		HairRenderer hairRenderer = hair.AddComponent<HairRenderer>();
		hairRenderer.skinnedMesh = skinnedMesh;
		hairRenderer.hairShadowColor = new Color(0.2f, 0.1f, 0.05f, 1f);
		character.characterHairs.hairRenderer = hairRenderer;
		character.characterHairs.hairCenterTrans = head.transform;

		return root;
	}

	// The strands a prefab carries: an instance has them from its Awake on, before its Start sets
	// up the hair.
	class PrefabHairs : MonoBehaviour
	{
		void Awake()
		{
			Character character = GetComponent<Character>();
			character.characterHairs.InstallHairs(character);
		}
	}

	/// <summary>
	/// A sound effect with one silent clip of the given length.
	/// </summary>
	public static SAEffect Sound(string name, float length)
	{
		return SceneParts.Sound<SAEffect>(name, length);
	}

	// A voice: a line for each voiced reaction, one for each photo pose, and the entrance's
	// footsteps, jump, landing and sitting down within the 2.5 s entrance.
	static CharacterVoice Voice(string name, CharacterEmotionType emotionType)
	{
		CharacterVoice voice = ScriptableObject.CreateInstance<CharacterVoice>();
		voice.name = name;
		voice.characterEmotionType = emotionType;
		voice.audioEvents = new CharacterAudioEvent[VoicedReactions.Length];
		for (int i = 0; i < VoicedReactions.Length; i++) {
			voice.audioEvents[i] = new CharacterAudioEvent();
			voice.audioEvents[i].reactionType = VoicedReactions[i];
			voice.audioEvents[i].audio = Sound(name + VoicedReactions[i], 1f);
		}
		voice.photoPoseVoices = new CharacterPhotoPoseVoices();
		voice.photoPoseVoices.voices = new CharacterPhotoPoseVoice.PhotoPoseVoice[PhotoFaceCount];
		for (int i = 0; i < PhotoFaceCount; i++) {
			voice.photoPoseVoices.voices[i] = new CharacterPhotoPoseVoice.PhotoPoseVoice();
			voice.photoPoseVoices.voices[i].poseIndex = i + 1;
			voice.photoPoseVoices.voices[i].voice = Sound(name + "Pose" + (i + 1), 1f);
		}
		voice.entrySoundEffects = new CharacterTimedSoundEffects();
		voice.entrySoundEffects.effects = new[] {
			Timed(TimedSoundEffectType.Footstep, 0.2f),
			Timed(TimedSoundEffectType.Footstep, 0.6f),
			Timed(TimedSoundEffectType.Footstep, 1f),
			Timed(TimedSoundEffectType.Jump, 1.3f),
			Timed(TimedSoundEffectType.Land, 1.7f),
			Timed(TimedSoundEffectType.Sit, 2.1f),
		};
		return voice;
	}

	static TimedSoundEffect Timed(TimedSoundEffectType type, float time)
	{
		TimedSoundEffect effect = new TimedSoundEffect();
		effect.type = type;
		effect.time = time;
		return effect;
	}

	// A hair variation: every strand of the prefab straight at its full length, coloured from root
	// to tip, in the given cloth. Strands follow the order CharacterHairs.SetupHair gives them.
	static SerializedCharacter HairVariation(Character prefab, string name, Color32 rootColor, Color32 tipColor, ClothAccessory cloth)
	{
		List<SerializedHairStrand> strands = new List<SerializedHairStrand>();
		int points = SharedGameState.numberOfPointsPerHair;
		foreach (HairRoots rootGroup in prefab.GetComponentsInChildren<HairRoots>(true)) {
			for (int i = 0; i < rootGroup.hairRoots.Length; i++) {
				// Made as Unity makes a loaded asset's: without running its constructor.
				SerializedHairStrand strand = (SerializedHairStrand)RuntimeHelpers.GetUninitializedObject(typeof(SerializedHairStrand));
				strand.length = rootGroup.maxLength;
				// Hair's rest shape: hairPointsCount (4) points up the strand's y from the root.
				strand.pointPositions = new Vector2[4];
				for (int j = 0; j < strand.pointPositions.Length; j++) {
					strand.pointPositions[j] = new Vector2(0f, j / 4f * strand.length);
				}
				strand.hairType = HairTypeEnum.Straight;
				strand.prevHairType = HairTypeEnum.Straight;
				strand.hairColor = new HairColor();
				strand.hairColor.rootColor = rootColor;
				strand.hairColor.meshColors = new Color32[points * 2];
				for (int j = 0; j < points; j++) {
					strand.hairColor.meshColors[j * 2] = strand.hairColor.meshColors[j * 2 + 1] = Color32.Lerp(rootColor, tipColor, j / (points - 1f));
				}
				strands.Add(strand);
			}
		}
		SerializedCharacter variation = ScriptableObject.CreateInstance<SerializedCharacter>();
		variation.name = name;
		variation.hairs = strands.ToArray();
		variation.cloth = new[] { cloth };
		variation.polaroidColorTop = rootColor;
		variation.polaroidColorBottom = tipColor;
		return variation;
	}

	// A cloth prefab, drawn with a blank material of its name.
	static ClothAccessory Cloth(string name, ClothType clothType)
	{
		GameObject clothObject = Child(name, _holder.transform, Vector3.zero);
		Box(clothObject, new Vector3(0.5f, 0.5f, 0.1f));
		ClothAccessory cloth = clothObject.AddComponent<ClothAccessory>();
		cloth.accessoryType = AccessoryType.Clothing;
		cloth.accessorySoundType = AccessorySoundType.ClothingSounds;
		cloth.clothType = clothType;
		cloth.clothMaterial = new Material(Shader.Find("Unlit/Texture"));
		cloth.clothMaterial.name = name;
		cloth.clothMaterial.mainTexture = new Texture2D(4, 4);
		return cloth;
	}

	// The root every strand is made from, a prefab under the holder.
	static HairInfo HairBase()
	{
		Holder();
		Transform existing = _holder.transform.Find("HairRootPlacer");
		if (existing != null) {
			return existing.GetComponent<HairInfo>();
		}
		return Child("HairRootPlacer", _holder.transform, Vector3.zero).AddComponent<HairInfo>();
	}

	// Roots spread along one Bezier curve through the four points, in the parent's space.
	static void HairRoots(Transform parent, string name, HairInfo hairBase, HairLocationEnum location, int rootAmount, float maxLength,
		Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
	{
		GameObject rootsObject = Child(name, parent, Vector3.zero);
		PlaygroundSpline spline = rootsObject.AddComponent<PlaygroundSpline>();
		spline.ctrlPoints = new List<Vector3> { p0, p1, p2, p3 };
		HairRoots roots = rootsObject.AddComponent<HairRoots>();
		roots.spline = spline;
		roots.hairBasePrefab = hairBase;
		roots.rootModifier = new RootModifier();
		roots.hairLocation = location;
		roots.rootColor = new Color32(110, 70, 40, 255);
		roots.rootToTipGradient = new Gradient();
		roots.rootToTipGradient.SetKeys(
			new[] { new GradientColorKey(new Color32(110, 70, 40, 255), 0f), new GradientColorKey(new Color32(190, 140, 90, 255), 1f) },
			new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
		roots.rootAmount = rootAmount;
		roots.maxLength = maxLength;
		roots.GenerateHairRoots();
	}

	static BodyCollider BodyPart(GameObject gameObject, Collider collider, BodyCollider.BodyColliderType type)
	{
		BodyCollider bodyCollider = gameObject.AddComponent<BodyCollider>();
		bodyCollider.colliderType = type;
		bodyCollider.collider = collider;
		return bodyCollider;
	}

	// True while the holder of this world is there; else makes a new one and forgets the old
	// prefabs.
	static bool Holder()
	{
		if (_holder != null) {
			return true;
		}
		_holder = new GameObject("CharacterPrefabs");
		_holder.SetActive(false);
		Object.DontDestroyOnLoad(_holder);
		_prefabs.Clear();
		_menuCharacters.Clear();
		return false;
	}
}
