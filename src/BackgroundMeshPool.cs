/*
 * Keeps a ring of ten clones of a background prefab, so a new mesh can enter while the previous
 * clone plays its leave animation. Setup must run before Show, Hide or Load, because it creates
 * the array. _backgroundIndex marks the clone currently shown.
 */
using UnityEngine;

public class BackgroundMeshPool : MonoBehaviour {

	public BackgroundMeshInfo backgroundPrefab;
	private BackgroundMeshInfo[] _backgroundGUIMeshPool;
	private int _backgroundIndex;
	
	public void Setup(Mesh backgroundMesh) {
		_backgroundGUIMeshPool = new BackgroundMeshInfo[10];
		for(int i = 0; i < _backgroundGUIMeshPool.Length; i++) {
			BackgroundMeshInfo bg = Instantiate(backgroundPrefab,backgroundPrefab.transform.position, backgroundPrefab.transform.rotation) as BackgroundMeshInfo;
			bg.transform.parent = backgroundPrefab.transform.parent;
			bg.gameObject.SetActive(false);
			_backgroundGUIMeshPool[i] = bg;
		}
		// The prefab itself only serves as a template and stays hidden; all visible backgrounds
		// are clones.
		backgroundPrefab.gameObject.SetActive(false);
		_backgroundGUIMeshPool[_backgroundIndex].Enter(backgroundMesh);
	}
	
	public void Show() {
		_backgroundGUIMeshPool[_backgroundIndex].Show();
	}
	
	public void Hide() {
		_backgroundGUIMeshPool[_backgroundIndex].Hide();
	}
	
	public void Load(Mesh backgroundMesh) {
		_backgroundGUIMeshPool[_backgroundIndex].Leave();
		
		// Load has the current clone leave before advancing, so index 9 wraps to 0 and that clone
		// enters with the new mesh.
		_backgroundIndex = (_backgroundIndex + 1) % _backgroundGUIMeshPool.Length;
		_backgroundGUIMeshPool[_backgroundIndex].Enter(backgroundMesh);
	}
}
