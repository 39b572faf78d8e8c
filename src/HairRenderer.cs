/*
 * Builds one skinned mesh that holds every hair of a character as a ribbon of vertex pairs, then
 * keeps that mesh up to date. GenerateHairMesh sizes the shared vertex, UV and color arrays, sets
 * up bone weights and bind poses, and precomputes cubic Lagrange weights. RasterizeHair turns each
 * dirty hair's control points into curve points and writes the ribbon edges into the vertex array.
 * UpdateHairMesh uploads vertices, colors and UVs, each channel only when its SetDirty method
 * flagged it since the last upload. Init must run before GenerateHairMesh so the renderer
 * reference exists, and Unsetup releases the mesh and the material copy.
 */
using UnityEngine;
using UnityEngine.Rendering;
using Unity.IL2CPP.CompilerServices;

[RequireComponent(typeof(SkinnedMeshRenderer))]
public class HairRenderer : MasterBehaviour
{
  /// <summary>
  /// Always resolves to _meshA, the mesh created by GenerateHairMesh; the Update methods compare
  /// their frame stamps against the frames recorded on this object.
  /// </summary>
  private DoubleBufferedMesh doubleBufferedMesh
  {
    get
    {
      return _meshA;
    }
  }

  /// <summary>
  /// In edit mode this only makes sure the renderer and a shared material are set. In play mode it
  /// clones the manager's final hair material so the shadow color and scale set here affect only
  /// this renderer, and keeps the clone in _materialInstance so Unsetup can destroy it.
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
    material = new Material(material);
    material.SetColor("_ShadowColor", hairShadowColor);
    material.SetFloat("_CharacterScale", trans.lossyScale.x);
    // With no Game instance present, the clone also takes its cutoff from the lock filter manager
    // and its texture from the main-menu manager.
    if (RootBehaviour<Game>.Instance == null)
    {
      material.SetFloat("_Cutoff", SingleBehaviour<HS3LockFilterManager>.Instance.finalAlphaCutOffInCharacterSelect);
      material.mainTexture = RootBehaviour<MainMenuManager>.Instance.hairTexture;
    }
    skinnedMesh.sharedMaterial = material;
    _materialInstance = material;
  }

  /// <summary>
  /// Fills the index, UV, color and skinning data for every hair; positions stay zero until
  /// RasterizeHair writes them. Each point gives two vertices, one per ribbon edge, so 20 points
  /// per hair and 100 hairs give 40 vertices per hair and 4000 in all.
  /// </summary>
  public void GenerateHairMesh(Character character)
  {
    _character = character;
    int hairCount = character.characterHairs.hairCount;
    int numberOfPointsPerHair = SharedGameState.numberOfPointsPerHair;
    var verticesPerHair = numberOfPointsPerHair * 2;
    var vertexCount = character.characterHairs.hairCount * verticesPerHair;
    // Three indices are reserved per vertex; each pair of consecutive points in a hair uses six of
    // them.
    var indexCount = vertexCount * 3;
    vertices = new Vector3[vertexCount];
    uvs = new Vector2[vertexCount];
    uvs2 = new Vector2[vertexCount];
    colors = new Color32[vertexCount];
    rootColors = new Color32[hairCount];
    rootColorsTmp = new Color32[hairCount];
    var useUnitySkinning = CharacterHairsSkinning.doUnitySkinning;
    // With Unity skinning each vertex blends four bones taken from the character's shared skinning
    // data; otherwise each hair is driven by its own transform as a single bone.
    var bonesPerHair = !useUnitySkinning ? 1 : 4;
    var triangles = new int[indexCount];
    var hairBones = new Transform[hairCount * bonesPerHair];
    var bindPoses = new Matrix4x4[hairCount * bonesPerHair];
    var vertexBoneWeights = new BoneWeight[vertexCount];
    var pointIndex = 0;
    var boneWeight = new BoneWeight();
    for (var hairIndex = 0; hairIndex < hairCount; ++hairIndex)
    {
      var transform = character.characterHairs.hairs[hairIndex].transform;
      // Default: full weight on bone hairIndex, which is the slot this hair's transform takes in
      // hairBones below.
      boneWeight.weight0 = 1f;
      boneWeight.weight1 = 0.0f;
      boneWeight.weight2 = 0.0f;
      boneWeight.weight3 = 0.0f;
      boneWeight.boneIndex0 = hairIndex;
      boneWeight.boneIndex1 = 0;
      boneWeight.boneIndex2 = 0;
      boneWeight.boneIndex3 = 0;
      if (useUnitySkinning)
      {
        var boneWeights = character.characterHairs.hairSkinning.boneWeights;
        // Bone slots come from hairId, not hairIndex, so a hair's four bones and bind poses sit at
        // hairId*4 through hairId*4+3.
        var firstSlot = character.characterHairs.hairs[hairIndex].hairId * 4;
        boneWeight.weight0 = boneWeights[firstSlot];
        boneWeight.weight1 = boneWeights[firstSlot + 1];
        boneWeight.weight2 = boneWeights[firstSlot + 2];
        boneWeight.weight3 = boneWeights[firstSlot + 3];
        boneWeight.boneIndex0 = firstSlot;
        boneWeight.boneIndex1 = firstSlot + 1;
        boneWeight.boneIndex2 = firstSlot + 2;
        boneWeight.boneIndex3 = firstSlot + 3;
        // Each bind pose maps points given in this hair transform's space into the bone's local
        // space as it was when the mesh was built.
        for (var slot = 0; slot < 4; ++slot)
          bindPoses[firstSlot + slot] = character.characterHairs.hairSkinning.bones[firstSlot + slot].worldToLocalMatrix * transform.localToWorldMatrix;
      }

      for (var point = 0; point < numberOfPointsPerHair; ++point)
      {
        // pointIndex counts points across all hairs, so vertexIndex is the first of this point's two
        // vertices.
        var vertexIndex = pointIndex * 2;
        // verticesPerHair is twice the point count, so this test passes for every point of a hair.
        if (point < verticesPerHair - 1)
        {
          // The first point of each hair adds no triangles, so no quad bridges the end of one hair
          // and the start of the next.
          if (point > 0)
          {
            var firstIndex = (vertexIndex - 1) * 3;
            // Two triangles join the previous vertex pair (vertexIndex-2, vertexIndex-1) with this pair
            // (vertexIndex, vertexIndex+1).
            triangles[firstIndex] = vertexIndex - 2;
            triangles[firstIndex + 1] = vertexIndex - 1;
            triangles[firstIndex + 2] = vertexIndex;
            triangles[firstIndex + 3] = vertexIndex;
            triangles[firstIndex + 4] = vertexIndex - 1;
            triangles[firstIndex + 5] = vertexIndex + 1;
          }

          // uv.x runs from 0 at the root to 1 at the last point, and uv.y is 0 on one edge and 1
          // on the other. uv2.y is point/numberOfPointsPerHair, so with 5 points the last one gets
          // uv.x 1 but uv2.y 0.8.
          uvs[vertexIndex] = uvs[vertexIndex + 1] = new Vector2(point / (float) (numberOfPointsPerHair - 1), 0.0f);
          uvs2[vertexIndex] = uvs2[vertexIndex + 1] = new Vector2(0.0f, point / (float) numberOfPointsPerHair);
          uvs[vertexIndex + 1].y = 1f;
          // Both vertices of the pair share the hair's bone weight, and their starting color is
          // copied from the matching line renderer point.
          vertexBoneWeights[vertexIndex] = vertexBoneWeights[vertexIndex + 1] = boneWeight;
          colors[vertexIndex] = colors[vertexIndex + 1] = character.characterHairs.hairs[hairIndex].customLineRenderer.points[point].color;
        }

        ++pointIndex;
      }

      // Here the bind pose is the transform's inverse times itself, so the identity up to float
      // error, because the vertices are already in this bone's space.
      if (!useUnitySkinning)
      {
        hairBones[hairIndex * bonesPerHair] = transform;
        bindPoses[hairIndex * bonesPerHair] = transform.worldToLocalMatrix * transform.localToWorldMatrix;
      }
    }

    var mesh = new Mesh();
    mesh.name = gameObject.name;
    mesh.vertices = vertices;
    mesh.boneWeights = vertexBoneWeights;
    mesh.uv = uvs;
    mesh.uv2 = uvs2;
    mesh.triangles = triangles;
    mesh.bindposes = bindPoses;
    mesh.colors32 = colors;
    // Marked dynamic because RasterizeHair rewrites the vertices and the Update methods upload
    // them again and again.
    mesh.MarkDynamic();
    mesh.RecalculateBounds();
    mesh.RecalculateNormals();
    mesh.Optimize();
    // The wrapper lets later uploads record, per data channel, the frame they last wrote.
    _meshA = new DoubleBufferedMesh(mesh);
    skinnedMesh.sharedMesh = mesh;
    skinnedMesh.updateWhenOffscreen = true;
    // bonesPerHair is only 1 or 4 here, so the quality ends up Bone1 or Bone4.
    skinnedMesh.quality = bonesPerHair != 1 ? (bonesPerHair != 2 ? SkinQuality.Bone4 : SkinQuality.Bone2) : SkinQuality.Bone1;
    skinnedMesh.bones = !useUnitySkinning ? hairBones : character.characterHairs.hairSkinning.bones;
    skinnedMesh.receiveShadows = false;
    skinnedMesh.shadowCastingMode = ShadowCastingMode.Off;
    // The Lagrange tables depend on numberOfPointsPerHair, so they are rebuilt with each new mesh.
    InitializeLagrange();
  }

  /// <summary>
  /// Pushes changed data to the mesh and is meant to run once per frame after RasterizeHair. A
  /// second call in the same frame only logs and does not skip the work.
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

  /// <summary>
  /// The three SetDirty methods only raise flags; the matching Update method turns a flag into a
  /// frame stamp on its next call.
  /// </summary>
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
  /// A raised flag stamps the current frame, and the upload runs only when that stamp differs from
  /// the last one the mesh received. The mesh starts at -1 and the stamp at 0, so the first call
  /// uploads even with no flag. After that, a flag raised in frame 50 causes one upload, and later
  /// calls skip until a new flag is raised.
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

  /// <summary>
  /// Uses the same stamp rule as UpdateHairVertices, but the root pair of every hair is uploaded
  /// with rootColors instead of its own color.
  /// </summary>
  private void UpdateHairColors()
  {
    if (_isDirtyColors)
    {
      _colorsUpdateFrame = Time.frameCount;
      _isDirtyColors = false;
    }

    if (doubleBufferedMesh.colourUpdateFrame == _colorsUpdateFrame)
      return;
    // verticesPerHair * index is the root pair of each hair.
    var verticesPerHair = colors.Length / rootColorsTmp.Length;
    // Root colors are swapped in only for the upload: the originals go to rootColorsTmp first and
    // are put back afterwards, so colors keeps the per-point colors between calls.
    for (var index = 0; index < rootColors.Length; ++index)
    {
      var rootVertex = verticesPerHair * index;
      rootColorsTmp[index] = colors[rootVertex];
      colors[rootVertex] = colors[rootVertex + 1] = rootColors[index];
    }

    doubleBufferedMesh.mesh.colors32 = colors;
    doubleBufferedMesh.colourUpdateFrame = _colorsUpdateFrame;
    skinnedMesh.sharedMesh = doubleBufferedMesh.mesh;
    for (var index = 0; index < rootColors.Length; ++index)
    {
      var rootVertex = verticesPerHair * index;
      colors[rootVertex] = colors[rootVertex + 1] = rootColorsTmp[index];
    }
  }

  /// <summary>
  /// Uploads both UV channels together under one stamp, using the same rule as UpdateHairVertices.
  /// </summary>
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
  /// Precomputes, for each point along a hair, the four cubic Lagrange basis weights for nodes 0,
  /// 0.33, 0.66 and 1. RasterizeHair can then evaluate a curve through four control points with one
  /// multiply-add per node.
  /// </summary>
  public void InitializeLagrange()
  {
    var numberOfPointsPerHair = SharedGameState.numberOfPointsPerHair;
    _lagrangeFactors = new float[numberOfPointsPerHair, 4];
    _lagrangeMustache = new float[numberOfPointsPerHair, 4];
    var nodes = new float[4]
    {
      0.0f,
      0.33f,
      0.66f,
      1f
    };
    var t = 0.0f;
    // t advances by 1/numberOfPointsPerHair, so the last point samples (n-1)/n and never reaches
    // 1; with 10 points, t runs 0, 0.1 up to 0.9.
    var step = 1f / numberOfPointsPerHair;
    // Mustache weights sample half the parameter range, so a mustache follows only the first half
    // of its curve.
    var mustacheStep = step * 0.5f;
    var mustacheT = 0.0f;
    for (var point = 0; point < numberOfPointsPerHair; ++point)
    {
      for (var node = 0; node < 4; ++node)
      {
        var factor = 1f;
        var mustacheFactor = 1f;
        for (var otherNode = 0; otherNode < 4; ++otherNode)
        {
          // The product over the other nodes makes each weight 1 at its own node and 0 at the
          // others: at t = 0 only node 0 gets 1.
          if (node != otherNode)
            factor = factor * (t - nodes[otherNode]) / (nodes[node] - nodes[otherNode]);
          if (node != otherNode)
            mustacheFactor = mustacheFactor * (mustacheT - nodes[otherNode]) / (nodes[node] - nodes[otherNode]);
        }

        _lagrangeFactors[point, node] = factor;
        _lagrangeMustache[point, node] = mustacheFactor;
      }

      t += step;
      mustacheT += mustacheStep;
    }
  }

  /// <summary>
  /// Rebuilds the ribbon vertices of each hair that needs it from its control points p. deltaTime
  /// is clamped to 0..1 and used as the easing factor, so a frame of 1 s or more snaps straight to
  /// the targets.
  /// </summary>
  [Il2CppSetOption(Option.NullChecks, false)]
  [Il2CppSetOption(Option.ArrayBoundsChecks, false)]
  [Il2CppSetOption(Option.DivideByZeroChecks, false)]
  public void RasterizeHair(float deltaTime)
  {
    var hairs = _character.characterHairs.hairs;
    var hairCount = hairs.Length;
    deltaTime = Mathf.Clamp01(deltaTime);
    for (var hairIndex = 0; hairIndex < hairCount; ++hairIndex)
    {
      var hair = hairs[hairIndex];
      // Forced hairs always run; any other hair runs only while it is dirty and not flagged
      // invisible.
      if (!hair.forceRasterisation && (!hair.hairIsDirty || hair.customLineRenderer.isInvisible))
        continue;
      var lerpFactor = deltaTime;
      // Shaved or forced hairs snap to their targets instead of easing.
      if (hair.isShaved || hair.forceRasterisation)
        lerpFactor = 1f;
      hair.forceRasterisation = false;
      for (var point = 0; point < hair.lerpedP.Length; ++point)
        hair.lerpedP[point] = Vector2.LerpUnclamped(hair.lerpedP[point], hair.p[point], lerpFactor);
      // For the root shade, t maps the y of the first segment's direction from -1..1 to 1..0, so a
      // hair pointing straight down gets 1 and one pointing up gets 0. Back hairs always use 1.
      var rootDirection = hair.lerpedP[1].normalized;
      if (!hair.isBackHair)
      {
        var t = (-rootDirection.y + 1f) * 0.5f;
        hair.UpdateRootColor(t);
      }
      else
        hair.UpdateRootColor(1f);
      var position = new Vector3(0.0f, 0.0f, 0.0f);
      var isBraid = hair.hairType == HairTypeEnum.Braid;
      var rootOffset = Vector2.zero;
      var rootPosition = Vector2.zero;
      // Mustaches use the half-range weights.
      var lagrangeFactors = !hair.isMustache ? _lagrangeFactors : _lagrangeMustache;
      for (var point = 0; point < hair.lengthOfLineRenderer; ++point)
      {
        position.x = 0.0f;
        position.y = 0.0f;
        if (point > 0)
        {
          var hairPointsCount = hair.hairPointsCount;
          // Node 0 is left out of the sum, so lerpedP[0] never contributes, and point 0 starts at
          // the origin before offsets.
          for (var node = 1; node < hairPointsCount; ++node)
          {
            var weight = lagrangeFactors[point, node];
            position.x += hair.lerpedP[node].x * weight;
            position.y += hair.lerpedP[node].y * weight;
          }
        }

        // Every point is pulled back against the root direction by 0.04. This is halved for beards
        // and zero for mustaches, and afros then scale it by 1.1.
        var backOffset = rootDirection * 0.04f;
        if (hair.isBeard)
          backOffset *= 0.5f;
        else if (hair.isMustache)
          backOffset *= 0.0f;
        if (hair.hairType == HairTypeEnum.Afro)
          backOffset *= 1.1f;
        var depthFactor = 0.0011f;
        if (hair.isShaved)
          depthFactor = 0.0f;
        position.x -= backOffset.x;
        position.y -= backOffset.y;
        // Depth grows along the hair in proportion to its length, so later points sit further out
        // in z; shaved hairs stay flat.
        position.z = point * depthFactor * hair.length;
        // Braids deepen toward the tip, and Mathf.Lerp clamps its factor. With 10 points, points 0
        // to 2 keep 1, point 6 gets (6-2)/8 = 0.5, which is 1.25, and point 9 gets 1.4375.
        if (isBraid)
          position.z *= Mathf.Lerp(1f, 1.5f, (point - hair.lengthOfLineRenderer * 0.2f) / (hair.lengthOfLineRenderer * 0.8f));
        // Point 0 keeps its position and records it. At point 1, unless shaved, rootOffset becomes
        // 0.01 along the root-to-point-1 direction minus point 1's position. Point 1 therefore
        // lands exactly 0.01 from the origin in that direction, and every later point gets the
        // same shift; shaved hairs get no shift.
        if (point == 0)
        {
          rootPosition.x = position.x;
          rootPosition.y = position.y;
        }
        else if (point == 1 && !hair.isShaved)
        {
          rootOffset.x = position.x - rootPosition.x;
          rootOffset.y = position.y - rootPosition.y;
          rootOffset.Normalize();
          rootOffset *= 0.01f;
          rootOffset.x -= position.x;
          rootOffset.y -= position.y;
        }

        position.x += rootOffset.x;
        position.y += rootOffset.y;
        hair.customLineRenderer.points[point].position = position;
      }

      // The second pass expands the curve points into a ribbon with two vertices per point,
      // written into the shared vertex array starting at this hair's indexOffset.
      var customLineRenderer = hair.customLineRenderer;
      var vertices = customLineRenderer.hairRenderer.vertices;
      var points = customLineRenderer.points;
      var normal = Vector3.zero;
      var direction = Vector3.zero;
      var newNormal = Vector3.zero;
      var vertexCount = customLineRenderer.vertexCount;
      var indexOffset = customLineRenderer.indexOffset;
      var width = customLineRenderer.width * customLineRenderer.widthMultiplier;
      var inflateDirection = Vector3.zero;
      // Each point is offset along the sum of the previous and next segment perpendiculars, both
      // unnormalized, so the longer segment dominates. Dividing by the sum's length makes the
      // half-width exactly width before any wave. At point 0 the previous normal is zero, so only
      // the first segment counts.
      for (var point = 0; point < vertexCount - 1; ++point)
      {
        direction.x = points[point + 1].position.x - points[point].position.x;
        direction.y = points[point + 1].position.y - points[point].position.y;
        newNormal.x = direction.y;
        newNormal.y = -direction.x;
        inflateDirection.x = normal.x + newNormal.x;
        inflateDirection.y = normal.y + newNormal.y;
        var inflateLength = Mathf.Sqrt(inflateDirection.x * inflateDirection.x + inflateDirection.y * inflateDirection.y);
        var newWidth = width / inflateLength;
        // While the grow factor is positive, the width ripples along the hair between 0.8 and 0.8
        // plus the factor. The factor is moved toward zero by Game.deltaTime once per segment
        // processed.
        if (customLineRenderer.animateSinusoidalGrowFactor > 0.0f)
        {
          var wave = (1f + Mathf.Sin(Game.time * 12f + hair.length * (customLineRenderer.randomWidthGrow01 + 1f) - point)) * 0.5f;
          newWidth *= 0.8f + wave * customLineRenderer.animateSinusoidalGrowFactor;
          customLineRenderer.animateSinusoidalGrowFactor = Mathf.MoveTowards(customLineRenderer.animateSinusoidalGrowFactor, 0.0f, Game.deltaTime);
        }

        inflateDirection.x *= newWidth;
        inflateDirection.y *= newWidth;
        var vertexIndex = indexOffset + point * 2;
        vertices[vertexIndex].x = points[point].position.x - inflateDirection.x;
        vertices[vertexIndex].y = points[point].position.y - inflateDirection.y;
        vertices[vertexIndex].z = points[point].position.z;
        vertices[vertexIndex + 1].x = points[point].position.x + inflateDirection.x;
        vertices[vertexIndex + 1].y = points[point].position.y + inflateDirection.y;
        vertices[vertexIndex + 1].z = points[point].position.z;
        normal.x = newNormal.x;
        normal.y = newNormal.y;
      }

      // The last point has no next segment, so it uses the last segment's perpendicular,
      // normalized and scaled to width, with no wave.
      newNormal.x = direction.y;
      newNormal.y = -direction.x;
      var inverseLength = 1f / Mathf.Sqrt(newNormal.x * newNormal.x + newNormal.y * newNormal.y);
      newNormal.x = newNormal.x * (inverseLength * width);
      newNormal.y = newNormal.y * (inverseLength * width);
      // This equals indexOffset + 2*(vertexCount-1): with 20 points and offset 40, the final pair
      // is 78 and 79.
      var lastVertex = (vertexCount - 2) * 2 + 2 + indexOffset;
      var lastPoint = vertexCount - 1;
      vertices[lastVertex].x = points[lastPoint].position.x - newNormal.x;
      vertices[lastVertex].y = points[lastPoint].position.y - newNormal.y;
      vertices[lastVertex].z = points[lastPoint].position.z;
      ++lastVertex;
      vertices[lastVertex].x = points[lastPoint].position.x + newNormal.x;
      vertices[lastVertex].y = points[lastPoint].position.y + newNormal.y;
      vertices[lastVertex].z = points[lastPoint].position.z;
      customLineRenderer.hairRenderer.SetDirtyVertices();
      customLineRenderer.hairRenderer.SetDirtyUvs();
      // A hair keeps being rebuilt while dirtyFrames stays positive and it is easing. With 3 it is
      // cleared at the end of the third call, or at once if it snapped with factor 1.
      --hair.dirtyFrames;
      if (hair.dirtyFrames > 0 && lerpFactor != 1f)
        continue;
      hair.dirtyFrames = 0;
      hair.hairIsDirty = false;
    }
  }

  /// <summary>
  /// In play mode only, this drops the CPU arrays and destroys the wrapped meshes, the renderer's
  /// current mesh and the material clone made by Init. GenerateHairMesh must run again before any
  /// further update.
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
  /// <summary>
  /// CPU copies of the mesh data, two entries per point per hair. RasterizeHair writes vertices and
  /// the Update methods upload from these arrays; NonSerialized keeps Unity from saving them with
  /// the component.
  /// </summary>
  [System.NonSerialized]
  public Vector3[] vertices;
  [System.NonSerialized]
  public Color32[] colors;
  /// <summary>
  /// One color per hair, applied to the root pair during color uploads, while rootColorsTmp holds
  /// the colors it replaced.
  /// </summary>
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
  /// <summary>
  /// Frame stamps of the last dirtying per channel, compared against the frames recorded on
  /// DoubleBufferedMesh.
  /// </summary>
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

  /// <summary>
  /// Pairs a mesh with the frame in which each data channel was last uploaded; -1 means never.
  /// </summary>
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
