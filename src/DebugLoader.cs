/*
 * Keeps one instance reachable through a static field and, on its first toggle, instantiates the
 * debug and marketing prefabs as its children, then switches the debug ones on and off. Awake logs
 * an error when a second instance appears, and the newest instance takes the static slot.
 */
using UnityEngine;

public class DebugLoader : MonoBehaviour {
	private bool _waitingForStaleTouch = true;
	public GameObject[] prefabsToLoad;
    public GameObject[] marketingPrefabs;

	bool _started;
	bool _instantiated;
	static DebugLoader _instance;

	GameObject[] _prefabInstances;

	bool _show = false;

	/// <summary>
	/// Reads the static instance, so an Awake must have run first.
	/// </summary>
	public static bool Show
	{
		get
		{
			return _instance._show;
		}
	}

	void Awake()
	{
		if ( _instance != null && _instance != this )
		{
			Debug.LogErrorFormat( "More than one DebugLoader instance!" );
		}
		_instance = this;
	}

	public static void ToggleDebugContent()
	{
	}

    void InstantiateMarketingPrefabs()
    {
        for ( int i = 0; i < marketingPrefabs.Length; i++ )
        {
            InstantiateAndParent( marketingPrefabs[i] );
        }
    }

	/// <summary>
	/// The first call creates the objects; each call then flips _show and applies it to the debug
	/// instances only, because marketing instances are not stored and their active state is not
	/// changed here.
	/// </summary>
	void ToggleDebugContentPrivate()
	{
		if ( ! _instantiated )
		{
			_instantiated = true;

			InstantiateDebugObjects();
            InstantiateMarketingPrefabs();
        }
			
		_show = !_show;

		for ( int i = 0; i < _prefabInstances.Length; i++ )
		{
			_prefabInstances[i].SetActive( _show );
		}
	}

	void InstantiateDebugObjects()
    {
		_prefabInstances = new GameObject[ prefabsToLoad.Length ];
        for ( int i = 0; i < prefabsToLoad.Length; i++ )
        {
			_prefabInstances[i] = InstantiateAndParent( prefabsToLoad[i] );
        }
    }

	GameObject InstantiateAndParent( GameObject prefab )
	{
		GameObject instance = Instantiate( prefab ) as GameObject;
		instance.transform.parent = transform;

		return instance;
	}
}
