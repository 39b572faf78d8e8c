/*
 * Keeps the HairType list and two pools for hair cuts: HairCutoff objects and HairCutOffInfo
 * records. Init must run in play mode before either pool getter is used. It initialises every hair
 * type, builds both pools with 80 entries and derives the small-cut thresholds from the shared
 * game state. GetHairCutoffInfo claims a free info record under a lock and caps how many small
 * cuts are handed out between LateTick calls, which reset that count. The static Instance looks
 * the manager up through whichever root, game or main menu, exists.
 */
using System;
using UnityEngine;

public class HairTypeManager : MonoBehaviour
{
	#region members
	/// <summary>
	/// Prefers the game root's manager, falls back to the main menu's, and is null when neither
	/// root exists.
	/// </summary>
	public static HairTypeManager Instance
	{
		get
		{
			if (RootBehaviour<Game>.Instance != null)
			{
				return RootBehaviour<Game>.Instance.hairTypeManager;
			}
			else if (RootBehaviour<MainMenuManager>.Instance != null)
			{
				return RootBehaviour<MainMenuManager>.Instance.hairTypeManager;
			}
			return null;
		}
	}
	/// <summary>
	/// Returns popTransition of the first matching entry; false when there is no manager or no
	/// match.
	/// </summary>
	public static bool HairTypeHasPopTransition(HairTypeEnum hairType)
	{
		HairTypeManager manager = Instance;
		if (manager != null)
		{
			for(int i=0; i<manager.hairTypes.Length; i++)
			{
				HairType ht = manager.hairTypes[i];
				if (ht.hairType == hairType)
				{
					return ht.popTransition;
				}
			}
		}
		return false;
	}
		
	public HairType[] hairTypes;
	public HairCutoff hairCutOffPrefab;

	#region pool
	[NonSerialized]
	int _hairCutOffPoolSize = 80;
	int _smallCutOffsDone = 0;
	ObjectPool<HairCutoff> _hairCutOffsPool;
	HairCutOffInfo[] _hairCutOffInfoPool;
	/// <summary>
	/// Both thresholds start at 10, but Init replaces them with values derived from shared game
	/// state.
	/// </summary>
	int _startIndexForSmallCutOff = 10;
	int _maxSmallCutOffsPerFrame = 10;
	#endregion
	#endregion

	#region called methods
	public void Init(Transform parentTransform)
	{
		// Outside play mode nothing is built and the pools stay null, so the pool getters need
		// Init to have run while playing.
		if (Application.isPlaying)
		{
			for (int i = 0; i < hairTypes.Length; i++)
			{
				hairTypes[i].Init ();
			}

			// POOL CREATION
			_hairCutOffInfoPool = new HairCutOffInfo[_hairCutOffPoolSize];
			for(int i=0; i<_hairCutOffPoolSize; i++)
			{
				_hairCutOffInfoPool[i] = new HairCutOffInfo();
			}
			_hairCutOffsPool = new ObjectPool<HairCutoff>(hairCutOffPrefab, _hairCutOffPoolSize , parentTransform, true);
			// A cut starting past 75% of a hair's points counts as small; e.g. 20 points per hair
			// gives 15, so start index 16 or more is small.
			_startIndexForSmallCutOff = (int) (SharedGameState.numberOfPointsPerHair * 0.75f);
			// E.g. 50 cutoffs gives 20; because the check below uses '>', counts 0 through 20
			// still pass, so up to 21 small cuts go through per frame.
			_maxSmallCutOffsPerFrame = (int) (SharedGameState.Instance.numberOfCutoffs * 0.4f);
		}
	}

	public void Unsetup()
	{
		if (_hairCutOffsPool != null)
		{
			_hairCutOffsPool = null;
			_hairCutOffInfoPool = null;
		}
	}

	/// <summary>
	/// Restarts the small-cut count, so the per-frame cap covers the cuts made between two LateTick
	/// calls.
	/// </summary>
	public void LateTick ()
	{
		_smallCutOffsDone = 0;
	}

	/**
     * Get an instance from the pool.
	 */
	public HairCutoff GetHairCutoff()
	{
		return _hairCutOffsPool.Get();
	}
	#endregion


	#region public methods
	public HairType GetHairType (HairTypeEnum hairTypeEnum)
	{
		for (int i = 0; i < hairTypes.Length; i++)
		{
			if (hairTypes[i].hairType == hairTypeEnum)
			{
				return hairTypes[i];
			}
		}
		return null;
	}

	/**
     * Get a valid cutOffInfo or null if the cutoff should not be done
	 */
	public HairCutOffInfo GetHairCutoffInfo (Hair h, Vector3 cutDirection, int startIndex)
	{
		// Large cuts are never capped; only small ones are counted and refused.
		bool small = (startIndex > _startIndexForSmallCutOff);
		if (small && _smallCutOffsDone > _maxSmallCutOffsPerFrame)
		{
			return null;
		}
		for (int i = 0; i < _hairCutOffPoolSize; i++)
		{
			HairCutOffInfo cutOffInfo = _hairCutOffInfoPool[i];
			bool setHaircutOffInfo = false;
			// Checking and claiming under a lock on the entry keeps two callers that lock the same
			// entry from both claiming it.
			lock(cutOffInfo)
			{
				if (cutOffInfo.isFree)
				{
					cutOffInfo.isFree = false;
					setHaircutOffInfo = true;
				}
			}
			if (setHaircutOffInfo)
			{
				bool filled = cutOffInfo.SetHairCutOffInfo(h, cutDirection, startIndex);
				// On failure the entry is freed again, so a failed cut does not leak it from the pool.
				if (!filled)
				{
					cutOffInfo.isFree = true;
				}
				else
				{
					// A small cut is counted only once its entry has actually been filled.
					if (small)
					{
						_smallCutOffsDone++;
					}
					return cutOffInfo;
				}
			}
		}
		// Null when every entry is in use or every free entry failed to fill.
		return null;
	}
	#endregion
}
