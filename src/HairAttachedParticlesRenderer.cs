/*
 * Builds one dynamic mesh on a child GameObject with room for a fixed number of quads, and exposes
 * its vertex, UV and color arrays for particles to write into directly. Writers set the matching
 * dirty flag, and UpdateMesh copies only the flagged arrays to the mesh, recalculating bounds when
 * vertices change. The enabled property shows or hides the whole batch.
 */
using UnityEngine;

public class HairAttachedParticlesRenderer {
	private HairAttachedParticlesManager _particleManager;
	
	private MeshFilter _meshFilter;
	private MeshRenderer _meshRenderer;
	private Mesh _mesh;
	
	private GameObject _gameObject;
	
	[System.NonSerialized]
	public Vector3[] vertices;
	[System.NonSerialized]
	public Vector2[] uvs;
	[System.NonSerialized]
	public Color32[] colors;

	[System.NonSerialized]
	public bool colorsDirty;
	[System.NonSerialized]
	public bool uvsDirty;
	[System.NonSerialized]
	public bool verticesDirty;

	public Vector3[] quadVerts = new Vector3[] {
		new Vector3(-0.5f, -0.5f, 0),
		new Vector3(1, 1, 0),
		new Vector3(0, -1, 0),
		new Vector3(-1, 1, 0),
	};

	public HairAttachedParticlesRenderer(HairAttachedParticlesManager particlesManager, int maxParticles) {
		GameObject gameObject = new GameObject("HairAttachedParticleRenderer");
		gameObject.transform.position = Vector3.zero;
		gameObject.transform.parent = particlesManager.trans;
		_particleManager = RootBehaviour<Game>.Instance.hairAttachedParticlesManager;
		_gameObject = gameObject;
		_meshFilter = _gameObject.AddComponent<MeshFilter>();
		_meshRenderer = _gameObject.AddComponent<MeshRenderer>();
		// The quads are flat sprites, so shadows and probes are switched off.
		_meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		_meshRenderer.useLightProbes = false;
		_meshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
		_meshRenderer.receiveShadows = false;

		_mesh = new Mesh();
		_mesh.MarkDynamic();
		CreateMesh(maxParticles);
		_meshFilter.sharedMesh = _mesh;
		_meshRenderer.sharedMaterial = particlesManager.particleMaterial;
	}

	public bool enabled {
		get {
			return _meshRenderer != null && _meshRenderer.enabled;
		}
		set {
			if(_meshRenderer != null) {
				_meshRenderer.enabled = value;
			}
		}
	}

	/// <summary>
	/// Each quad gets two triangles, (2,3,0) and (3,2,1). For example, quad 1 uses vertices 4 to 7
	/// and indices 6 to 11: 6,7,4,7,6,5. Unwritten vertices are all zero, so their triangles have
	/// no area.
	/// </summary>
	private void CreateMesh(int maxParticles) {
		int maxVertices = maxParticles*4;
		int maxTriangles = maxParticles*6;

		vertices = new Vector3[maxVertices];
		uvs = new Vector2[maxVertices];
		colors = new Color32[maxVertices];

		int[] triangles = new int[maxTriangles];

		for (int i = 0; i < maxParticles; i++) {
			int indexStart = i*6;
			int vertexStart = i*4;
			
			triangles[indexStart] = vertexStart + 2;
			triangles[indexStart+1] = vertexStart + 3;
			triangles[indexStart+2] = vertexStart;
			triangles[indexStart+3] = vertexStart + 3;
			triangles[indexStart+4] = vertexStart + 2;
			triangles[indexStart+5] = vertexStart + 1;
		}

		_mesh.vertices = vertices;
		_mesh.uv = uvs;
		_mesh.triangles = triangles;
		_mesh.colors32 = colors;

	}
	
	public void UpdateMesh() {
		if(colorsDirty) {
			_mesh.colors32 = colors;
			colorsDirty = false;
		}
		if(uvsDirty) {
			_mesh.uv = uvs;
			uvsDirty = false;
		}
		if(verticesDirty) {
			_mesh.vertices = vertices;
			verticesDirty = false;
			_mesh.RecalculateBounds();
		}
	}

	/// <summary>
	/// The _mesh check makes a second call do nothing.
	/// </summary>
	public void OnDestroy() {
		if(_mesh != null) {
			GameObject.Destroy(_mesh);
			GameObject.Destroy(_gameObject);
			_mesh = null;
			vertices = null;
			uvs = null;
			colors = null;
			_particleManager = null;
			_gameObject = null;
		}
	}
}
