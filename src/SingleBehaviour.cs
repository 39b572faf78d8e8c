/*
 * Keeps the last enabled T in Instance, and disabling any instance resets Instance to null.
 */
using UnityEngine;

public class SingleBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
	private static T _instance;
	
	public static T Instance {
		get {
			return _instance;
		}
	}
	
	protected void OnEnable() {
		_instance = this as T;
	}
	
	protected void OnDisable() {
		_instance = null;
	}
}
