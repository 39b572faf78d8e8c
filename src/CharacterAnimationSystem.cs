/*
 * Drives a character's legacy Unity Animation component: it groups clips and voice effects by
 * reaction type, picks and queues clips in answer to tools, expressions, beard and props stations
 * and photo poses, and each frame layers lean, touch-following distortion and idle breakups on top
 * of the pose. Initialize must run first, because it builds the distorters and then calls
 * RefreshReactions, which fills the clip caches and restarts those distorters.
 * LateUpdateAfterAnimation runs per frame and writes root, tongue and distorted transforms over
 * the pose already in them. Most public entry points share currentLoopType, _lastTimeReacted and
 * the beard, props and photo mode flags, and return early while isEntering is true. In the salon
 * the entry phase starts only when PlayEnter is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CharacterAnimationSystem
{
	/// <summary>
	/// When true, each Play and CrossFade wrapper logs the clip name; Initialize switches it on in
	/// the salon while CharacterManager.IsDebugLoadingCharacter is set.
	/// </summary>
	public bool debugAnimationNames;

	/// <summary>
	/// Shifted sideways by the lean in LateUpdateAfterAnimation, which also restores it each frame
	/// so the offset does not pile up.
	/// </summary>
	public Transform root;

	/// <summary>
	/// The eyes, face and headTranslation are the targets of the position and rotation distorters
	/// built in Initialize.
	/// </summary>
	public Transform leftEye;

	public Transform rightEye;

	/// <summary>
	/// Passed as the second transform to the head position distorter alongside headTranslation.
	/// </summary>
	public Transform ears;

	public Transform face;

	public Transform headTranslation;

	/// <summary>
	/// RefreshReactions groups these by reactionType. Several entries with the same type form a
	/// pool from which one clip is picked at random.
	/// </summary>
	public List<CharacterAnimationEvent> animationEvents;

	/// <summary>
	/// Supplies the photo pose transitions, idles and voices; RefreshReactions writes per-pose
	/// voices into its entries.
	/// </summary>
	public CharacterPhotoFaces photoFaces;

	/// <summary>
	/// Holds the value computed by the last LateUpdateAfterAnimation. It starts true, so the
	/// guarded entry points do nothing until the first frame update clears it.
	/// </summary>
	public bool isEntering
	{
		get
		{
			return this._isEntering;
		}
	}

	public void Initialize(Character character)
	{
		// A Game singleton marks the salon; this flag decides entry timing, whether lean is
		// applied and which manager supplies touches.
		this._isSalon = (RootBehaviour<Game>.Instance != null);
		this._character = character;
		this._characterGameObject = this._character.characterGameObject;
		this._animation = this._characterGameObject.GetComponent<Animation>();
		// Distorters, reaction tables and tongue rest positions are only built in play mode, so
		// outside it reactions stays null.
		if (Application.isPlaying)
		{
			if (this._isSalon && CharacterManager.IsDebugLoadingCharacter)
			{
				this.debugAnimationNames = true;
			}
			// Offsets scale with the character's x scale, so a character at localScale.x 2 gets an
			// eye offset of 0.04 instead of 0.02. Each part has a plain limit and a separate
			// inverted limit, passed as different constructor arguments.
			float x = character.transform.localScale.x;
			float eyeInvertedMaxOffset = 0.02f * x;
			float faceInvertedMaxOffset = 0.035f * x;
			float headInvertedMaxOffset = 0.05f * x;
			float eyeMaxOffset = 0.02f * x;
			float faceMaxOffset = 0.02f * x;
			float headMaxOffset = 0.03f * x;
			float headMaxTurn = 0.03f * x;
			// The eyes use kAnimationGroupAlways, while face and head use kAnimationGroupBlowDry;
			// the head position distorter also takes ears.
			this._positionAnimationDistorters.Add(new DistortAnimationPosition(this.leftEye, null, 0.4f, eyeMaxOffset, 0.8f, AnimationGroup.kAnimationGroupAlways, eyeInvertedMaxOffset));
			this._positionAnimationDistorters.Add(new DistortAnimationPosition(this.rightEye, null, 0.4f, eyeMaxOffset, 0.8f, AnimationGroup.kAnimationGroupAlways, eyeInvertedMaxOffset));
			this._positionAnimationDistorters.Add(new DistortAnimationPosition(this.face, null, 0.1f, faceMaxOffset, 0.95f, AnimationGroup.kAnimationGroupBlowDry, faceInvertedMaxOffset));
			this._positionAnimationDistorters.Add(new DistortAnimationPosition(this.headTranslation, this.ears, 0.2f, headMaxOffset, 0.95f, AnimationGroup.kAnimationGroupBlowDry, headInvertedMaxOffset));
			this._rotationAnimationDistorters.Add(new DistortAnimationRotation(this.headTranslation, 0.1f, headMaxTurn, 0.95f, AnimationGroup.kAnimationGroupBlowDry));
			// Must come after the distorters are added, because RefreshReactions ends by
			// restarting every distorter in both lists.
			this.RefreshReactions();
			// Requires toungeTransforms to be assigned. The captured rest positions are written
			// back by LateUpdateAfterAnimation while _dragInToungeTime is positive.
			this._initialToungePositions = new Vector3[this.toungeTransforms.Length];
			for (int i = 0; i < this._initialToungePositions.Length; i++)
			{
				this._initialToungePositions[i] = this.toungeTransforms[i].localPosition;
			}
		}
	}

	/// <summary>
	/// Rebuilds every lookup table and cached clip list from the character's voice and animation
	/// variations, then resets touch tracking and the distorters. It can be called again after
	/// those variations change.
	/// </summary>
	public void RefreshReactions()
	{
		if (this._isSalon)
		{
			// The entry sound runner is only created in the salon; it is only run while entering,
			// which also requires the salon.
			this.salonEntrySoundEffectsRunner = new TimedSoundEffectRunner(this._character.voiceVariation.entrySoundEffects);
		}
		// The first audio event of each reaction type wins, and later duplicates of that type are
		// ignored.
		this.voiceReactions = new Dictionary<CharacterReactionType, SAEffect>();
		for (int i = 0; i < this._character.voiceVariation.audioEvents.Length; i++)
		{
			if (!this.voiceReactions.ContainsKey(this._character.voiceVariation.audioEvents[i].reactionType))
			{
				this.voiceReactions.Add(this._character.voiceVariation.audioEvents[i].reactionType, this._character.voiceVariation.audioEvents[i].audio);
			}
		}
		// Clips of the same type add up in order. For example, two IdleLoop events give _idleLoops
		// two clips for GetRandomAnimationName to choose from.
		this.reactions = new Dictionary<CharacterReactionType, List<AnimationClip>>();
		for (int j = 0; j < this.animationEvents.Count; j++)
		{
			if (!this.reactions.ContainsKey(this.animationEvents[j].reactionType))
			{
				this.reactions.Add(this.animationEvents[j].reactionType, new List<AnimationClip>());
			}
			this.reactions[this.animationEvents[j].reactionType].Add(this.animationEvents[j].animationClip);
		}
		// Replacers only override reaction types that already have an entry from animationEvents;
		// a replacer for any other type is skipped.
		if (this._character.animationVariation != null)
		{
			for (int k = 0; k < this._character.animationVariation.animationReplacers.Length; k++)
			{
				CharacterAnimationReplacer characterAnimationReplacer = this._character.animationVariation.animationReplacers[k];
				if (this.reactions.ContainsKey(characterAnimationReplacer.reactionToReplace))
				{
					this.reactions[characterAnimationReplacer.reactionToReplace] = characterAnimationReplacer.animationClip;
				}
			}
		}
		// A type with no entry leaves its field null. _idleLoops, _blowdryAnimationLoops and
		// _idleBreakups are later indexed or checked before use, so idle and blow-dry playback
		// needs at least one clip of that type.
		this.reactions.TryGetValue(CharacterReactionType.CharacterSelect, out this._characterSelectReactions);
		this.reactions.TryGetValue(CharacterReactionType.IdleLoop, out this._idleLoops);
		this.reactions.TryGetValue(CharacterReactionType.BlowdryLoop, out this._blowdryAnimationLoops);
		this.reactions.TryGetValue(CharacterReactionType.TowelLoop, out this._towelAnimationLoops);
		this.reactions.TryGetValue(CharacterReactionType.IdleBreakup, out this._idleBreakups);
		this.reactions.TryGetValue(CharacterReactionType.ReactionBeardClipping, out this._beardReactions);
		this.reactions.TryGetValue(CharacterReactionType.PropsPoseReaction, out this._propsReactions);
		// Each loop set keeps only the first clip of its start, loop and end types. Passing None,
		// as here for the end, leaves endAnimation null.
		this._facesprayAnimation = this.GenerateAnimationLoopWithStartEnd(CharacterReactionType.FacesprayStart, CharacterReactionType.FacesprayLoop, CharacterReactionType.None);
		this._reactionSmall = this.GenerateAnimationLoopWithStartEnd(CharacterReactionType.ReactionSmallStart, CharacterReactionType.ReactionSmallIdle, CharacterReactionType.ReactionSmallEnd);
		this._reactionBig = this.GenerateAnimationLoopWithStartEnd(CharacterReactionType.ReactionBigStart, CharacterReactionType.ReactionBigIdle, CharacterReactionType.ReactionBigEnd);
		this._beardStationAnimation = this.GenerateAnimationLoopWithStartEnd(CharacterReactionType.BeardClippingStart, CharacterReactionType.BeardClippingLoop, CharacterReactionType.BeardClippingEnd);
		this._propsStationAnimation = this.GenerateAnimationLoopWithStartEnd(CharacterReactionType.PropsPoseStart, CharacterReactionType.PropsPoseLoop, CharacterReactionType.PropsPoseEnd);
		this._showerAnimation = this.GenerateAnimationLoopWithStartEnd(CharacterReactionType.ShowerStart, CharacterReactionType.ShowerLoop, CharacterReactionType.None);
		this._beardGrowingAnimation = this.GenerateAnimationLoopWithStartEnd(CharacterReactionType.BeardGrowingStart, CharacterReactionType.BeardGrowingLoop, CharacterReactionType.None);
		this._growAnimation = this.GenerateAnimationLoopWithStartEnd(CharacterReactionType.HairGrowingStart, CharacterReactionType.HairGrowingLoop, CharacterReactionType.None);
		// Beard and props stations count as available only when a start clip exists; their
		// reaction variants also need a non-empty reaction list.
		this._hasBeardReferences = (this._beardStationAnimation.startAnimation != null);
		this._hasBeardReactionReference = (this._beardReactions != null && this._beardReactions.Count > 0);
		this._hasPropsReferences = (this._propsStationAnimation.startAnimation != null);
		this._hasPropsReactionReference = (this._propsReactions != null && this._propsReactions.Count > 0);
		this._hasPhotofacesReferences = (this.photoFaces.photoFaces != null && this.photoFaces.photoFaces.Length > 0);
		if (this._hasPhotofacesReferences && this._character.voiceVariation.photoPoseVoices.voices != null && this._character.voiceVariation.photoPoseVoices.voices.Length > 0)
		{
			for (int l = 0; l < this.photoFaces.photoFaces.Length; l++)
			{
				for (int m = 0; m < this._character.voiceVariation.photoPoseVoices.voices.Length; m++)
				{
					int poseIndex = this._character.voiceVariation.photoPoseVoices.voices[m].poseIndex;
					// poseIndex counts from 1, so a voice with poseIndex 1 goes to photoFaces[0].
					// For each face the first matching voice wins, and faces with no match keep
					// the voice they already had.
					if (l == poseIndex - 1)
					{
						this.photoFaces.photoFaces[l].voice = this._character.voiceVariation.photoPoseVoices.voices[m].voice;
						break;
					}
				}
			}
		}
		List<AnimationClip> leanLeftClips;
		this.reactions.TryGetValue(CharacterReactionType.ChairMoveLeft, out leanLeftClips);
		List<AnimationClip> leanRightClips;
		this.reactions.TryGetValue(CharacterReactionType.ChairMoveRight, out leanRightClips);
		// Lean needs both ChairMoveLeft and ChairMoveRight clips, and only the first clip of each
		// is used.
		if (leanLeftClips != null && leanLeftClips.Count > 0 && leanRightClips != null && leanRightClips.Count > 0)
		{
			this._leanLeft = this._animation[leanLeftClips[0].name];
			this._leanRight = this._animation[leanRightClips[0].name];
			// Both states sit on layer 10 as additive, ClampForever and fully weighted.
			// LateUpdateAfterAnimation overwrites their normalizedTime and weight every frame, so
			// each clip works as a pose scrubbed by the lean amount.
			this._leanLeft.layer = 10;
			this._leanRight.layer = 10;
			this._leanLeft.blendMode = AnimationBlendMode.Additive;
			this._leanRight.blendMode = AnimationBlendMode.Additive;
			this._leanLeft.wrapMode = WrapMode.ClampForever;
			this._leanRight.wrapMode = WrapMode.ClampForever;
			this._leanLeft.enabled = true;
			this._leanRight.enabled = true;
			this._leanLeft.normalizedTime = 0f;
			this._leanRight.normalizedTime = 0f;
			this._leanLeft.weight = 1f;
			this._leanRight.weight = 1f;
			this._leanHasReferences = true;
		}
		this.reactions.TryGetValue(CharacterReactionType.Enter, out this._enterAnimations);
		// Without Enter clips, _timeOfEntering and _enterAnimationLength keep their earlier values
		// (both 0 until set), so in the salon the entry window has already passed on the first
		// frame, and outside it no idle is started here.
		if (this._enterAnimations != null && this._enterAnimations.Count > 0)
		{
			// The upper bound of the integer Range is excluded, so the index runs from 0 to
			// Count-1.
			this._selectedEnterAnimation = UnityEngine.Random.Range(0, this._enterAnimations.Count);
			this._enterAnimationLength = this._enterAnimations[this._selectedEnterAnimation].length;
			this._timeOfEntering = Time.time;
			if (RootBehaviour<Game>.Instance != null)
			{
				// In the salon the entry timer is held off with infinity until PlayEnter starts
				// it, so isEntering stays true until the entry clip has run after it (the chair
				// follows the character until then). Outside the salon an idle starts at once, at
				// a random phase.
				this._timeOfEntering = float.PositiveInfinity;
			}
			else
			{
				// A random value in 0..1 starts the idle at a random normalized phase.
				this.PlayIdleImmediately(UnityEngine.Random.value);
			}
		}
		// Puts the last touch 1.5 times the keep-look time in the past, so the window is already
		// closed. With a keep time of 1.5 s the elapsed time is 2.25 s; with 0 the check fails
		// because 0 < 0 is false.
		this._lastTouchTime = Time.time - this._keepLookAtTouchTime * 1.5f;
		this._hadTouch = false;
		for (int n = 0; n < this._rotationAnimationDistorters.Count; n++)
		{
			this._rotationAnimationDistorters[n].RestartDistort();
		}
		for (int i = 0; i < this._positionAnimationDistorters.Count; i++)
		{
			this._positionAnimationDistorters[i].RestartDistort();
		}
	}

	/// <summary>
	/// Starts the salon entry window now and schedules the first idle breakup 10–20 s after the
	/// entry clip ends. For example, at t=100 with a 3 s clip the breakup falls between 113 and
	/// 123. The reaction plays a random Enter clip at probability 1 and queues an idle after it.
	/// </summary>
	public void PlayEnter()
	{
		this._timeOfEntering = Time.time;
		this._nextIdleBreakup = this._timeOfEntering + this._enterAnimationLength + UnityEngine.Random.Range(10f, 20f);
		this.ReactOneShot(CharacterReactionType.Enter, 1f);
	}

	/// <summary>
	/// Fills a start/loop/end set using only the first clip of each type. A None type is not looked
	/// up and leaves that slot null.
	/// </summary>
	private AnimationLoopWithStartEnd GenerateAnimationLoopWithStartEnd(CharacterReactionType startReactionType, CharacterReactionType loopReactionType, CharacterReactionType endReactionType)
	{
		AnimationLoopWithStartEnd animationLoopWithStartEnd = new AnimationLoopWithStartEnd();
		List<AnimationClip> startClips = new List<AnimationClip>();
		List<AnimationClip> loopClips = new List<AnimationClip>();
		List<AnimationClip> endClips = new List<AnimationClip>();
		if (startReactionType != CharacterReactionType.None)
		{
			// TryGetValue sets the out list to null when the type has no entry, replacing the
			// empty list, hence the null checks below.
			this.reactions.TryGetValue(startReactionType, out startClips);
		}
		if (loopReactionType != CharacterReactionType.None)
		{
			this.reactions.TryGetValue(loopReactionType, out loopClips);
		}
		if (endReactionType != CharacterReactionType.None)
		{
			this.reactions.TryGetValue(endReactionType, out endClips);
		}
		if (startClips != null && startClips.Count > 0)
		{
			animationLoopWithStartEnd.startAnimation = startClips[0];
		}
		if (loopClips != null && loopClips.Count > 0)
		{
			animationLoopWithStartEnd.loopAnimation = loopClips[0];
		}
		if (endClips != null && endClips.Count > 0)
		{
			animationLoopWithStartEnd.endAnimation = endClips[0];
		}
		return animationLoopWithStartEnd;
	}

	public void LateUpdateAfterAnimation()
	{
		// True only in the salon, from PlayEnter's start time until the entry clip length has
		// passed. Before PlayEnter the start time is infinity, so the time stays below it and this
		// stays true.
		bool entering = this._isSalon && Time.time < this._timeOfEntering + this._enterAnimationLength;
		this._isEntering = entering;
		if (this._leanHasReferences && this._isSalon)
		{
			// Lean fades in across the entry clip. At 1 s into a 4 s clip the lean is scaled by
			// 0.25; once entering ends the factor is 1.
			float leanFade = (!entering) ? 1f : Mathf.Clamp01((Time.time - this._timeOfEntering) / this._enterAnimationLength);
			// The lean eases toward its target by deltaTime*6 per frame while the target decays
			// toward 0 by deltaTime*8. A single Lean(1) call therefore gives a short lean that
			// settles back to centre unless Lean keeps being called.
			this._leanAmount = Mathf.Lerp(this._leanAmount, this._leanTargetAmount, Time.deltaTime * this._leanTargetReachSpeed) * leanFade;
			this._leanTargetAmount = Mathf.Lerp(this._leanTargetAmount, 0f, Time.deltaTime * this._leanAnnihilationSpeed);
			// Near-zero and NaN values snap to 0, so both clip states get an exact 0.
			if (Mathf.Approximately(this._leanAmount, 0f) || float.IsNaN(this._leanAmount))
			{
				this._leanAmount = 0f;
			}
			// A negative lean drives the left clip and a positive one the right, while the other
			// stays at 0. For example, -0.5 gives the left clip time and weight 0.5 and the right
			// 0.
			this._leanLeft.normalizedTime = ((this._leanAmount >= 0f) ? 0f : Mathf.Clamp01(-this._leanAmount));
			this._leanRight.normalizedTime = ((this._leanAmount <= 0f) ? 0f : Mathf.Clamp01(this._leanAmount));
			this._leanLeft.weight = this._leanLeft.normalizedTime;
			this._leanRight.weight = this._leanRight.normalizedTime;
			// The offset is added to root's pose of this frame. A pose that no animation rewrote
			// since the last frame still holds the last offset, which is taken off first, so the
			// root does not drift.
			if (this.root.localPosition == this._leanedRootPosition)
			{
				this.root.localPosition = this._unleanedRootPosition;
			}
			this._unleanedRootPosition = this.root.localPosition;
			// Moves the root in world space by 0.4 units along x at full lean, so a lean of 0.5
			// moves it 0.2. The local position is stored afterwards for next frame's comparison.
			this.root.position += new Vector3(this._leanAmount * 0.4f, 0f);
			this._leanedRootPosition = this.root.localPosition;
		}
		// While entering, and the scene is not changing, only the entry sounds run; touch
		// tracking, idle breakups, expression timeouts and distortion wait.
		if (entering && !RootBehaviour<Game>.Instance.changingScene)
		{
			this.salonEntrySoundEffectsRunner.Run();
		}
		else
		{
			float smoothDeltaTime = Time.smoothDeltaTime;
			// In the salon touches come from the Game tool manager, and elsewhere from the main
			// menu character loader.
			bool hasTouch = (!this._isSalon) ? RootBehaviour<MainMenuManager>.Instance.characterLoader.HasTouch() : RootBehaviour<Game>.Instance.toolManager.HasTouch();
			if (!entering)
			{
				// The change is caught on the frame the touch state flips. On release the
				// character keeps looking for 1–2 s, timed from now.
				if (hasTouch != this._hadTouch)
				{
					if (!hasTouch)
					{
						this._keepLookAtTouchTime = 1f + UnityEngine.Random.Range(0f, 1f);
						this._lastTouchTime = Time.time;
					}
					this._hadTouch = hasTouch;
				}
				if (hasTouch)
				{
					// Vector3.Lerp clamps its factor to 1. In the salon at 60 fps, 100/60 ≈ 1.67
					// clamps to 1, so the look target snaps to the touch, while the menu factor of
					// 10/60 ≈ 0.17 eases it in.
					float lerpSpeed = 100f;
					Vector3 touchPosition;
					if (this._isSalon)
					{
						// The touch is projected to a world point at the main camera's z.
						touchPosition = RootBehaviour<Game>.Instance.toolManager.FirstTouch().ScreenPositionAtDepth(RootBehaviour<Game>.Instance.cameraManager.mainCamera.transform.position.z);
					}
					else
					{
						lerpSpeed = 10f;
						touchPosition = RootBehaviour<MainMenuManager>.Instance.characterLoader.FirstTouch().ScreenPositionAtDepth(RootBehaviour<MainMenuManager>.Instance.cameraManager.mainCamera.transform.position.z);
					}
					this._lookAtTouch = Vector3.Lerp(this._lookAtTouch, touchPosition, Time.deltaTime * lerpSpeed);
				}
				else if (Time.time - this._lastTouchTime < this._keepLookAtTouchTime)
				{
					// After release the distorters still treat this as a touch for the keep-look
					// window, aiming at the last _lookAtTouch.
					hasTouch = true;
				}
			}
			// While the timer runs, the tongue is pinned to its rest positions every frame, over
			// whatever the animation set.
			if (this._dragInToungeTime > 0f)
			{
				for (int i = 0; i < this.toungeTransforms.Length; i++)
				{
					this.toungeTransforms[i].localPosition = this._initialToungePositions[i];
				}
				this._dragInToungeTime -= Time.deltaTime;
			}
			// Breakups only happen in the Idle loop, when they are due and breakup clips exist.
			if (this.currentLoopType == CharacterLoopType.Idle && Time.time > this._nextIdleBreakup && this._idleBreakups != null && this._idleBreakups.Count > 0)
			{
				// A breakup is skipped when it falls within 5 s after the last reaction clip
				// ended. For example, a 2 s reaction at t=50 with a breakup due at 55 gives 55 >
				// 57, which is false, so it is skipped. Either way the next breakup is rescheduled
				// 10–20 s out.
				if (this._nextIdleBreakup > this._lastTimeReacted + this._lastReactionLength + 5f)
				{
					this.ReactOneShot(CharacterReactionType.IdleBreakup, 1f);
				}
				this._nextIdleBreakup = Time.time + UnityEngine.Random.Range(10f, 20f);
			}
			// Ends a held Small or Big expression once _expressionIdleLength has passed since it
			// started. The end clip plays now, a random idle is queued after it, and the loop type
			// returns to Idle.
			if ((this.currentLoopType == CharacterLoopType.ReactionExpressionSmall && Time.time > this._lastTimeExpressionSmall + this._expressionIdleLength) || (this.currentLoopType == CharacterLoopType.ReactionExpressionBig && Time.time > this._lastTimeExpressionBig + this._expressionIdleLength))
			{
				if (this.currentLoopType == CharacterLoopType.ReactionExpressionSmall)
				{
					this.CrossFadeQueued(this._reactionSmall.endAnimation.name, 0.2f, QueueMode.PlayNow);
				}
				else
				{
					this.CrossFadeQueued(this._reactionBig.endAnimation.name, 0.2f, QueueMode.PlayNow);
				}
				string randomAnimationName = this.GetRandomAnimationName(this._idleLoops);
				this.PlayQueued(randomAnimationName, QueueMode.CompleteOthers);
				this.currentLoopType = CharacterLoopType.Idle;
			}
			// Distortion is skipped on frames longer than 0.1 s or shorter than 0.001 s; the clip
			// logic above still runs on those frames.
			if (smoothDeltaTime > 0.1f)
			{
				return;
			}
			if (smoothDeltaTime < 0.001f)
			{
				return;
			}
			// This branch is also reached while entering during a scene change, and then
			// distortion stays off.
			if (!entering)
			{
				for (int j = 0; j < this._positionAnimationDistorters.Count; j++)
				{
					this._positionAnimationDistorters[j].Distort(this._lookAtTouch, hasTouch, smoothDeltaTime);
				}
				for (int k = 0; k < this._rotationAnimationDistorters.Count; k++)
				{
					this._rotationAnimationDistorters[k].Distort(this._lookAtTouch, hasTouch, smoothDeltaTime);
				}
			}
		}
	}

	/// <summary>
	/// Only sets the target, clamped to -1..1. LateUpdateAfterAnimation eases toward it and decays
	/// it back to 0.
	/// </summary>
	public void Lean(float normalizedDirection)
	{
		this._leanTargetAmount = Mathf.Clamp(normalizedDirection, -1f, 1f);
	}

	public void ToolReaction(ToolType toolType, float probabilityToReact = 1f)
	{
		// Every tool other than None maps to a StyleStart one-shot.
		this.ReactOneShot(this.GetToolReaction(toolType), probabilityToReact);
	}

	/// <summary>
	/// Switches the looping clip for a tool, and does nothing if that loop type is already current.
	/// Band, Braider, Shampoo and unlisted tools map to Idle, so coming from another loop they only
	/// relabel currentLoopType without starting a clip.
	/// </summary>
	public void ToolReactionLoop(ToolType toolType)
	{
		if (this._isEntering)
		{
			return;
		}
		CharacterLoopType characterLoopType = this.ToolTypeToLoopType(toolType);
		if (characterLoopType == this.currentLoopType)
		{
			return;
		}
		if (toolType != ToolType.None)
		{
			if (toolType != ToolType.Grow)
			{
				switch (toolType)
				{
				case ToolType.Blowdryier:
				{
					string randomAnimationName = this.GetRandomAnimationName(this._blowdryAnimationLoops);
					// The blow-dry state plays at double speed, and the speed stays set on that
					// state for later plays.
					this._animation[randomAnimationName].speed = 2f;
					this.CrossFadeQueued(randomAnimationName, 0.2f, QueueMode.PlayNow);
					// Blow-dry and shower invert the distorters, and the other loops clear the
					// inversion.
					this.SetAnimationDistortersInversion(true);
					break;
				}
				case ToolType.Paint:
					this.CrossFadeQueued(this._facesprayAnimation.startAnimation.name, 0.2f, QueueMode.PlayNow);
					this.CrossFadeQueued(this._facesprayAnimation.loopAnimation.name, 0.2f, QueueMode.CompleteOthers);
					this.SetAnimationDistortersInversion(false);
					break;
				case ToolType.Band:
				case ToolType.Braider:
				case ToolType.Shampoo:
					break;
				case ToolType.Towel:
				{
					if (this._towelAnimationLoops == null || this._towelAnimationLoops.Count == 0)
					{
						// Returns before currentLoopType is updated, so a later call with the
						// towel tries again.
						return;
					}
					string randomAnimationName = this.GetRandomAnimationName(this._towelAnimationLoops);
					this.CrossFadeQueued(randomAnimationName, 0.2f, QueueMode.PlayNow);
					this.SetAnimationDistortersInversion(false);
					break;
				}
				case ToolType.Shower:
					this.CrossFadeQueued(this._showerAnimation.startAnimation.name, 0.2f, QueueMode.PlayNow);
					this.CrossFadeQueued(this._showerAnimation.loopAnimation.name, 0.2f, QueueMode.CompleteOthers);
					this.SetAnimationDistortersInversion(true);
					break;
				default:
					if (toolType == ToolType.BeardGrowingLotion)
					{
						this.CrossFadeQueued(this._beardGrowingAnimation.startAnimation.name, 0.2f, QueueMode.PlayNow);
						this.CrossFadeQueued(this._beardGrowingAnimation.loopAnimation.name, 0.2f, QueueMode.CompleteOthers);
						this.SetAnimationDistortersInversion(false);
					}
					break;
				}
			}
			else
			{
				this.CrossFadeQueued(this._growAnimation.startAnimation.name, 0.2f, QueueMode.PlayNow);
				this.CrossFadeQueued(this._growAnimation.loopAnimation.name, 0.2f, QueueMode.CompleteOthers);
				this.SetAnimationDistortersInversion(false);
			}
		}
		else
		{
			string randomAnimationName = this.GetRandomAnimationName(this._idleLoops);
			// Returning to no tool crossfades to a random idle and stops the other clips on the
			// same layer.
			this.CrossFade(randomAnimationName, 0.3f, PlayMode.StopSameLayer);
			this.SetAnimationDistortersInversion(false);
		}
		this.currentLoopType = characterLoopType;
	}

	public void ToolReactionExpression(CharacterReactionExpression expression, float probabilityToReact = 1f, float expressionIdleLength = 1.5f)
	{
		if (this._isEntering)
		{
			return;
		}
		// An expression is allowed only after the start of the last expression of the same size
		// plus the last expression length (of either size) plus the 4 s penalty, and only if
		// WillReact passes. For example, a small expression started at t=10 with length 3 allows
		// the next small one after t=17.
		bool canReact = Time.time > ((expression != CharacterReactionExpression.Small) ? this._lastTimeExpressionBig : this._lastTimeExpressionSmall) + this._lastExpressionLength + this._reactionPenaltyTime && this.WillReact(probabilityToReact);
		if (!canReact)
		{
			return;
		}
		this._expressionIdleLength = expressionIdleLength;
		this._lastTimeReacted = Time.time;
		// In beard or props mode a station reaction clip plays and then the station loop is
		// queued. currentLoopType is left unchanged, so the expression timeout in
		// LateUpdateAfterAnimation does not end it. Both sizes use the ReactionSmallStart voice.
		if (this._inBeardMode && this._hasBeardReactionReference)
		{
			string randomAnimationName = this.GetRandomAnimationName(this._beardReactions);
			this.CrossFadeQueued(randomAnimationName, 0.2f, QueueMode.PlayNow);
			this.CrossFadeQueued(this._beardStationAnimation.loopAnimation.name, 0.2f, QueueMode.CompleteOthers);
			if (expression == CharacterReactionExpression.Small)
			{
				this._lastTimeExpressionSmall = this._lastTimeReacted;
			}
			else if (expression == CharacterReactionExpression.Big)
			{
				this._lastTimeExpressionBig = this._lastTimeReacted;
			}
			this._lastExpressionLength = this._animation[randomAnimationName].length;
			this.PlayAudioVoice(CharacterReactionType.ReactionSmallStart);
		}
		else if (this._inPropsMode && this._hasPropsReactionReference)
		{
			string randomAnimationName = this.GetRandomAnimationName(this._propsReactions);
			this.CrossFadeQueued(randomAnimationName, 0.2f, QueueMode.PlayNow);
			this.CrossFadeQueued(this._propsStationAnimation.loopAnimation.name, 0.2f, QueueMode.CompleteOthers);
			if (expression == CharacterReactionExpression.Small)
			{
				this._lastTimeExpressionSmall = this._lastTimeReacted;
			}
			else if (expression == CharacterReactionExpression.Big)
			{
				this._lastTimeExpressionBig = this._lastTimeReacted;
			}
			this._lastExpressionLength = this._animation[randomAnimationName].length;
			this.PlayAudioVoice(CharacterReactionType.ReactionSmallStart);
		}
		else
		{
			// Expressions other than Small and Big play nothing, though _lastTimeReacted and
			// _expressionIdleLength have already been updated.
			if (expression != CharacterReactionExpression.Small)
			{
				if (expression == CharacterReactionExpression.Big)
				{
					this.CrossFadeQueued(this._reactionBig.startAnimation.name, 0.2f, QueueMode.PlayNow);
					this.PlayQueued(this._reactionBig.loopAnimation.name, QueueMode.CompleteOthers);
					this.currentLoopType = CharacterLoopType.ReactionExpressionBig;
					this._lastTimeExpressionBig = this._lastTimeReacted;
					// The length is start plus hold plus end, for example 0.8 + 1.5 + 0.7 = 3.0 s.
					// The hold loop is ended later by LateUpdateAfterAnimation.
					this._lastExpressionLength = this._reactionBig.startAnimation.length + this._expressionIdleLength + this._reactionBig.endAnimation.length;
					this.PlayAudioVoice(CharacterReactionType.ReactionBigStart);
				}
			}
			else
			{
				this.CrossFadeQueued(this._reactionSmall.startAnimation.name, 0.2f, QueueMode.PlayNow);
				this.PlayQueued(this._reactionSmall.loopAnimation.name, QueueMode.CompleteOthers);
				this.currentLoopType = CharacterLoopType.ReactionExpressionSmall;
				this._lastTimeExpressionSmall = this._lastTimeReacted;
				this._lastExpressionLength = this._reactionSmall.startAnimation.length + this._expressionIdleLength + this._reactionSmall.endAnimation.length;
				this.PlayAudioVoice(CharacterReactionType.ReactionSmallStart);
			}
		}
	}

	/// <summary>
	/// Has no probability check. The gate is a quarter of the last expression length after the last
	/// reaction, so after a 3 s expression a new one can start 0.75 s later.
	/// </summary>
	public void ClothReactionExpression()
	{
		if (this._isEntering)
		{
			return;
		}
		if (Time.time < this._lastTimeReacted + this._lastExpressionLength * 0.25f)
		{
			return;
		}
		this._lastTimeReacted = Time.time;
		// Small and Big are each picked at 50%.
		CharacterReactionExpression expression = (UnityEngine.Random.value <= 0.5f) ? CharacterReactionExpression.Small : CharacterReactionExpression.Big;
		// This 1 s hold only enters the stored length. LateUpdateAfterAnimation ends the hold
		// after _expressionIdleLength, which keeps the last value set by ToolReactionExpression
		// (1.5 s to start with).
		float holdTime = 1f;
		if (expression != CharacterReactionExpression.Small)
		{
			if (expression == CharacterReactionExpression.Big)
			{
				this.CrossFadeQueued(this._reactionBig.startAnimation.name, 0.2f, QueueMode.PlayNow);
				this.PlayQueued(this._reactionBig.loopAnimation.name, QueueMode.CompleteOthers);
				this.currentLoopType = CharacterLoopType.ReactionExpressionBig;
				this._lastTimeExpressionBig = this._lastTimeReacted;
				this._lastExpressionLength = this._reactionBig.startAnimation.length + holdTime + this._reactionBig.endAnimation.length;
				this.PlayAudioVoice(CharacterReactionType.ReactionBigStart);
			}
		}
		else
		{
			this.CrossFadeQueued(this._reactionSmall.startAnimation.name, 0.2f, QueueMode.PlayNow);
			this.PlayQueued(this._reactionSmall.loopAnimation.name, QueueMode.CompleteOthers);
			this.currentLoopType = CharacterLoopType.ReactionExpressionSmall;
			this._lastTimeExpressionSmall = this._lastTimeReacted;
			this._lastExpressionLength = this._reactionSmall.startAnimation.length + holdTime + this._reactionSmall.endAnimation.length;
			this.PlayAudioVoice(CharacterReactionType.ReactionSmallStart);
		}
	}

	public void PlaySelectionAnimation()
	{
		// Does nothing without CharacterSelect clips. Otherwise it crossfades a random one in now
		// with no idle queued after it.
		if (this._characterSelectReactions == null || this._characterSelectReactions.Count == 0)
		{
			return;
		}
		string randomAnimationName = this.GetRandomAnimationName(this._characterSelectReactions);
		this.CrossFadeQueued(randomAnimationName, 0.2f, QueueMode.PlayNow);
		this.PlayAudioVoice(CharacterReactionType.CharacterSelect);
	}

	/// <summary>
	/// Checks only the 4 s penalty since the last reaction, not the length of the last expression.
	/// </summary>
	public bool CanPlayExpression(float currentTime)
	{
		return currentTime > this._lastTimeReacted + this._reactionPenaltyTime;
	}

	/// <summary>
	/// Plays the station start clip with the loop queued after it. It is ignored without a start
	/// clip or when already in beard mode.
	/// </summary>
	public void BeardStart()
	{
		if (this._isEntering)
		{
			return;
		}
		if (!this._hasBeardReferences || this._inBeardMode)
		{
			return;
		}
		this.CrossFadeQueued(this._beardStationAnimation.startAnimation.name, 0.2f, QueueMode.PlayNow);
		this.PlayQueued(this._beardStationAnimation.loopAnimation.name, QueueMode.CompleteOthers);
		this.currentLoopType = CharacterLoopType.BeardIdle;
		this._inBeardMode = true;
	}

	/// <summary>
	/// Goes straight to the loop without the start clip. The availability check still tests the
	/// start clip, and the call does nothing if the loop type is already BeardIdle.
	/// </summary>
	public void BeardLoop()
	{
		if (this._isEntering)
		{
			return;
		}
		if (!this._hasBeardReferences || this.currentLoopType == CharacterLoopType.BeardIdle)
		{
			return;
		}
		this.CrossFadeQueued(this._beardStationAnimation.loopAnimation.name, 0.2f, QueueMode.PlayNow);
		this._inBeardMode = true;
		this.currentLoopType = CharacterLoopType.BeardIdle;
	}

	/// <summary>
	/// Plays the end clip and crossfades to a random idle at a random phase. Stamping
	/// _lastTimeReacted makes the reaction penalty count from here.
	/// </summary>
	public void BeardEnd()
	{
		if (this._isEntering)
		{
			return;
		}
		if (!this._hasBeardReferences || !this._inBeardMode)
		{
			return;
		}
		this.CrossFadeQueued(this._beardStationAnimation.endAnimation.name, 0.3f, QueueMode.PlayNow);
		string randomAnimationName = this.GetRandomAnimationName(this._idleLoops);
		this._animation[randomAnimationName].normalizedTime = UnityEngine.Random.value;
		this.CrossFade(randomAnimationName, 0.3f, PlayMode.StopSameLayer);
		if (this.debugAnimationNames)
		{
			Debug.Log("Beard end: " + this._beardStationAnimation.endAnimation.name + " Idle: " + randomAnimationName);
		}
		this.currentLoopType = CharacterLoopType.Idle;
		this._inBeardMode = false;
		this._lastTimeReacted = Time.time;
	}

	/// <summary>
	/// Mirrors BeardStart for the props station.
	/// </summary>
	public void PropsStart()
	{
		if (this._isEntering)
		{
			return;
		}
		if (!this._hasPropsReferences || this._inPropsMode)
		{
			return;
		}
		this.CrossFadeQueued(this._propsStationAnimation.startAnimation.name, 0.2f, QueueMode.PlayNow);
		this.PlayQueued(this._propsStationAnimation.loopAnimation.name, QueueMode.CompleteOthers);
		this.currentLoopType = CharacterLoopType.Props;
		this._inPropsMode = true;
	}

	/// <summary>
	/// Mirrors BeardLoop for the props station.
	/// </summary>
	public void PropsLoop()
	{
		if (this._isEntering)
		{
			return;
		}
		if (!this._hasPropsReferences || this.currentLoopType == CharacterLoopType.Props)
		{
			return;
		}
		this.CrossFadeQueued(this._propsStationAnimation.loopAnimation.name, 0.2f, QueueMode.PlayNow);
		this._inPropsMode = true;
		this.currentLoopType = CharacterLoopType.Props;
	}

	/// <summary>
	/// Mirrors BeardEnd for the props station.
	/// </summary>
	public void PropsEnd()
	{
		if (this._isEntering)
		{
			return;
		}
		if (!this._hasPropsReferences || !this._inPropsMode)
		{
			return;
		}
		this.CrossFadeQueued(this._propsStationAnimation.endAnimation.name, 0.3f, QueueMode.PlayNow);
		string randomAnimationName = this.GetRandomAnimationName(this._idleLoops);
		this._animation[randomAnimationName].normalizedTime = UnityEngine.Random.value;
		this.CrossFade(randomAnimationName, 0.3f, PlayMode.StopSameLayer);
		if (this.debugAnimationNames)
		{
			Debug.Log("Props end: " + this._propsStationAnimation.endAnimation.name + " Idle: " + randomAnimationName);
		}
		this.currentLoopType = CharacterLoopType.Idle;
		this._inPropsMode = false;
		this._lastTimeReacted = Time.time;
	}

	/// <summary>
	/// Runs repeatedly while photo mode is active, counting _photofaceTime up by deltaTime. It is
	/// locked out for 0.2 s after PhotoFacesEnd. Entering from another loop type pins the tongue
	/// for 0.25 s.
	/// </summary>
	public void PhotoFacesLoop(bool canSwitchFaces)
	{
		if (this._isEntering)
		{
			return;
		}
		if (!this._hasPhotofacesReferences || Time.time < this._photofaceTimeEnded + 0.2f)
		{
			return;
		}
		if (this.currentLoopType != CharacterLoopType.Photofaces)
		{
			this._dragInToungeTime = 0.25f;
		}
		this.currentLoopType = CharacterLoopType.Photofaces;
		if (canSwitchFaces)
		{
			// The first call in the mode switches faces without a crossfade, because the mode flag
			// is still false. Later calls switch once the photo time reaches the switch time.
			if (!this._inPhotoFacesMode || this._photofaceTime >= this._photofaceSwitchTime)
			{
				this.PhotoFacesNext(this._inPhotoFacesMode);
				this._userCanSwitchPhotofaces = true;
			}
		}
		if (this._nextPhotofaceIdleClip != null && this._photofaceTime >= this._nextPhotofaceIdleStartTime)
		{
			this.Play(this._nextPhotofaceIdleClip.name);
		}
		this._inPhotoFacesMode = true;
		this._photofaceTime += Time.deltaTime;
	}

	/// <summary>
	/// For example, with a 1.0 s transition and a 2.0 s idle, the idle starts at 1.0 s of photo
	/// time and the automatic switch comes at 2.95 s. A manual switch is refused until 0.8 s after
	/// this call.
	/// </summary>
	public void PhotoFacesNext(bool crossfade = true)
	{
		if (Time.time < this._photofaceNextPossibleTime)
		{
			return;
		}
		AnimationClip nextTransition = this.photoFaces.GetNextTransition();
		AnimationClip nextIdle = this.photoFaces.GetNextIdle();
		SAEffect nextVoice = this.photoFaces.GetNextVoice();
		this._nextTransitionName = nextTransition.name;
		if (crossfade)
		{
			this.CrossFade(nextTransition.name, 0.3f, PlayMode.StopSameLayer);
		}
		else
		{
			this.Play(nextTransition.name);
		}
		this._nextPhotofaceIdleClip = nextIdle;
		this._nextPhotofaceIdleStartTime = nextTransition.length;
		if (nextVoice != null)
		{
			AudioManager.PlayEffect(nextVoice, 0f, this._voiceVolume, -1f);
		}
		this._photofaceSwitchTime = nextTransition.length + nextIdle.length - 0.05f;
		this._photofaceNextPossibleTime = Time.time + nextTransition.length * 0.8f;
		this._photofaceTime = 0f;
	}

	/// <summary>
	/// Acts only in photo mode. It returns to a random-phase idle, pins the tongue for 0.25 s and
	/// stamps the end time for the 0.2 s lockout.
	/// </summary>
	public void PhotoFacesEnd()
	{
		if (this._inPhotoFacesMode)
		{
			this._inPhotoFacesMode = false;
			this._nextPhotofaceIdleStartTime = 0f;
			this._photofaceTimeEnded = Time.time;
			this._nextPhotofaceIdleClip = null;
			this.currentLoopType = CharacterLoopType.Idle;
			this._lastTimeReacted = Time.time;
			this._photofaceTime = 0f;
			string randomAnimationName = this.GetRandomAnimationName(this._idleLoops);
			this._animation[randomAnimationName].normalizedTime = UnityEngine.Random.value;
			this.CrossFade(randomAnimationName, 0.3f, PlayMode.StopSameLayer);
			this._dragInToungeTime = 0.25f;
		}
	}

	private CharacterLoopType ToolTypeToLoopType(ToolType toolType)
	{
		CharacterLoopType result;
		// Tools not listed here, including None, map to Idle.
		switch (toolType)
		{
		case ToolType.Blowdryier:
			result = CharacterLoopType.Blowdry;
			break;
		case ToolType.Paint:
			result = CharacterLoopType.FaceSpray;
			break;
		case ToolType.Towel:
			result = CharacterLoopType.Towel;
			break;
		case ToolType.Shower:
			result = CharacterLoopType.Shower;
			break;
		case ToolType.BeardGrowingLotion:
			result = CharacterLoopType.BeardGrowingLotion;
			break;
		case ToolType.Grow:
			result = CharacterLoopType.Grow;
			break;
		default:
			result = CharacterLoopType.Idle;
			break;
		}
		return result;
	}

	/// <summary>
	/// Starts a random idle and then sets its normalized phase, where 0..1 spans the clip.
	/// </summary>
	private void PlayIdleImmediately(float timeOffset)
	{
		string randomAnimationName = this.GetRandomAnimationName(this._idleLoops);
		this.Play(randomAnimationName);
		this._animation[randomAnimationName].normalizedTime = timeOffset;
	}

	/// <summary>
	/// Range excludes its upper bound, so any index is valid, but the list must not be empty.
	/// </summary>
	private string GetRandomAnimationName(List<AnimationClip> clips)
	{
		return clips[UnityEngine.Random.Range(0, clips.Count)].name;
	}

	/// <summary>
	/// Sets the same inversion flag on every position and rotation distorter.
	/// </summary>
	private void SetAnimationDistortersInversion(bool invert)
	{
		for (int i = 0; i < this._positionAnimationDistorters.Count; i++)
		{
			this._positionAnimationDistorters[i].isInverted = invert;
		}
		for (int j = 0; j < this._rotationAnimationDistorters.Count; j++)
		{
			this._rotationAnimationDistorters[j].isInverted = invert;
		}
	}

	/// <summary>
	/// Skipped for None or when the chance fails. Otherwise it plays a random clip now and queues a
	/// random idle after it. The voice only plays in the salon. The time and clip length are
	/// recorded for idle-breakup spacing.
	/// </summary>
	private void ReactOneShot(CharacterReactionType reaction, float probabilityToReact = 1f)
	{
		bool willReact = reaction != CharacterReactionType.None && this.WillReact(probabilityToReact);
		if (!willReact)
		{
			return;
		}
		List<AnimationClip> clips = new List<AnimationClip>();
		this.reactions.TryGetValue(reaction, out clips);
		if (clips != null && clips.Count > 0)
		{
			string randomAnimationName = this.GetRandomAnimationName(clips);
			this.CrossFadeQueued(randomAnimationName, 0.2f, QueueMode.PlayNow);
			this.CrossFadeQueued(this.GetRandomAnimationName(this._idleLoops), 0.2f, QueueMode.CompleteOthers);
			if (RootBehaviour<Game>.Instance != null)
			{
				this.PlayAudioVoice(reaction);
			}
			this._lastTimeReacted = Time.time;
			this._lastReactionLength = this._animation[randomAnimationName].length;
		}
	}

	/// <summary>
	/// Plays at volume 0.6 when a voice is mapped to the reaction, and stays silent otherwise.
	/// </summary>
	private void PlayAudioVoice(CharacterReactionType reaction)
	{
		if (this._character.voiceVariation != null)
		{
			SAEffect voice;
			this.voiceReactions.TryGetValue(reaction, out voice);
			if (voice != null)
			{
				AudioManager.PlayEffect(voice, 0f, this._voiceVolume, -1f);
			}
		}
	}

	private bool WillReact(float probabilityToReact)
	{
		// A probability near 1 always reacts, ignoring the penalty, and near 0 never reacts. Any
		// other value needs a random roll below it and 4 s since the last reaction. At p=0.5 only
		// 2 s after a reaction, this is false whatever the roll.
		return Mathf.Approximately(probabilityToReact, 1f) || (!Mathf.Approximately(probabilityToReact, 0f) && UnityEngine.Random.value < probabilityToReact && Time.time > this._lastTimeReacted + this._reactionPenaltyTime);
	}

	public CharacterReactionType GetToolReaction(ToolType toolType)
	{
		CharacterReactionType result;
		// Any tool other than None maps to StyleStart.
		if (toolType == ToolType.None)
		{
			result = CharacterReactionType.None;
		}
		else
		{
			result = CharacterReactionType.StyleStart;
		}
		return result;
	}

	/// <summary>
	/// This and the three wrappers below log the call when debugAnimationNames is set, then forward
	/// it to the Animation component.
	/// </summary>
	private void CrossFade(string animationName, float fadeTime, PlayMode playMode = PlayMode.StopSameLayer)
	{
		if (this.debugAnimationNames)
		{
			Debug.Log(string.Concat(new object[]
			{
				"CrossFade || Name: ",
				animationName,
				" Fade: ",
				fadeTime,
				" PlayMode: ",
				playMode
			}));
		}
		this._animation.CrossFade(animationName, fadeTime, playMode);
	}

	private void CrossFadeQueued(string animationName, float fadeTime, QueueMode queueMode)
	{
		if (this.debugAnimationNames)
		{
			Debug.Log(string.Concat(new object[]
			{
				"CrossFadeQueued || Name: ",
				animationName,
				" Fade: ",
				fadeTime,
				" QueueMode: ",
				queueMode
			}));
		}
		this._animation.CrossFadeQueued(animationName, fadeTime, queueMode);
	}

	private void PlayQueued(string animationName, QueueMode queueMode)
	{
		if (this.debugAnimationNames)
		{
			Debug.Log("PlayQueued || Name: " + animationName + " QueueMode: " + queueMode);
		}
		this._animation.PlayQueued(animationName, queueMode);
	}

	private void Play(string animationName)
	{
		if (this.debugAnimationNames)
		{
			Debug.Log("Play || Name: " + animationName);
		}
		this._animation.Play(animationName);
	}

	/// <summary>
	/// Built by RefreshReactions, mapping each type to its clip pool after replacers are applied.
	/// </summary>
	[NonSerialized]
	public Dictionary<CharacterReactionType, List<AnimationClip>> reactions;

	/// <summary>
	/// Built by RefreshReactions from the first audio event of each type.
	/// </summary>
	[NonSerialized]
	public Dictionary<CharacterReactionType, SAEffect> voiceReactions;

	private bool _isEntering = true;

	private List<AnimationClip> _idleLoops;

	private List<AnimationClip> _idleBreakups;

	private List<AnimationClip> _blowdryAnimationLoops;

	private List<AnimationClip> _towelAnimationLoops;

	private List<AnimationClip> _enterAnimations;

	private List<AnimationClip> _beardReactions;

	private List<AnimationClip> _propsReactions;

	private List<AnimationClip> _characterSelectReactions;

	private AnimationLoopWithStartEnd _facesprayAnimation;

	private AnimationLoopWithStartEnd _reactionSmall;

	private AnimationLoopWithStartEnd _reactionBig;

	private AnimationLoopWithStartEnd _beardStationAnimation;

	private AnimationLoopWithStartEnd _propsStationAnimation;

	private AnimationLoopWithStartEnd _showerAnimation;

	private AnimationLoopWithStartEnd _beardGrowingAnimation;

	private AnimationLoopWithStartEnd _growAnimation;

	private bool _leanHasReferences;

	private AnimationState _leanLeft;

	private AnimationState _leanRight;

	/// <summary>
	/// Rate factors applied as deltaTime multiples: 6 for easing the lean toward its target and 8
	/// for decaying the target to 0.
	/// </summary>
	private float _leanTargetReachSpeed = 6f;

	private float _leanAnnihilationSpeed = 8f;

	[NonSerialized]
	public CharacterLoopType currentLoopType;

	[NonSerialized]
	private Character _character;

	[NonSerialized]
	private Animation _animation;

	[NonSerialized]
	private GameObject _characterGameObject;

	/// <summary>
	/// Filled by Initialize and updated together by RefreshReactions,
	/// SetAnimationDistortersInversion and LateUpdateAfterAnimation.
	/// </summary>
	private List<DistortAnimationPosition> _positionAnimationDistorters = new List<DistortAnimationPosition>();

	private List<DistortAnimationRotation> _rotationAnimationDistorters = new List<DistortAnimationRotation>();

	/// <summary>
	/// Start of the salon entry window; infinity until PlayEnter sets it.
	/// </summary>
	private float _timeOfEntering;

	private float _enterAnimationLength;

	private int _selectedEnterAnimation;

	private bool _isSalon;

	private bool _hadTouch;

	private Vector3 _lookAtTouch;

	private float _lastTouchTime;

	/// <summary>
	/// Seconds, 1–2, that the gaze stays on the last touch after release.
	/// </summary>
	private float _keepLookAtTouchTime;

	public Transform[] toungeTransforms;

	private Vector3[] _initialToungePositions;

	/// <summary>
	/// Seconds left during which the tongue is pinned to its rest positions.
	/// </summary>
	private float _dragInToungeTime;

	private TimedSoundEffectRunner salonEntrySoundEffectsRunner;

	/// <summary>
	/// Time of the next scheduled idle breakup.
	/// </summary>
	private float _nextIdleBreakup;

	private bool _isPlayingEntrysounds;

	/// <summary>
	/// Current lean in -1..1, where negative means left and positive means right.
	/// </summary>
	private float _leanAmount;

	private float _leanTargetAmount;

	/// <summary>
	/// The root position before lean, and the position with lean applied, used to detect a pose
	/// that no animation rewrote since the last frame.
	/// </summary>
	private Vector3 _unleanedRootPosition;

	private Vector3 _leanedRootPosition;

	/// <summary>
	/// Start times of the last Small and Big expressions, and the length of whichever expression
	/// ran last.
	/// </summary>
	private float _lastTimeExpressionSmall;

	private float _lastTimeExpressionBig;

	private float _lastExpressionLength;

	private float _expressionIdleLength = 1.5f;

	/// <summary>
	/// Seconds after a reaction before chance-based reactions and expressions are allowed again.
	/// </summary>
	private float _reactionPenaltyTime = 4f;

	private bool _inBeardMode;

	private bool _hasBeardReferences;

	private bool _hasBeardReactionReference;

	private bool _inPropsMode;

	private bool _hasPropsReferences;

	private bool _hasPropsReactionReference;

	private bool _inPhotoFacesMode;

	private bool _hasPhotofacesReferences;

	/// <summary>
	/// Photo timing: _photofaceTime counts seconds since the last switch, and the switch and idle
	/// start times are measured on that clock.
	/// </summary>
	private float _photofaceTimeEnded;

	private float _photofaceTime;

	private float _photofaceSwitchTime;

	private float _photofaceNextPossibleTime;

	private AnimationClip _nextPhotofaceIdleClip;

	private float _nextPhotofaceIdleStartTime;

	private bool _userCanSwitchPhotofaces;

	private string _nextTransitionName;

	private float _voiceVolume = 0.6f;

	/// <summary>
	/// Time and clip length of the last reaction, used by the penalty checks and the idle-breakup
	/// spacing.
	/// </summary>
	private float _lastTimeReacted;

	private float _lastReactionLength;
}
