using System;
using System.Collections.Generic;
using UnityEngine;

public class HairCutOffInfo
{
	public CustomLineRenderer lineRenderer;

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
		// The cut needs at least one point pair after it, so the index is clamped to vertexCount -
		// 2.
		if (cutIndex >= lineRenderer.vertexCount - 1)
		{
			cutIndex = lineRenderer.vertexCount - 2;
		}
		int num = cutIndex * 2;
		int num2 = lineRenderer.vertexCount * 2;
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
		// Vertex count from the cut to the tip; for vertexCount 10 and cutIndex 3, that is 20 - 6
		// = 14.
		int num3 = num2 - num;
		// Kept between 3 and num2 - 1 so a strip of at least one triangle is built;
		// _numVertsInArray keeps the clamped count, the vertices filled, for colour picking.
		if (num3 <= 2)
		{
			num3 = 3;
		}
		else if (num3 >= num2)
		{
			num3 = num2 - 1;
		}
		_numVertsInArray = num3;
		// Cut length is the removed share of the hair; 14 of 20 vertices gives 0.7 * length.
		cutLength = hair.length * ((float)num3 / (float)num2);
		if (_verts == null)
		{
			_verts = new Vector3[num2];
			_colors = new Color32[num2];
			_uvs = new Vector2[num2];
			_uvs2 = new Vector2[num2];
			// Buffers are sized for the whole hair, so a later cut on the same info can reuse
			// them.
			_tris = new List<int>((num2 - 2) * 3);
		}
		if (_tris == null)
		{
			return false;
		}
		_tris.Clear();
		int num4 = 0;
		for (int i = 0; i < num3; i++)
		{
			int num5 = i + indexOffset + num;
			_verts[i] = vertices[num5];
			_colors[i] = colors[num5];
			_uvs[i] = uvs[num5];
			_uvs2[i] = uvs2[num5];
			// Each vertex after the first two closes one triangle of the strip, so the last two
			// start none.
			if (i >= num3 - 2)
			{
				continue;
			}
			// Odd triangles have their winding reversed so every strip triangle faces the same
			// way.
			if (i % 2 != 0)
			{
				_tris.Add(num4 + 2);
				_tris.Add(num4 + 1);
				_tris.Add(num4);
			}
			else
			{
				_tris.Add(num4);
				_tris.Add(num4 + 1);
				_tris.Add(num4 + 2);
			}
			num4++;
		}
		if (_colors.Length > 2)
		{
			_colors[0] = (_colors[1] = _colors[2]);
		}
		return true;
	}

	public void CopyDataToMesh(Mesh _mesh)
	{
		// The mesh is only updated when the index list holds whole triangles.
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

	/// <summary>
	/// Clears buffers and marks the info free for reuse; it must not be used again until refilled.
	/// </summary>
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
