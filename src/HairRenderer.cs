using UnityEngine;
using UnityEngine.Rendering;
using Unity.IL2CPP.CompilerServices;

/// <summary>
/// Renders every hair of a character as one skinned mesh, with two vertices per point forming a
/// strip whose triangles join consecutive point pairs.
/// </summary>
[RequireComponent(typeof(SkinnedMeshRenderer))]
public class HairRenderer : MasterBehaviour
{
  private DoubleBufferedMesh doubleBufferedMesh
  {
    get
    {
      return _meshA;
    }
  }

  /// <summary>
  /// In edit mode only the renderer and its shared material are wired up; at play time a
  /// per-instance copy of the filtered hair material is made so shadow colour and scale can be set
  /// without touching the shared asset.
  /// </summary>
  public override void Init()
  {
    if (skinnedMesh == null)
      skinnedMesh = GetComponent<SkinnedMeshRenderer>();
    if (skinnedMesh.sharedMaterial == null && material != null)
      skinnedMesh.sharedMaterial = material;
    if (!Application.isPlaying)
      return;
    material = SingleBehaviour<HS3LockFilterManager>.Instance.finalHairMaterial;
    // Copying here lets Unsetup destroy this material without affecting other characters.
    material = new Material(material);
    material.SetColor("_ShadowColor", hairShadowColor);
    material.SetFloat("_CharacterScale", trans.lossyScale.x);
    // With no Game instance present, the menu's cutoff and texture are used instead.
    if (RootBehaviour<Game>.Instance == null)
    {
      material.SetFloat("_Cutoff", SingleBehaviour<HS3LockFilterManager>.Instance.finalAlphaCutOffInCharacterSelect);
      material.mainTexture = RootBehaviour<MainMenuManager>.Instance.hairTexture;
    }
    skinnedMesh.sharedMaterial = material;
    _materialInstance = material;
  }

  /// <summary>
  /// Builds the mesh once per character; later frames only rewrite vertices, colours and uvs into
  /// the same arrays, so their lengths must stay hairCount * numberOfPointsPerHair * 2.
  /// </summary>
  public void GenerateHairMesh(Character character)
  {
    _character = character;
    int hairCount = character.characterHairs.hairCount;
    int numberOfPointsPerHair = SharedGameState.numberOfPointsPerHair;
    var num1 = numberOfPointsPerHair * 2;
    var length = character.characterHairs.hairCount * num1;
    // Buffer sized at three indices per vertex, which covers the six indices written for each
    // point pair after the first.
    var num3 = length * 3;
    vertices = new Vector3[length];
    uvs = new Vector2[length];
    uvs2 = new Vector2[length];
    colors = new Color32[length];
    rootColors = new Color32[hairCount];
    rootColorsTmp = new Color32[hairCount];
    var useUnitySkinning = CharacterHairsSkinning.doUnitySkinning;
    // Four bone slots per hair when Unity skinning is used, otherwise one bone per hair.
    var num4 = !useUnitySkinning ? 1 : 4;
    var numArray = new int[num3];
    var transformArray = new Transform[hairCount * num4];
    var matrix4x4Array = new Matrix4x4[hairCount * num4];
    var boneWeightArray = new BoneWeight[length];
    var index1 = 0;
    var boneWeight = new BoneWeight();
    for (var index2 = 0; index2 < hairCount; ++index2)
    {
      var transform = character.characterHairs.hairs[index2].transform;
      boneWeight.weight0 = 1f;
      boneWeight.weight1 = 0.0f;
      boneWeight.weight2 = 0.0f;
      boneWeight.weight3 = 0.0f;
      boneWeight.boneIndex0 = index2;
      boneWeight.boneIndex1 = 0;
      boneWeight.boneIndex2 = 0;
      boneWeight.boneIndex3 = 0;
      if (useUnitySkinning)
      {
        var boneWeights = character.characterHairs.hairSkinning.boneWeights;
        // Weights and bones come in groups of four per hairId, so hairId * 4 is the first slot for
        // this hair.
        var num7 = character.characterHairs.hairs[index2].hairId * 4;
        boneWeight.weight0 = boneWeights[num7];
        boneWeight.weight1 = boneWeights[num7 + 1];
        boneWeight.weight2 = boneWeights[num7 + 2];
        boneWeight.weight3 = boneWeights[num7 + 3];
        boneWeight.boneIndex0 = num7;
        boneWeight.boneIndex1 = num7 + 1;
        boneWeight.boneIndex2 = num7 + 2;
        boneWeight.boneIndex3 = num7 + 3;
        for (var index3 = 0; index3 < 4; ++index3)
          matrix4x4Array[num7 + index3] = character.characterHairs.hairSkinning.bones[num7 + index3].worldToLocalMatrix * transform.localToWorldMatrix;
      }

      for (var index3 = 0; index3 < numberOfPointsPerHair; ++index3)
      {
        // index1 counts points across all hairs, so index4 is the first of this point's two
        // vertices.
        var index4 = index1 * 2;
        // num1 is twice the point count, so this test passes for every point of a hair.
        if (index3 < num1 - 1)
        {
          // The first point of a hair starts a strip and makes no quad, which keeps strips of
          // different hairs from being joined.
          if (index3 > 0)
          {
            var num7 = (index4 - 1) * 3;
            var num8 = index4;
            // Two triangles join the previous vertex pair (index4-2, index4-1) with this pair
            // (index4, index4+1).
            numArray[num7] = num8 - 2;
            numArray[num7 + 1] = num8 - 1;
            numArray[num7 + 2] = num8;
            numArray[num7 + 3] = num8;
            numArray[num7 + 4] = num8 - 1;
            numArray[num7 + 5] = num8 + 1;
          }

          // u runs 0 to 1 along the hair; with 5 points, point 2 gets 0.5. uv2.y uses the point
          // count as divisor, so it stays below 1.
          uvs[index4] = uvs[index4 + 1] = new Vector2(index3 / (float) (numberOfPointsPerHair - 1), 0.0f);
          uvs2[index4] = uvs2[index4 + 1] = new Vector2(0.0f, index3 / (float) numberOfPointsPerHair);
          // The second vertex of each pair gets v = 1, spanning the strip's width.
          uvs[index4 + 1].y = 1f;
          boneWeightArray[index4] = boneWeightArray[index4 + 1] = boneWeight;
          colors[index4] = colors[index4 + 1] = character.characterHairs.hairs[index2].customLineRenderer.points[index3].color;
        }

        ++index1;
      }

      if (!useUnitySkinning)
      {
        transformArray[index2 * num4] = transform;
        // Without Unity skinning each hair is its own bone, and this product gives an identity
        // bind pose.
        matrix4x4Array[index2 * num4] = transform.worldToLocalMatrix * transform.localToWorldMatrix;
      }
    }

    var mesh = new Mesh();
    mesh.name = gameObject.name;
    mesh.vertices = vertices;
    mesh.boneWeights = boneWeightArray;
    mesh.uv = uvs;
    mesh.uv2 = uvs2;
    mesh.triangles = numArray;
    mesh.bindposes = matrix4x4Array;
    mesh.colors32 = colors;
    // Marked dynamic because vertices, colours and uvs are rewritten often.
    mesh.MarkDynamic();
    mesh.RecalculateBounds();
    mesh.RecalculateNormals();
    mesh.Optimize();
    _meshA = new DoubleBufferedMesh(mesh);
    skinnedMesh.sharedMesh = mesh;
    // Vertices are moved by RasterizeHair, so culling with the built bounds could hide visible
    // hair.
    skinnedMesh.updateWhenOffscreen = true;
    // One bone quality per hair, four when Unity skinning weights are used.
    skinnedMesh.quality = num4 != 1 ? (num4 != 2 ? SkinQuality.Bone4 : SkinQuality.Bone2) : SkinQuality.Bone1;
    skinnedMesh.bones = !useUnitySkinning ? transformArray : character.characterHairs.hairSkinning.bones;
    skinnedMesh.receiveShadows = false;
    skinnedMesh.shadowCastingMode = ShadowCastingMode.Off;
    InitializeLagrange();
  }

  /// <summary>
  /// Uploads only the buffers whose dirty flag was raised since the last upload; expected at most
  /// once per frame.
  /// </summary>
  public void UpdateHairMesh()
  {
    if (_frameUpdated == Time.frameCount)
      Debug.Log("The UpdateHairMesh in HairRenderer should never be set more than once each frame.", gameObject);
    UpdateHairVertices();
    UpdateHairColors();
    UpdateHairUvs();
    _frameUpdated = Time.frameCount;
  }

  public void SetDirtyVertices()
  {
    _isDirtyVertices = true;
  }

  public void SetDirtyColors()
  {
    _isDirtyColors = true;
  }

  public void SetDirtyUvs()
  {
    _isDirtyUvs = true;
  }

  /// <summary>
  /// A dirty flag stamps the current frame; the upload is skipped while the mesh already holds that
  /// frame's data.
  /// </summary>
  private void UpdateHairVertices()
  {
    if (_isDirtyVertices)
    {
      _verticesUpdateFrame = Time.frameCount;
      _isDirtyVertices = false;
    }

    if (doubleBufferedMesh.verticesUpdateFrame == _verticesUpdateFrame)
      return;
    doubleBufferedMesh.mesh.vertices = vertices;
    doubleBufferedMesh.verticesUpdateFrame = _verticesUpdateFrame;
    skinnedMesh.sharedMesh = doubleBufferedMesh.mesh;
  }

  private void UpdateHairColors()
  {
    if (_isDirtyColors)
    {
      _colorsUpdateFrame = Time.frameCount;
      _isDirtyColors = false;
    }

    if (doubleBufferedMesh.colourUpdateFrame == _colorsUpdateFrame)
      return;
    // Vertices per hair, so num1 * index is the root pair of each hair.
    var num1 = colors.Length / rootColorsTmp.Length;
    for (var index = 0; index < rootColors.Length; ++index)
    {
      var num2 = num1 * index;
      // Root colours are put in only for the upload and the original first-point colours are
      // restored afterwards, so colours keeps the per-point values.
      rootColorsTmp[index] = colors[num2];
      colors[num2] = colors[num2 + 1] = rootColors[index];
    }

    doubleBufferedMesh.mesh.colors32 = colors;
    doubleBufferedMesh.colourUpdateFrame = _colorsUpdateFrame;
    skinnedMesh.sharedMesh = doubleBufferedMesh.mesh;
    for (var index = 0; index < rootColors.Length; ++index)
    {
      var num2 = num1 * index;
      colors[num2] = colors[num2 + 1] = rootColorsTmp[index];
    }
  }

  private void UpdateHairUvs()
  {
    if (_isDirtyUvs)
    {
      _uvsUpdateFrame = Time.frameCount;
      _isDirtyUvs = false;
    }

    if (doubleBufferedMesh.uvsUpdateFrame == _uvsUpdateFrame)
      return;
    doubleBufferedMesh.mesh.uv2 = uvs2;
    doubleBufferedMesh.mesh.uv = uvs;
    doubleBufferedMesh.uvsUpdateFrame = _uvsUpdateFrame;
    skinnedMesh.sharedMesh = doubleBufferedMesh.mesh;
  }

  /// <summary>
  /// Precomputes cubic Lagrange weights for nodes 0, 0.33, 0.66 and 1, sampled at each point;
  /// mustaches are sampled at half the step, so they cover only the first half of the curve.
  /// </summary>
  public void InitializeLagrange()
  {
    var numberOfPointsPerHair = SharedGameState.numberOfPointsPerHair;
    _lagrangeFactors = new float[numberOfPointsPerHair, 4];
    _lagrangeMustache = new float[numberOfPointsPerHair, 4];
    var numArray = new float[4]
    {
      0.0f,
      0.33f,
      0.66f,
      1f
    };
    var num1 = 0.0f;
    // With 10 points, t goes 0, 0.1, ... 0.9 for normal hair and 0, 0.05, ... 0.45 for mustaches.
    var num2 = 1f / numberOfPointsPerHair;
    var num3 = num2 * 0.5f;
    var num4 = 0.0f;
    for (var index1 = 0; index1 < numberOfPointsPerHair; ++index1)
    {
      for (var index2 = 0; index2 < 4; ++index2)
      {
        var num5 = 1f;
        var num6 = 1f;
        for (var index3 = 0; index3 < 4; ++index3)
        {
          if (index2 != index3)
            num5 = num5 * (num1 - numArray[index3]) / (numArray[index2] - numArray[index3]);
          if (index2 != index3)
            num6 = num6 * (num4 - numArray[index3]) / (numArray[index2] - numArray[index3]);
        }

        _lagrangeFactors[index1, index2] = num5;
        _lagrangeMustache[index1, index2] = num6;
      }

      num1 += num2;
      num4 += num3;
    }
  }

  /// <summary>
  /// Bounds, null and divide-by-zero checks are turned off here, so all index math below must stay
  /// in range.
  /// </summary>
  [Il2CppSetOption(Option.NullChecks, false)]
  [Il2CppSetOption(Option.ArrayBoundsChecks, false)]
  [Il2CppSetOption(Option.DivideByZeroChecks, false)]
  public void RasterizeHair(float deltaTime)
  {
    // Rebuilds the strip vertices of every dirty, visible or force-rasterised hair from its
    // control points.
    var hairs = _character.characterHairs.hairs;
    var length = hairs.Length;
    // deltaTime is a lerp factor; clamping keeps the blend toward the targets from overshooting.
    deltaTime = Mathf.Clamp01(deltaTime);
    for (var index1 = 0; index1 < length; ++index1)
    {
      var hair = hairs[index1];
      if (!hair.forceRasterisation && (!hair.hairIsDirty || hair.customLineRenderer.isInvisible))
        continue;
      var lerpFactor = deltaTime;
      if (hair.isShaved || hair.forceRasterisation)
        lerpFactor = 1f;
      hair.forceRasterisation = false;
      for (var index2 = 0; index2 < hair.lerpedP.Length; ++index2)
        hair.lerpedP[index2] = Vector2.LerpUnclamped(hair.lerpedP[index2], hair.p[index2], lerpFactor);
      var normalized = hair.lerpedP[1].normalized;
      if (!hair.isBackHair)
      {
        // Maps the direction's y from [-1, 1] to [1, 0]; a hair pointing straight down gets t = 1.
        var t = (-normalized.y + 1f) * 0.5f;
        hair.UpdateRootColor(t);
      }
      else
        hair.UpdateRootColor(1f);
      var zero = new Vector3(0.0f, 0.0f, 0.0f);
      var flag1 = hair.hairType == HairTypeEnum.Braid;
      var vector2_1 = Vector2.zero;
      var vector2_2 = Vector2.zero;
      var lagrangeFactors = !hair.isMustache ? _lagrangeFactors : _lagrangeMustache;
      for (var index2 = 0; index2 < hair.lengthOfLineRenderer; ++index2)
      {
        zero.x = 0.0f;
        zero.y = 0.0f;
        if (index2 > 0)
        {
          var hairPointsCount = hair.hairPointsCount;
          // Node 0 is skipped, so the first control point adds nothing to the curve.
          for (var index3 = 1; index3 < hairPointsCount; ++index3)
          {
            var num1 = lagrangeFactors[index2, index3];
            zero.x += hair.lerpedP[index3].x * num1;
            zero.y += hair.lerpedP[index3].y * num1;
          }
        }

        // Shifts the whole hair back along its initial direction; beards use half, mustaches none,
        // afros 10% more.
        var vector2_3 = normalized * 0.04f;
        if (hair.isBeard)
          vector2_3 *= 0.5f;
        else if (hair.isMustache)
          vector2_3 *= 0.0f;
        if (hair.hairType == HairTypeEnum.Afro)
          vector2_3 *= 1.1f;
        var num2 = 0.0011f;
        if (hair.isShaved)
          num2 = 0.0f;
        zero.x -= vector2_3.x;
        zero.y -= vector2_3.y;
        // Depth grows along the hair so later points sit further along z; shaved hair stays flat.
        zero.z = index2 * num2 * hair.length;
        if (flag1)
          zero.z *= Mathf.Lerp(1f, 1.5f, (index2 - hair.lengthOfLineRenderer * 0.2f) / (hair.lengthOfLineRenderer * 0.8f));
        if (index2 == 0)
        {
          vector2_2.x = zero.x;
          vector2_2.y = zero.y;
        }
        else if (index2 == 1 && !hair.isShaved)
        {
          vector2_1.x = zero.x - vector2_2.x;
          vector2_1.y = zero.y - vector2_2.y;
          vector2_1.Normalize();
          vector2_1 *= 0.01f;
          vector2_1.x -= zero.x;
          vector2_1.y -= zero.y;
        }

        zero.x += vector2_1.x;
        zero.y += vector2_1.y;
        hair.customLineRenderer.points[index2].position = zero;
      }

      var customLineRenderer = hair.customLineRenderer;
      var vertices = customLineRenderer.hairRenderer.vertices;
      var points = customLineRenderer.points;
      var zero1 = Vector3.zero;
      var zero2 = Vector3.zero;
      var zero3 = Vector3.zero;
      var vertexCount = customLineRenderer.vertexCount;
      var indexOffset = customLineRenderer.indexOffset;
      var num3 = customLineRenderer.width * customLineRenderer.widthMultiplier;
      var zero4 = Vector3.zero;
      for (var index2 = 0; index2 < vertexCount - 1; ++index2)
      {
        zero2.x = points[index2 + 1].position.x - points[index2].position.x;
        zero2.y = points[index2 + 1].position.y - points[index2].position.y;
        zero3.x = zero2.y;
        zero3.y = -zero2.x;
        // Each side vector sums the normals of the previous and next segments, giving a mitred
        // width at joints; for point 0 the previous normal is zero.
        zero4.x = zero1.x + zero3.x;
        zero4.y = zero1.y + zero3.y;
        var num2 = Mathf.Sqrt(zero4.x * zero4.x + zero4.y * zero4.y);
        var num4 = num3 / num2;
        if (customLineRenderer.animateSinusoidalGrowFactor > 0.0f)
        {
          var num5 = (1f + Mathf.Sin(Game.time * 12f + hair.length * (customLineRenderer.randomWidthGrow01 + 1f) - index2)) * 0.5f;
          num4 *= 0.8f + num5 * customLineRenderer.animateSinusoidalGrowFactor;
          customLineRenderer.animateSinusoidalGrowFactor = Mathf.MoveTowards(customLineRenderer.animateSinusoidalGrowFactor, 0.0f, Game.deltaTime);
        }

        zero4.x *= num4;
        zero4.y *= num4;
        var index5 = indexOffset + index2 * 2;
        vertices[index5].x = points[index2].position.x - zero4.x;
        vertices[index5].y = points[index2].position.y - zero4.y;
        vertices[index5].z = points[index2].position.z;
        vertices[index5 + 1].x = points[index2].position.x + zero4.x;
        vertices[index5 + 1].y = points[index2].position.y + zero4.y;
        vertices[index5 + 1].z = points[index2].position.z;
        zero1.x = zero3.x;
        zero1.y = zero3.y;
      }

      zero3.x = zero2.y;
      zero3.y = -zero2.x;
      var num7 = 1f / Mathf.Sqrt(zero3.x * zero3.x + zero3.y * zero3.y);
      zero3.x = zero3.x * (num7 * num3);
      zero3.y = zero3.y * (num7 * num3);
      // Last vertex pair of the hair, using the final segment's normal.
      var index6 = (vertexCount - 2) * 2 + 2 + indexOffset;
      var num8 = vertexCount - 1;
      vertices[index6].x = points[num8].position.x - zero3.x;
      vertices[index6].y = points[num8].position.y - zero3.y;
      vertices[index6].z = points[num8].position.z;
      ++index6;
      vertices[index6].x = points[num8].position.x + zero3.x;
      vertices[index6].y = points[num8].position.y + zero3.y;
      vertices[index6].z = points[num8].position.z;
      customLineRenderer.hairRenderer.SetDirtyVertices();
      customLineRenderer.hairRenderer.SetDirtyUvs();
      --hair.dirtyFrames;
      // Hairs keep being rebuilt for their dirtyFrames count unless this pass snapped them.
      if (hair.dirtyFrames > 0 && lerpFactor != 1f)
        continue;
      hair.dirtyFrames = 0;
      hair.hairIsDirty = false;
    }
  }

  /// <summary>
  /// Frees the meshes and material instance made at play time; in edit mode nothing is destroyed.
  /// </summary>
  public override void Unsetup()
  {
    if (!Application.isPlaying)
      return;
    vertices = null;
    colors = null;
    uvs = null;
    uvs2 = null;
    rootColors = null;
    rootColorsTmp = null;
    if (_meshA != null)
    {
      Destroy(_meshA.mesh);
      _meshA.mesh = null;
    }

    if (_meshB != null)
    {
      Destroy(_meshB.mesh);
      _meshB.mesh = null;
    }

    Destroy(skinnedMesh.sharedMesh);
    if (_materialInstance != null)
      Destroy(_materialInstance);
    _materialInstance = null;
    material = null;
  }

  public SkinnedMeshRenderer skinnedMesh;
  public Material material;
  private Material _materialInstance;
  private Character _character;
  public Color hairShadowColor;
  [System.NonSerialized]
  public Vector3[] vertices;
  [System.NonSerialized]
  public Color32[] colors;
  [System.NonSerialized]
  public Color32[] rootColors;
  [System.NonSerialized]
  public Color32[] rootColorsTmp;
  [System.NonSerialized]
  public Vector2[] uvs;
  [System.NonSerialized]
  public Vector2[] uvs2;
  private DoubleBufferedMesh _meshA;
  private DoubleBufferedMesh _meshB;
  private int _verticesUpdateFrame = 0;
  private int _colorsUpdateFrame = 0;
  private int _uvsUpdateFrame = 0;
  private int _frameUpdated = 0;
  private bool _isDirtyVertices;
  private bool _isDirtyColors;
  private bool _isDirtyUvs;
  private float[,] _lagrangeFactors;
  private float[,] _lagrangeMustache;
  private bool _meshSwitch = true;
  private int _switchedFrame = -1;

  private class DoubleBufferedMesh
  {
    public Mesh mesh;
    public int colourUpdateFrame = -1;
    public int uvsUpdateFrame = -1;
    public int verticesUpdateFrame = -1;

    public DoubleBufferedMesh(Mesh mesh)
    {
      this.mesh = mesh;
    }
  }
}
