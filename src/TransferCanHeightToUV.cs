/*
 * Bakes each mesh's normalized height into uv2.y once, at Start. It merges the world bounds of all
 * renderers, maps that box's min and max into each object's local space, stores (y - bottom) /
 * height clamped to 0..1, and then destroys this component.
 */
using UnityEngine;

public class TransferCanHeightToUV : MonoBehaviour {

	public Renderer[] renderers;

	void Start () {
		Bounds bounds = renderers[0].bounds;
		for (int i = 1; i < renderers.Length; i++) {
			bounds.Encapsulate(renderers[i].bounds);
		}

		Vector3 worldMin = bounds.min;
		Vector3 worldMax = bounds.max;

		foreach (Renderer rend in renderers) {
			GameObject go = rend.gameObject;
			Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
			Vector3[] vertices = mesh.vertices;
			Vector2[] heightUVs = new Vector2[vertices.Length];

			float bottom = go.transform.InverseTransformPoint(worldMin).y;
			float top = go.transform.InverseTransformPoint(worldMax).y;
			float height = top - bottom;

			for (int v = 0; v < vertices.Length; v++) {
				// For example, bottom 0, top 2 and vertex y 0.5 give 0.25; x stays 0.
				heightUVs[v].y = Mathf.Clamp01((vertices[v].y - bottom) / height);
			}
			mesh.uv2 = heightUVs;
		}

		Destroy(this);
	}
}
