using UnityEngine;

/// <summary>
/// Deactivates the object in Awake when its filter did not pass.
/// </summary>
public class DeviceLock : MonoBehaviour
{
    public DeviceLockFilter LockFilter;
		
	//Will disable the gameobject if we are not actably using it
	void Awake()
    {
        if (!LockFilter.Passed)
        {
            gameObject.SetActive(false);
        }
    }
}
