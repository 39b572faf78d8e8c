/*
 * Places foam particles on the character's hairs under a touch and turns foam placement into start
 * and end sounds. Action runs each frame of a touch: once the touch has moved or waited past a
 * threshold, it asks Foam for each hair, which picks the nearest line point and attaches a sprite
 * chosen from the descriptor's texture grid. Hairs checked before any foam is added in that frame
 * get RemoveAttachedParticleAt with the complement of the foam particle type. Action only sets
 * flags; ActionMainThread and ActionEnd play the sounds from them, and ActionStart clears them for
 * each new touch.
 */
using UnityEngine;
using System;
using System.Linq;

public class ToolShavingFoam : Tool
{
	private const float minTimeToFoam = .1f;
	private const float minMovementToFoam = .1f;
	private const int maxFoamPerFrame = 2;

	public HairAttachedParticleDescriptor particleDescriptor;

	[Header("Extra")]
	public SAEffect foamActionStartSound;
	public SAEffect foamActionEndSound;

	bool _playActionStartSound;
	bool _playActionEndSound;

	SASource _foamActionStartSource;
	SASource _foamActionEndSource;

	bool _hasActionSound; //so hair foam bubbles sound does not play too much
	/// <summary>
	/// Action time of the last triggered action sound, used to space triggers at least 0.15 seconds
	/// apart.
	/// </summary>
	float _timeSinceLastPlayedActionSound;

	/// <summary>
	/// Touch travel and time since foam was last added; passing either threshold lets Action try to
	/// place foam.
	/// </summary>
	float _movementSinceLastPlacedParticle;
	float _timeSinceLastPlacedParticle;

	#region implemeted abstract members of Tool

	public override void Init()
	{
		base.Init();
		this.particleDescriptor.Init();
		// With no action sound set, Action triggers the sound on every addition instead of spacing
		// it out.
		this._hasActionSound = this.toolActionSound != null;
	}

	public override void ActionStart (STTouch touch, float deltaTime)
	{
		this._timeSinceLastPlacedParticle = minTimeToFoam + 0.01f; //-- NOTE: make the placement more reactive by immediately clicking
		this._timeSinceLastPlayedActionSound = 0;
		this._triggerActionSound = false;
		this._playActionStartSound = false;
		this._playActionEndSound = false;
		this._foamActionStartSource = null;
		this._foamActionEndSource = null;
	}

	public override void ActionEnd (STTouch touch, float deltaTime)
	{
		if (this._playActionEndSound)
		{
			// The end sound plays only if foam was added during this touch, because only Action
			// sets the flag after ActionStart cleared it.
			this._foamActionEndSource = AudioManager.PlayEffect(this.foamActionEndSound, AudioManager.GetPan(touch.Position.x), -1f, -1f);
		}
	}


	public override void Action(Tool.ToolAction action)
	{
		var addedParticle = false;
		int maxFoamPerFrameLeft = maxFoamPerFrame; //-- fast moving this tool would create lots of fluff and cripple the FPS

		var touchWorldPos = action.touchWorldPos;

		this._movementSinceLastPlacedParticle += (action.touchWorldPos - action.prevTouchWorldPos).magnitude;
		this._timeSinceLastPlacedParticle += action.deltaTime;
		// Either threshold suffices; for example, 0.05 units moved over 0.11 seconds passes on
		// time alone.
		if (this._movementSinceLastPlacedParticle > minMovementToFoam || this._timeSinceLastPlacedParticle > minTimeToFoam)
		{
			// The loop runs while the remaining count is at least 0, so up to three hairs can take
			// foam in one frame: the count goes 2, 1, 0, -1.
			for (int i = 0; i < this.character.characterHairs.hairCount && maxFoamPerFrameLeft >= 0; i++)
			{
				var hair = this.character.characterHairs.hairs[i];
				if ( Foam(hair, touchWorldPos))
				{
					addedParticle = true;
					maxFoamPerFrameLeft--;
				}

				// After the first addition this frame, later hairs skip removal, so removal only
				// reaches hairs scanned before it.
				if (!addedParticle)
				{
					hair.RemoveAttachedParticleAt(touchWorldPos, (int)~this.particleDescriptor.particleType);
				}
			}
		}
		if (addedParticle)
		{
			// Both counters reset only on a successful addition, so a touch that places nothing
			// keeps passing the thresholds every frame.
			this._movementSinceLastPlacedParticle = 0;
			if (this._hasActionSound)
			{
				// For example, with the last sound at 2.0, a frame at 2.1 does not trigger the
				// sound but one at 2.16 does.
				if (action.time > this._timeSinceLastPlayedActionSound + 0.15f)
				{
					this._triggerActionSound = true;
					this._timeSinceLastPlayedActionSound = action.time;
				}
			}
			else
			{
				this._triggerActionSound = true;
			}
            
			this._timeSinceLastPlacedParticle = 0;

			this._playActionStartSound = true;
			this._playActionEndSound = true;
		}
	}

	/// <summary>
	/// Returns true only when a new particle was attached; hairs with particleInfo set, or already
	/// holding hairPointsCount times maxParticlesPerIndex particles, are skipped.
	/// </summary>
	private bool Foam(Hair hair, Vector3 touchWorldPos)
	{
		if (hair.particleInfo == null && hair.attachedParticles.Count < hair.hairPointsCount * HairAttachedParticlesManager.maxParticlesPerIndex)
		{
			var toucPos = (Vector2)hair.trans.InverseTransformPoint(touchWorldPos);


			float minDist = 0.15f;
			int littlestDistPointIndex = -1;
			for (int i = 0; i < hair.customLineRenderer.points.Length; i ++)
			{
				var p = hair.customLineRenderer.points[i].position;
				// Uses Manhattan distance in the hair's local plane, and only points closer than
				// 0.15 qualify, with the nearest winning; offsets (0.05, 0.04) give 0.09.
				float distance = Mathf.Abs(p.x - toucPos.x) + Mathf.Abs(p.y - toucPos.y);
				if (distance < minDist)
				{
					minDist = distance;
					littlestDistPointIndex = i;
				}
			}
			if (littlestDistPointIndex < 0)
			{
				return false;
			}

			if (hair.isShaved) 
			{
				// A shaved hair places foam at index hairPointsCount, which the clamp below lowers
				// to lengthOfLineRenderer - 1 when that is smaller.
				littlestDistPointIndex = hair.hairPointsCount;
			}

			if (littlestDistPointIndex >= 0)
			{
				int clampedPlacementIndex = littlestDistPointIndex;
				if (clampedPlacementIndex < 0)
				{
					clampedPlacementIndex = 0;
				}
				else if (clampedPlacementIndex > hair.lengthOfLineRenderer - 1)
				{
					clampedPlacementIndex = hair.lengthOfLineRenderer - 1;
				}

				// -- check whether there already is an attachable particle at that location
				for (int i = 0; i < hair.attachedParticles.Count; i++)
				{
					var att = hair.attachedParticles[i];
					// A point that already holds a particle makes that particle bounce instead of
					// stacking a second one there.
					if (att.pointIndex == clampedPlacementIndex)
					{
						att.Bounce();
						return false;
					}
				}

				// -- calculate uvs for the particle
				int particleGridSize = (int)Mathf.Sqrt((float)this.particleDescriptor.totalSpritesInTexture);
				// Sprites form a square grid: 16 sprites give a 4x4 grid, and each cell spans 0.25
				// of the texture in u and v.
				float particleSpriteSize = 1f / (float)particleGridSize;
				// Picks a sprite from spriteStart to spriteStart + spriteCount - 1, offset by hair
				// id and this frame's random value; with id 5, random 0.5 and count 4, the offset
				// is (5 + 2) % 4 = 3.
				int spriteIndex = this.particleDescriptor.spriteStart + (((int)(hair.hairId * 1f) + (int)(this._perFrameRandom01 * this.particleDescriptor.spriteCount)) % this.particleDescriptor.spriteCount);

				// Get back to x/y type array indices
				int spriteIndexFlippedX = this.particleDescriptor.totalSpritesInTexture - 1 - spriteIndex;
				// Counts from the grid's far end: with 16 sprites and index 6, the flipped index 9
				// gives row 2 and column 4 - 1 - (9 - 8) = 2, so the uvs are (0.5, 0.5, 0.75,
				// 0.75).
				int yIndex = spriteIndexFlippedX / particleGridSize;
				int xIndex = particleGridSize - 1 - (spriteIndexFlippedX - yIndex * particleGridSize);

				var particleUvs = new Vector4(particleSpriteSize * xIndex, particleSpriteSize * yIndex, particleSpriteSize * xIndex + particleSpriteSize, particleSpriteSize * yIndex + particleSpriteSize);

				// -- add
				hair.AddParticleAtIndex(clampedPlacementIndex, particleUvs, this.particleDescriptor);

				return true;
			}
		}
		return false;
	}

	#endregion

	public override void ActionMainThread(Tool.ToolAction action)
	{
		base.ActionMainThread (action);

		// -- play action start sound if loop does not exist.
		if (this._playActionStartSound && this._foamActionStartSource == null)
		{
			// The source is kept until ActionStart clears it, so later additions in the same touch
			// don't start the sound again.
			this._foamActionStartSource = AudioManager.PlayEffect(this.foamActionStartSound, AudioManager.GetPan(action.touch.Position.x), -1f, -1f);
			this._playActionStartSound = false;
		}
	}
}
