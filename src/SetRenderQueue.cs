using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue")]

// Use this script to specify the RenderQueue on Mobile. Note that integrated graphics systems (like Intel GMA) do not support RenderQueues > 2501 — so try to use as lower number as you possibly could for better effect. 
// So as a guideline, objects rendering in Geometry pass should use 2001..2500 RenderQueue, objects rendering in AlphaTest pass should use 2501..3000 Renderqueue.

public class SetRenderQueue : MonoBehaviour {
	
	//If the material (which is attached to the refferenced object), is using more than one material (i.e. has the multipass technique implemented) 
	//you can specify each different material's render queue (or just one material, if you wish so)
	[SerializeField]
	protected int[] m_queues = new int[] { 3000 };
	
	protected void Start() {
		// materials returns per-renderer instances. Queues apply by index, and extra entries on
		// either side are ignored.
		Material[] materials = GetComponent<Renderer>().materials;
		for (int i = 0; i < materials.Length && i < m_queues.Length; ++i) {
			materials[i].renderQueue = m_queues[i];
		}
	}
	
	// If you change the shader of a material, you need to reapply the queue.
	public void Apply() {
		// Reapplies the queues to the renderer's current materials.
		Start();
	}
	
	// Clean up material instances when we're destroyed.
	protected void OnDestroy() {
		// The per-renderer material instances are not freed with the object, so they are destroyed
		// here.
		foreach (Material material in GetComponent<Renderer>().materials) {
			GameObject.Destroy(material);
		}
	}
}
