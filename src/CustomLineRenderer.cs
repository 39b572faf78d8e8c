/*
 * Writes one hair strand as a ribbon into a shared HairRenderer's arrays, where point i owns the
 * vertex pair at indexOffset + 2i and indexOffset + 2i + 1. Awake sizes the point list from the
 * shared points-per-hair count. UpdateMesh extrudes the points into positions; curl and shaved
 * frames pick cells of a 32 by 8 UV atlas, and the color remaps stretch colors along the strand.
 * Each writer marks the changed arrays dirty on the renderer.
 */
using UnityEngine;

public class CustomLineRenderer : MonoBehaviour
{
	public CustomLineVertex[] points;
	public int materialIndex = 0;
	int _index = 0;

	public float width;
	Vector3 _faceNormal = new Vector3(0,0,1);
	public float length = 0;
	public float animateSinusoidalGrowFactor = 0;

	public int columns = 4;
	public int rows = 8;
	public int indexOffset = 0;

	public int rootColorIndexOffset = 0;
	public bool flipped = false;
	float perHairSectionDy;
	public int vertexCount = 0;
	public bool isInvisible = false;
	
	public float randomWidthGrow01;

	public float hairHighlightChannelFactor;
	/// <summary>
	/// Random.Range with ints excludes the maximum, so this is 0, 1 or 2 and shifts the highlight
	/// column.
	/// </summary>
	int _uvHighlightRandom = 0;
	public float widthMultiplier = 1.0f;
	public float stubbleTypeUVOffset = 0;
	public float hairTypeVarietyUVOffset = 0;

	private void Awake()
	{
		_uvHighlightRandom = UnityEngine.Random.Range(0, 3);
		// A per-strand factor from 0.5 to 1 that offsets the phase of the sinusoidal grow.
		randomWidthGrow01 = UnityEngine.Random.Range(0.5f, 1f);
		vertexCount = SharedGameState.numberOfPointsPerHair;
		points = new CustomLineVertex[vertexCount];

		for (int i = 0; i < vertexCount; i++)
		{
			points[i] = new CustomLineVertex();
		}

		_index = 0;
		// Spacing the points this way makes a strand span exactly one 1/8 atlas row; for example,
		// 9 points step by 0.015625.
		perHairSectionDy = 0.125f / (SharedGameState.numberOfPointsPerHair - 1);
	}

	[Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.NullChecks, false), Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.DivideByZeroChecks, false), Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.ArrayBoundsChecks, false)]
	public void HideVerts(float z)
	{
		// Only z changes for both vertices of every point, and x and y are kept.
		for (int i = 0; i < vertexCount; i++)
		{
			hairRenderer.vertices[indexOffset + i * 2].z = z;
			hairRenderer.vertices[indexOffset + i * 2 + 1].z = z;
		}
		hairRenderer.SetDirtyVertices();
		hairRenderer.SetDirtyUvs();
	}

	[Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.NullChecks, false), Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.DivideByZeroChecks, false), Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.ArrayBoundsChecks, false)]
	public void UpdateMesh()
	{
		Vector3 normal = Vector3.zero;
		Vector3 direction = Vector3.up;
		Vector3 newNormal = normal;
		Vector3 inflateDirection = Vector3.zero;

		int i;
		float len, newWidth, displacement, yValue;
		float storedWidth = width * widthMultiplier;
		float oldWidth = storedWidth;

		// Each point is offset along the bisector of the previous and current segment normals,
		// each normal being (dy, -dx) normalized. Dividing the width by the bisector sum's length
		// keeps the offset magnitude equal to the width. The first point's previous normal is
		// zero, so it uses its own normal.
		for (i = 0; i < vertexCount-1; i++)
		{
			if (i == 1)
				oldWidth = storedWidth;

			var p = points[i].position;
			direction = points[i + 1].position - p;
			newNormal.x = direction.y;
			newNormal.y = -direction.x;

			len = Mathf.Sqrt(newNormal.x * newNormal.x + newNormal.y * newNormal.y);
			newNormal.x = newNormal.x / len;
			newNormal.y = newNormal.y / len;

			inflateDirection.x = normal.x + newNormal.x;
			inflateDirection.y = normal.y + newNormal.y;
			len = Mathf.Sqrt(inflateDirection.x * inflateDirection.x + inflateDirection.y * inflateDirection.y);

			newWidth = oldWidth / len;

			// The wobble scales the width by 0.8 plus up to the factor. The factor decays by
			// Game.deltaTime per segment, not per call.
			if (animateSinusoidalGrowFactor > 0)
			{
				yValue = (1 + Mathf.Sin((Game.time * 12 + length* (randomWidthGrow01+1)) - i)) * 0.5f;
				newWidth *= 0.8f + yValue*animateSinusoidalGrowFactor;
				animateSinusoidalGrowFactor = Mathf.MoveTowards(animateSinusoidalGrowFactor, 0, Game.deltaTime);
			}

			inflateDirection.x = inflateDirection.x * newWidth;
			inflateDirection.y = inflateDirection.y * newWidth;

			hairRenderer.vertices[i * 2 + indexOffset] = p - inflateDirection;
			hairRenderer.vertices[i * 2 + 1 + indexOffset] = p + inflateDirection;

			normal = newNormal;
		}

		// The last point has no following segment, so it reuses the last direction. Crossing that
		// direction with +z gives (dy, -dx, 0), the same side convention as the loop.
		i = vertexCount - 2;

		displacement = width * widthMultiplier;
		normal = Vector3.Cross(direction, _faceNormal).normalized * displacement;

		Vector3 p2 = points[i + 1].position;

		hairRenderer.vertices[i * 2 + 2 + indexOffset] = p2 - normal;
		hairRenderer.vertices[i * 2 + 3 + indexOffset] = p2 + normal;

		hairRenderer.SetDirtyVertices();
		hairRenderer.SetDirtyUvs();
	}

	[Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.NullChecks, false), Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.DivideByZeroChecks, false), Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.ArrayBoundsChecks, false)]
	public void SetRootColor(Color32 aColor)
	{
		// Each strand owns one root color, at rootColorIndexOffset.
		hairRenderer.rootColors[rootColorIndexOffset] = aColor;
		hairRenderer.SetDirtyColors();
	}

	public static Color32 black = new Color32(0, 0, 0, 255);

	[Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.NullChecks, false), Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.DivideByZeroChecks, false), Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.ArrayBoundsChecks, false)]
	public void RemapColorDueToCutAtPercentage(float percentage)
	{
		// Point i takes the color sampled at i × percentage. Walking downward reads lower indices
		// before they are overwritten when percentage is at most 1. For example, with percentage
		// 0.5, i = 3 blends points 1 and 2 halfway, so the first half of the strand is stretched
		// over all of it.
		int maxPointIndex = vertexCount - 1;

		for (int i = vertexCount - 1; i >= 0; i--)
		{
			float floatIndex = i * percentage;
			int index0 = Mathf.Min(Mathf.FloorToInt(floatIndex), maxPointIndex);
			int index1 = Mathf.Min(index0 + 1, maxPointIndex);

			float lerp = floatIndex - index0;

			index0 = index0 * 2 + indexOffset;
			index1 = index1 * 2 + indexOffset;

			int colorOffset = i * 2 + indexOffset;

			hairRenderer.colors[colorOffset] = Color32.LerpUnclamped(hairRenderer.colors[index0], hairRenderer.colors[index1], lerp);
			hairRenderer.colors[colorOffset + 1] = hairRenderer.colors[colorOffset];
		}

		hairRenderer.SetDirtyColors();
	}

	[Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.NullChecks, false), Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.DivideByZeroChecks, false), Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.ArrayBoundsChecks, false)]
	public void RemapColorGrowthAtPercentage(float percentage, Color32[] meshColors, float lerp = 1f )
	{
		int maxPointIndex = vertexCount-1;
		// The source meshColors is indexed from 0 without indexOffset, and its sampled color is
		// blended into the existing one by lerp, which Color32.Lerp clamps to 0..1.
		percentage = Mathf.Min(percentage, 2);

		for (int i = 0; i < vertexCount; i++)
		{
			float floatIndex = i * percentage;
			int index0 = Mathf.Min(Mathf.FloorToInt(floatIndex), maxPointIndex);
			int index1 = Mathf.Min(index0 + 1, maxPointIndex);

			float l = floatIndex - index0;

			index0 *= 2;
			index1 *= 2;

			int colorOffset = i * 2 + indexOffset;
			hairRenderer.colors[colorOffset] = Color32.Lerp(hairRenderer.colors[colorOffset], Color32.LerpUnclamped(meshColors[index0], meshColors[index1], l), lerp);
			hairRenderer.colors[colorOffset + 1] = hairRenderer.colors[colorOffset];
		}
		hairRenderer.SetDirtyColors();
	}

	public void SetCurlFrame(int frame)
	{
		// Negative frames are clamped to 0 before the UVs are rebuilt.
		_index = frame;
		if(_index < 0)
			_index = 0;

		UpdateCurls();
	}

	public HairRenderer hairRenderer;

	[Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.NullChecks, false), Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.DivideByZeroChecks, false), Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.ArrayBoundsChecks, false)]
	public void SetShavedFrame(int frame)
	{
		int i;
		float c, v;
		int index;

		if (isInvisible)
		{
			// An invisible strand gets UV (0, 0) at every vertex.
			for (i = 0; i < vertexCount; i++)
			{
				hairRenderer.uvs[i * 2 + indexOffset] =
				hairRenderer.uvs[i * 2 + indexOffset + 1] = new Vector2(0, 0);
			}

		}
		else
		{
			// The column's right edge is (frame + 1) / 32 plus the stubble offset, and one side is
			// set a column to the left. Flipped swaps which vertex gets the left edge. v runs from
			// 0 to just under 1/32.
			c = frame * 1f / 32f + 1f / 32f + stubbleTypeUVOffset;
			v = 0;
			for (index = 0; index < vertexCount; index++)
			{
				v = index * 1f / 32f / vertexCount;
				hairRenderer.uvs[index * 2 + indexOffset] = hairRenderer.uvs[index * 2 + indexOffset + 1] = new Vector2(c, v);

				if (flipped)
					hairRenderer.uvs[index * 2 + indexOffset].x = c - 1f / 32f;
				else
					hairRenderer.uvs[index * 2 + indexOffset + 1].x = c - 1f / 32f;
			}
		}

		Vector2 t;
		for (i = 0; i < vertexCount; i++)
		{
			// Both vertices take the first vertex's uvs2 y with x zeroed.
			t = hairRenderer.uvs2[i * 2 + indexOffset];
			t.x = 0;
			hairRenderer.uvs2[i * 2 + indexOffset] = hairRenderer.uvs2[i * 2 + 1 + indexOffset] = t;
		}
		hairRenderer.SetDirtyUvs();
	}

	void UpdateCurls()
	{
		Vector2 t;
		// The frame indexes a 32 column by 8 row atlas, with rows counted from the top. For
		// example, frame 40 gives column 8 and row 1, so c = 0.25 and v = 0.75.
		var uTab = _index % 32;
		var vTab = (_index / 32) % 8;

		float c = uTab * 1f / 32f;
		float v = 1 - vTab * 1f / 8f - 1f / 8f;

		var isBraid = false;
		// Only row 4 (v = 0.375) falls strictly between 0.25 and 0.5. It is treated as a braid,
		// with u taken from the variety offset and v remapped by the braid curve over the point's
		// normalized index.
		if (v > 0.25f && v < 0.5f)
		{
			c = hairTypeVarietyUVOffset;
			isBraid = true;

		}

		for (int i = 0; i < vertexCount; i++)
		{
			Vector2 curlUv = new Vector2(c, v + (i * perHairSectionDy));

			var index = i * 2 + indexOffset;
			var nextIndex = index + 1;

			if (isBraid)
			{
				curlUv.y = v + AnimationCurveManager.Instance.braidUVRemap.Evaluate(((float)(i)) / (vertexCount - 1)) * 1f / 8f;
			}

			hairRenderer.uvs[index] =
			hairRenderer.uvs[nextIndex] = curlUv;

			if (flipped)
				hairRenderer.uvs[nextIndex].x = c + 1f / 32f;
			else
				hairRenderer.uvs[index].x = c + 1f / 32f;

			if (hairHighlightChannelFactor > 0)
			{
				t = hairRenderer.uvs2[index];

				// The highlight column depends on the band of v, plus the strand's random 0 to 2,
				// and is converted to u in 1/32 steps. The paired vertex sits one column further.
				var highlight = 9f;
				if (curlUv.y <= 0.25f)
					highlight = 3f;
				else if (curlUv.y <= 0.5f)
					highlight = 15f;
				else if (curlUv.y <= 0.75f)
					highlight = 9f;
				else if (curlUv.y <= 0.875f)
					highlight = 12f;
				else if (curlUv.y <= 1f)
					highlight = 6f;

				highlight += _uvHighlightRandom;

				t.x = highlight * 1f / 32f;
				if (isBraid)
					t.x = t.x + c;

				hairRenderer.uvs2[index] = t;
				hairRenderer.uvs2[nextIndex] = t;
				hairRenderer.uvs2[nextIndex].x += 1f / 32;
			}
		}

		hairRenderer.SetDirtyUvs();
	}

	public void UpdateShadow(float shadowStrength)
	{
		for (int i = 0; i < vertexCount; i++)
		{
			var index = i * 2 + indexOffset;
			var nextIndex = index + 1;
			var v = hairRenderer.uvs2[index].y;

			// Lerp clamps the strength, so rowOffset runs from 3 to 13; for example, strength 0.55
			// gives 8. The integer part of v picks the row and the fraction gives the position
			// along the strand.
			var rowOffset = 3 + Mathf.FloorToInt(Mathf.Lerp(0, 10, shadowStrength));
			v = i / (float)vertexCount + rowOffset;

			hairRenderer.uvs2[index].y = v;
			hairRenderer.uvs2[nextIndex].y = v;
		}

		hairRenderer.SetDirtyUvs();
	}

	public void SetWidthMultiplier(float multiplier)
	{
		widthMultiplier = multiplier;
	}

	public float GetWidthMultiplierWithMinMaxWidthOf(float multiplier, float minWidth, float maxWidth)
	{
		var finalWidth = width * multiplier;

		if (finalWidth > maxWidth)
		{
			return maxWidth / width;
		}
		else if (finalWidth < minWidth)
		{
			return minWidth / width;
		}
		else
		{
			return multiplier;
		}
	}
}

public class CustomLineVertex
{
	public Vector3 position = Vector3.zero;
	public Color32 color = default;
	public float width = 0.01f;
}
