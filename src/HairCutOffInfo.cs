/*
 * Captures the part of a hair strip beyond a cut point into its own vertex, colour, UV and
 * triangle buffers, along with cut metadata. CopyDataToMesh, GetHairColor and Animate read those
 * buffers, so SetHairCutOffInfo must first succeed. Animate passes this object to a HairCutoff,
 * and Destroy drops the buffers and marks the object free.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HairCutOffInfo
{
	public CustomLineRenderer lineRenderer;

	/// <summary>
	/// The buffers are allocated at the full strip length on first use and reused until Destroy.
	/// </summary>
	private Vector3[] _verts;

	private Color32[] _colors;

	private Vector2[] _uvs;

	private Vector2[] _uvs2;

	private List<int> _tris;

	[NonSerialized]
	public bool isFree = true;

	public Vector3 cutDirection;

	public Vector3 cutPosition;

	public float cutLength;

	public bool isBackHair;

	public bool isFacialHair;

	public bool isShaved;

	public float wetFactor;

	public HairTypeEnum hairType;

	public EffectType effectType;

	/// <summary>
	/// Clamped count of vertices copied by the last SetHairCutOffInfo call.
	/// </summary>
	private int _numVertsInArray;

	public HairCutOffInfo()
	{
		_verts = null;
		_colors = null;
		_uvs = null;
		_uvs2 = null;
		_tris = null;
	}

	public bool SetHairCutOffInfo(Hair hair, Vector3 cutDirection, int cutIndex)
	{
		this.cutDirection = cutDirection;
		hairType = hair.hairType;
		effectType = hair.effectType;
		lineRenderer = hair.customLineRenderer;
		isBackHair = hair.isBackHair;
		isFacialHair = hair.isBeard || hair.isMustache;
		wetFactor = hair.wetFactor;
		isShaved = hair.isShaved;
		if (lineRenderer == null)
		{
			return false;
		}
		// Keeps at least the final segment, so the copied tail has four or more strip vertices.
		if (cutIndex >= lineRenderer.vertexCount - 1)
		{
			cutIndex = lineRenderer.vertexCount - 2;
		}
		int cutVertex = cutIndex * 2;
		int stripVertexCount = lineRenderer.vertexCount * 2;
		if (hair.trans == null || lineRenderer.points == null || lineRenderer.hairRenderer == null)
		{
			return false;
		}
		cutPosition = hair.trans.TransformPoint(lineRenderer.points[cutIndex].position);
		Vector3[] vertices = lineRenderer.hairRenderer.vertices;
		Color32[] colors = lineRenderer.hairRenderer.colors;
		Vector2[] uvs = lineRenderer.hairRenderer.uvs;
		Vector2[] uvs2 = lineRenderer.hairRenderer.uvs2;
		if (colors == null || uvs == null || uvs2 == null || vertices == null)
		{
			return false;
		}
		int indexOffset = lineRenderer.indexOffset;
		// For example, 10 points cut at index 4 gives cutVertex 8, 20 strip vertices and a
		// 12-vertex tail, so cutLength is 0.6 of the hair length.
		int cutVertexCount = stripVertexCount - cutVertex;
		// Kept between 3 and stripVertexCount - 1 so a strip of at least one triangle is built;
		// _numVertsInArray keeps the clamped count, the vertices filled, for colour picking.
		if (cutVertexCount <= 2)
		{
			cutVertexCount = 3;
		}
		else if (cutVertexCount >= stripVertexCount)
		{
			cutVertexCount = stripVertexCount - 1;
		}
		_numVertsInArray = cutVertexCount;
		cutLength = hair.length * ((float)cutVertexCount / (float)stripVertexCount);
		if (_verts == null)
		{
			_verts = new Vector3[stripVertexCount];
			_colors = new Color32[stripVertexCount];
			_uvs = new Vector2[stripVertexCount];
			_uvs2 = new Vector2[stripVertexCount];
			_tris = new List<int>((stripVertexCount - 2) * 3);
		}
		if (_tris == null)
		{
			return false;
		}
		_tris.Clear();
		int firstVertex = 0;
		for (int i = 0; i < cutVertexCount; i++)
		{
			// Copies from the cut vertex to the strip's end inside the renderer's shared arrays.
			int sourceIndex = i + indexOffset + cutVertex;
			_verts[i] = vertices[sourceIndex];
			_colors[i] = colors[sourceIndex];
			_uvs[i] = uvs[sourceIndex];
			_uvs2[i] = uvs2[sourceIndex];
			// The last two vertices close the final triangle but do not start one.
			if (i >= cutVertexCount - 2)
			{
				continue;
			}
			// Winding alternates on odd vertices so that every strip triangle faces the same way.
			// The 12-vertex example yields 10 triangles.
			if (i % 2 != 0)
			{
				_tris.Add(firstVertex + 2);
				_tris.Add(firstVertex + 1);
				_tris.Add(firstVertex);
			}
			else
			{
				_tris.Add(firstVertex);
				_tris.Add(firstVertex + 1);
				_tris.Add(firstVertex + 2);
			}
			firstVertex++;
		}
		if (_colors.Length > 2)
		{
			// The cut edge takes the colour of the next vertex.
			_colors[0] = (_colors[1] = _colors[2]);
		}
		return true;
	}

	public void CopyDataToMesh(Mesh _mesh)
	{
		// The mesh is updated only when the index list holds whole triangles.
		if (_tris.Count % 3 == 0)
		{
			_mesh.vertices = _verts;
			_mesh.colors32 = _colors;
			_mesh.uv = _uvs;
			_mesh.uv2 = _uvs2;
			_mesh.SetTriangles(_tris, 0);
		}
	}

	public Color32 GetHairColor()
	{
		// The integer Random.Range excludes its upper bound, so only filled vertices are picked.
		return _colors[UnityEngine.Random.Range(0, _numVertsInArray)];
	}

	public void Animate()
	{
		HairCutoff hairCutoff = RootBehaviour<Game>.Instance.hairTypeManager.GetHairCutoff();
		if (hairCutoff != null)
		{
			hairCutoff.StartAnimating(this);
		}
	}

	public void Destroy()
	{
		lineRenderer = null;
		isFree = true;
		_verts = null;
		_tris = null;
		_colors = null;
		_uvs = null;
		_uvs2 = null;
	}
}
