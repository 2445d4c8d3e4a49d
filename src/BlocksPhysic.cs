/*
 * Builds one combined mesh for all the bricks in m_BricksData, tests a moving ball against them
 * and removes or re-textures bricks when they are hit. Init copies each brick's data into runtime
 * arrays and generates the mesh, so it must run before TestCollision or OnHit. A game caller
 * passes the index from TestCollision to OnHit, which updates score, power-ups and the mesh. In
 * stone mode, hits first only shift a brick's UVs. Once m_StonePercentToPass is reached,
 * OnShakeStones starts a normal phase in which hits remove triangles. Update feeds time-based
 * progress values to the material each frame.
 */
using UnityEngine;
using System;

[RequireComponent (typeof (MeshFilter))]
[RequireComponent (typeof (MeshRenderer))]

public class BlocksPhysic : MonoBehaviour
{
  public enum InitMode
  {
    WaterFall,
    Popcorn,
  };

  /// <summary>
  /// Starts at -INIT_TIME and gains Time.deltaTime per frame, capped at 1. Update drives
  /// _InitProgress from it, and IsInited reports true once it passes zero.
  /// </summary>
  public float m_TransformTime = -INIT_TIME;
  public bool m_Paused = true;

  public InitMode m_InitMode = InitMode.Popcorn;

  private MeshFilter m_Mesh;
  private MeshRenderer m_Renderer;
  /// <summary>
  /// Per-brick hit flags. In stone mode a brick hit during the stone part keeps colliding until
  /// OnShakeStones clears its flag.
  /// </summary>
  private bool[] m_Hitted;
  private bool[] m_PowerUps;
  /// <summary>
  /// Hits counted since the last Restart or OnShakeStones, so the percentages below refer to the
  /// current part only.
  /// </summary>
  private int m_NoDestroyedBlocks = 0;
  /// <summary>
  /// Brick centres with a small per-frame wobble added by UpdateBricksPositions. Collision tests
  /// and power-up spawns read these, not the stored positions.
  /// </summary>
  private Vector3[] m_BrickPositions;
  /// <summary>
  /// Length of each brick's full scale vector, used as a generous bounding radius in TestCollision.
  /// </summary>
  private float[] m_BrickMagnitudes;
  public  bool m_SucessAnim = false;
  public  bool m_FailAnim = false;
  public  bool m_StoneMode = false;

  public int m_PercentToPass = 85;
  public int m_StonePercentToPass = 40;

  private Game m_Game;

  private const float INIT_TIME = 7.0f;

  /// <summary>
  /// True during the stone part of a stone-mode level. It only has an effect together with
  /// m_StoneMode.
  /// </summary>
  public bool m_StonePart = true;

  public GameObject m_PowerUpContainer;
  public PowerUpType[] m_PowerUpTypes;
  /// <summary>
  /// Marks power-up types already handed out, so GetPUType gives each type once before any type
  /// repeats.
  /// </summary>
  bool[] m_UsedPUTypes;

  public int m_Icon;
  public float m_AddTime;

  /// <summary>
  /// Flips every Update, so it is true on every second frame.
  /// </summary>
  public bool m_PairFrame = false;

  public Brick[] m_BricksData;


  public bool IsInited()
  {
    if (m_TransformTime > 0.0f)
    {
      return true;
    }
    return false;
  }
  
  void Awake ()
  {
    m_Game = FindObjectOfType<Game>();  
    m_Renderer = GetComponent<MeshRenderer>();    
  }
  // Use this for initialization
  void Start ()
  {
    Init ();    
  }

  /// <summary>
  /// Kept so that hits can edit the index and UV arrays in place and re-upload them to the mesh.
  /// </summary>
  int[] m_Triangles;
  Vector2[] m_UV;

  /// <summary>
  /// Each brick takes 24 vertices and 36 indices. Vertex 0 is an extra vertex, so brick b's
  /// vertices start at b * 24 + 1. Brick 2, for example, uses vertices 49 to 72.
  /// </summary>
  void GenerateMesh()
  {
    int noBlocks = m_BricksData.Length;

    int noVertices = (noBlocks * 6 * 4);
    int noTriangles = noBlocks * 6;

    Mesh newMesh  = new Mesh();
    newMesh.name = "bricks";

    Vector3[] vertices = new Vector3[noVertices + 1];
    
    Vector3[] normals = new Vector3[noVertices + 1];
    Color[] colors = new Color[noVertices + 1];
    m_UV = new Vector2[noVertices + 1];
    m_Triangles = new int[noTriangles * 6];

    // Each face is a quad split into triangles (0,1,3) and (1,2,3), with every index shifted by 1
    // past vertex 0.
    for (int i = 0; i < noTriangles; i++)
    {
      m_Triangles[i * 6 + 0] = i * 4 + 0 + 1;
      m_Triangles[i * 6 + 1] = i * 4 + 1 + 1;
      m_Triangles[i * 6 + 2] = i * 4 + 3 + 1;

      m_Triangles[i * 6 + 3] = i * 4 + 1 + 1;
      m_Triangles[i * 6 + 4] = i * 4 + 2 + 1;
      m_Triangles[i * 6 + 5] = i * 4 + 3 + 1;
    }

    for (int i = 0; i < m_BricksData.Length; i++)
    {
      GenerateBox(ref vertices, ref normals, ref m_UV, ref colors, i);
    }
    // A hit brick has its indices set to 0, which collapses its triangles onto this single
    // far-away vertex so that nothing of it is drawn.
    vertices[0] = Vector3.up * 1000;
    normals[0] = Vector3.forward;
    m_UV[0] = Vector3.zero;
    newMesh.vertices = vertices;
    newMesh.normals = normals;
    newMesh.triangles = m_Triangles;
    newMesh.uv = m_UV;
    newMesh.colors = colors;



    m_Mesh.mesh = newMesh;


  }

  /// <summary>
  /// Writes the 24 vertices of one brick. Corners, normals and UVs come from the brick's rotated
  /// and half-scaled axes.
  /// </summary>
  void GenerateBox(ref Vector3[] vertices, ref Vector3[] normals, ref Vector2[] uvs, ref Color[] colors, int idx)
  {
    Vector3 forward;
    Vector3 up;
    Vector3 left;
    Vector3 scale;
    Vector3 pos;

    forward = m_BricksData[idx].m_Rotation * Vector3.forward;
    up = m_BricksData[idx].m_Rotation * Vector3.up;
    left = m_BricksData[idx].m_Rotation * Vector3.right;

    scale = m_BricksData[idx].m_Scale * 0.5f;
    pos = m_BricksData[idx].m_Position;

    Vector2 uv = m_BricksData[idx].m_UV;

    // The atlas row is halved. Stone mode moves a brick down 0.25 and power-up bricks sit 0.5
    // higher. Hits and OnShakeStones later add 0.25 to move bricks between rows.
    uv.y *= 0.5f;
    if (m_StoneMode)
    {
      uv.y -= 0.25f;
    }

    if (m_BricksData[idx].m_PowerUp)
    {
      uv.y += 0.5f;
    }
    float rand = UnityEngine.Random.value;
    float rand2 = UnityEngine.Random.value;



    for (int i = 0; i < 6; i++)
    {
      Vector3 d = GetBlockDir(forward, up, left, i);

      // Vertex colour carries per-brick values for the material: r is (idx % 8 + 0.5) / 8, so idx
      // 10 gives 0.3125, and g is (idx % 32) / 32. b and a come from height and horizontal
      // distance, each with random noise.
      float destrIdx = (idx % 8 + 0.5f) / 8.0f;
      float orderIdx = (idx % 32) / 32.0f;

      for (int j = 0; j < 4; j++)
      {
        normals[idx * 24 + i * 4 + j + 1] = d;

        colors[idx * 24 + i * 4 + j + 1].r = destrIdx;
        colors[idx * 24 + i * 4 + j + 1].g = orderIdx;
        colors[idx * 24 + i * 4 + j + 1].b = Mathf.Clamp01(pos.y * 0.25f + rand * 0.25f);
        colors[idx * 24 + i * 4 + j + 1].a = 1.0f - Mathf.Clamp01((Mathf.Abs(pos.x) + Mathf.Abs(pos.z)) * 0.15f + rand2 * 0.15f);
      }

      Vector3 p0, p0_h, p0_v;

      // p0 is the face's centre offset. p0_h and p0_v are two other axes picked by (i+2)%6 and
      // (i+4)%6, so face 0 (forward) spans up and right.
      p0 = GetBlockDir(forward * scale.z, up * scale.y, left * scale.x, i);
      p0_h = GetBlockDir(forward * scale.z, up * scale.y, left * scale.x, (i + 2) % 6);
      p0_v = GetBlockDir(forward * scale.z, up * scale.y, left * scale.x, (i + 4) % 6);

      vertices[idx * 24 + i * 4 + 0 + 1] = pos + p0 + p0_h + p0_v;
      vertices[idx * 24 + i * 4 + 2 + 1] = pos + p0 - p0_h - p0_v;


      // Odd faces point the opposite way, so two corners swap to keep the quad's triangles facing
      // outward.
      if (i % 2 == 0)
      {
        vertices[idx * 24 + i * 4 + 1 + 1] = pos + p0 + p0_h - p0_v;
        vertices[idx * 24 + i * 4 + 3 + 1] = pos + p0 - p0_h + p0_v;
      }
      else
      {
        vertices[idx * 24 + i * 4 + 1 + 1] = pos + p0 - p0_h + p0_v;
        vertices[idx * 24 + i * 4 + 3 + 1] = pos + p0 + p0_h - p0_v;
      }

      float nHeight;
      float nWidth;

      // The UV insets scale with the face's aspect ratio, which keeps each face's texture border
      // even. They swap on odd faces to match the corner swap above.
      nWidth = Mathf.Abs(p0_h.magnitude / p0_v.magnitude) * 0.0015f;
      nHeight = Mathf.Abs(p0_v.magnitude / p0_h.magnitude) * 0.0015f;
      if (i % 2 == 1)
      {
        float w = nHeight;
        nHeight = nWidth;
        nWidth = w;
      }
      

      // Each face maps to a 0.124 x 0.062 cell at the brick's uv offset, shrunk by the insets.
      uvs[idx * 24 + i * 4 + 0 + 1] = uv + Vector2.up * (0.124f - nWidth) * 0.5f + Vector2.right * nHeight;
      uvs[idx * 24 + i * 4 + 1 + 1] = uv + Vector2.up * (0.124f - nWidth) * 0.5f + Vector2.right * (0.124f - nHeight);
      uvs[idx * 24 + i * 4 + 2 + 1] = uv + Vector2.up * nWidth * 0.5f + Vector2.right * (0.124f - nHeight);
      uvs[idx * 24 + i * 4 + 3 + 1] = uv + Vector2.up * nWidth * 0.5f + Vector2.right * nHeight;
    }
  }

  /// <summary>
  /// Maps a face index of 0 to 5 to the signed axis of that face. Any other value falls back to
  /// forward.
  /// </summary>
  Vector3 GetBlockDir(Vector3 forward, Vector3 up, Vector3 left, int idx)
  {
    switch(idx)
    {
      case 0: 
        return forward;
      case 1: 
        return -forward;
      case 2: 
        return up;
      case 3: 
        return -up;
      case 4: 
        return left;
      case 5: 
        return -left;
    }
    return forward;
  }

  /// <summary>
  /// Sizes all runtime arrays to m_BricksData, resets hit flags and rebuilds the mesh. This also
  /// re-creates any triangles removed by earlier hits.
  /// </summary>
  public void Init()
  {
    m_BrickPositions = new Vector3[m_BricksData.Length];
    m_Hitted = new bool[m_BricksData.Length];
    m_PowerUps = new bool[m_BricksData.Length];
    m_BrickMagnitudes = new float[m_BricksData.Length];

    for (int i = 0; i < m_BricksData.Length; i++)
    {
      m_BrickPositions[i] = m_BricksData[i].m_Position;
      m_BrickMagnitudes[i] = m_BricksData[i].m_Scale.magnitude;
      m_Hitted[i] = false;
      m_PowerUps[i] = m_BricksData[i].m_PowerUp;
    }
    m_UsedPUTypes = new bool[m_PowerUpTypes.Length];
    m_Mesh = GetComponent<MeshFilter> (); 
    GenerateMesh();
  }

  /// <summary>
  /// Builds m_BricksData from child transforms tagged "brick". Positions are scaled by 1.1, and UV
  /// offsets come from each brick's material. A brick counts as a power-up if it matches an object
  /// collected from m_PowerUpContainer's renderers.
  /// </summary>
  void OldInit()
  {
    Transform[] trans = gameObject.GetComponentsInChildren<Transform>();
    int noBricks = 0;

    for (int i = 0; i < trans.Length; i++)
    {
      if (trans[i].tag != "brick")
      {
        continue;
      }
      noBricks++;
    }
    GameObject[] bricks = new GameObject[noBricks];

    noBricks = 0;
    for (int i = 0; i < trans.Length; i++)
    {
      if (trans[i].tag != "brick")
      {
        continue;
      }
      bricks[noBricks] = trans[i].gameObject;
      noBricks++;
    }

    Vector3[] tmpbrickPositions = new Vector3[bricks.Length];
    m_BrickPositions = new Vector3[bricks.Length];
    Quaternion[] tmpbrickRotations = new Quaternion[bricks.Length];
    Vector3[] tmpbrickScales = new Vector3[bricks.Length];
    m_Hitted = new bool[bricks.Length];
    m_PowerUps = new bool[bricks.Length];
    m_BrickMagnitudes = new float[bricks.Length];
    m_BricksData = new Brick[bricks.Length];

    MeshRenderer[] rends = m_PowerUpContainer.GetComponentsInChildren<MeshRenderer>();
    GameObject[] pups = new GameObject[rends.Length];

    for (int i = 0; i < rends.Length; i++, i++)
    {
      pups[i] = rends[i].gameObject;
    }

    for (int i = 0; i < bricks.Length; i++)
    {
      tmpbrickPositions[i] = bricks[i].transform.localPosition * 1.1f;
      m_BrickPositions[i] = tmpbrickPositions[i];
      tmpbrickRotations[i] = bricks[i].transform.localRotation;
      tmpbrickScales[i] = bricks[i].transform.localScale;
      m_BrickMagnitudes[i] = tmpbrickScales[i].magnitude;
      m_Hitted[i] = false;
      m_PowerUps[i] = false;

      for (int j = 0; j < pups.Length; j++)
      {
        if (pups[j] == bricks[i])
        {
          m_PowerUps[i] = true;
        }
      }

      m_BricksData[i] = new Brick();
      m_BricksData[i].m_Position = tmpbrickPositions[i];
      m_BricksData[i].m_Rotation = tmpbrickRotations[i];
      m_BricksData[i].m_Scale = tmpbrickScales[i];
      m_BricksData[i].m_UV = bricks[i].GetComponent<MeshRenderer>().material.mainTextureOffset;
      m_BricksData[i].m_PowerUp = m_PowerUps[i];
    }

    m_UsedPUTypes = new bool[m_PowerUpTypes.Length];
  }
 
  void ResetPUTypes()
  {
      for (int i = 0; i < m_UsedPUTypes.Length; i++)
      {
        m_UsedPUTypes[i] = false;
      }
  }
  /// <summary>
  /// The _FinishProgress value reaches 1 after four seconds of the completed-level menu's animation
  /// time.
  /// </summary>
  void Update ()
  {
    // While paused, the timer is held at -INIT_TIME, so the start animation begins only after
    // unpausing.
    if (m_Paused)
    {
      m_TransformTime = - INIT_TIME;
    }

    m_PairFrame = !m_PairFrame;
    UpdateBricksPositions(); 

    if (m_SucessAnim)
    {
      m_Renderer.material.SetFloat("_FinishProgress", Mathf.Clamp01(m_Game.m_LevelCompletedMenu.m_AnimTime * 0.25f));
    }
    else  
    {
      m_Renderer.material.SetFloat("_FinishProgress", 0.0f);
    }


    if (m_FailAnim)
    {
      // A failure runs the timer backwards four times as fast, which plays the start animation in
      // reverse.
      m_TransformTime -= Time.deltaTime * 4.0f;
    }
    else
    {
      m_TransformTime += Time.deltaTime;
    }

    m_TransformTime = Mathf.Min(m_TransformTime, 1.0f);

      // The raw value grows by 1 every 480/140, about 3.43 seconds, or twice as fast during the
      // success animation, before Tools.Mod01 is applied.
      float time2 = (Time.time * (m_SucessAnim? 280 : 140) / 60.0f / 8.0f);

    time2 = Tools.Mod01(time2);
    
    m_Renderer.material.SetFloat("_PulseProgress", time2);
    // At the timer's -7 start this gives 1 - 5/7, about 0.29. It rises linearly and reaches 1 when
    // the timer reaches -2.
    m_Renderer.material.SetFloat("_InitProgress", 1.0f - Mathf.Clamp01(-(m_TransformTime + 2.0f) / INIT_TIME));
  }

  /// <summary>
  /// Each axis moves by at most 0.01 on a cosine with its own frequency. The phase is offset by the
  /// brick's index mod 32, so neighbours move differently.
  /// </summary>
  void UpdateBricksPositions()
  {
    float time = Tools.Mod01(Time.time * (m_SucessAnim? 0.5f : 0.15f));
    m_Renderer.material.SetFloat("_VibreProgress", time);
    for (int i = 0; i < m_BricksData.Length; i++)
    {     
      float orderIdx = (i % 32) / 32.0f;

      // Starting again from the stored position every frame keeps the wobble from piling up.
      m_BrickPositions[i] = m_BricksData[i].m_Position;
      m_BrickPositions[i].x += Mathf.Cos(time * 3.0f * Mathf.PI * 2.0f + orderIdx * 21.0f) * 0.01f;
      m_BrickPositions[i].y += Mathf.Cos(time * 4.0f * Mathf.PI * 2.0f + orderIdx * 23.0f) * 0.01f;
      m_BrickPositions[i].z += Mathf.Cos(time * 5.0f * Mathf.PI * 2.0f + orderIdx * 17.0f) * 0.01f;

    }
  }

  /// <summary>
  /// Clears hit flags, counters and the power-up type history. Update then runs at once, so the
  /// material values and the timer reflect the reset before the next frame.
  /// </summary>
  public void Restart ()
  {
    ResetPUTypes();
    m_TransformTime = -INIT_TIME;
    m_Paused = true;
    m_SucessAnim = false;
    m_FailAnim = false;
    m_StonePart = true;
    m_NoDestroyedBlocks = 0;
    for (int i = 0; i < m_BricksData.Length; i++)
    {
      m_Hitted[i] = false;
    }

    Update();
  }

  /// <summary>
  /// In stone mode this ends the stone part. Bricks already hit get their flags cleared, and unhit
  /// bricks receive the same 0.25 UV shift, so all bricks become targets again for the normal part.
  /// </summary>
  void OnShakeStones()
  {
    m_NoDestroyedBlocks = 0;
    m_StonePart = false;
    m_Game.m_GameSFX.OnGrayShaked();
    for (int i = 0; i < m_BricksData.Length; i++)
    {
      if (m_Hitted[i])
      {
        m_Hitted[i] = false;
      }
      else
      {
        for (int j = 0; j < 24; j++)
        {
          m_UV[j + i * 24 + 1].y += 0.25f;
        }
      }
    }
    
    m_Mesh.mesh.uv = m_UV;
  }

  /// <summary>
  /// Returns the index of the first brick the ball touches, or -1 if it touches none. The radius is
  /// converted to local space using only the x scale.
  /// </summary>
  public int TestCollision(Vector3 ball_pos, float radius, Vector3 speed)
  {
    radius /= transform.localScale.x;
    ball_pos = transform.worldToLocalMatrix.MultiplyPoint(ball_pos);
    speed = transform.worldToLocalMatrix.MultiplyVector(speed);
    Vector3 dir = speed.normalized;

    // futurePos is half a step ahead. A brick is a candidate only when its nearest point on the
    // ball's path lies within one speed length of futurePos.
    Vector3 futurePos = ball_pos + (speed * 0.5f);    

    float sqrSpeed = speed.sqrMagnitude;

    for (int j = 0; j < m_BricksData.Length; j++)
    {
      // Hit bricks are skipped, except during the stone part in stone mode, where they still block
      // the ball.
      if (m_Hitted[j] && (!m_StonePart || !m_StoneMode))
      {
        continue;
      }

      Vector3 p = Tools.NearestPointOnLine(ball_pos, dir, m_BrickPositions[j]);

      if ((p - futurePos).sqrMagnitude > sqrSpeed)
      {
        continue;
      }
      // This is a coarse sphere rejection before the exact box test.
      float maxDist = radius + m_BrickMagnitudes[j];

      if ((m_BrickPositions[j] - p).sqrMagnitude > maxDist * maxDist)
      {
        continue;
      }
      Vector3 hitPoint = p;

      // The nearest point is moved into the brick's own frame, and each axis is compared with the
      // half-scale padded by the radius.
      p = Quaternion.Inverse(m_BricksData[j].m_Rotation) * (p - m_BrickPositions[j]);

      if (Mathf.Abs(p.x) - radius > Mathf.Abs(m_BricksData[j].m_Scale.x * 0.5f) || Mathf.Abs(p.y) - radius > Mathf.Abs(m_BricksData[j].m_Scale.y * 0.5f) || Mathf.Abs(p.z) - radius > Mathf.Abs(m_BricksData[j].m_Scale.z * 0.5f))
      {
        continue;
      }

      return j;
    }
    return -1;
  }

  /// <summary>
  /// Marks brick_id and every unhit brick within dest_radius of hit_pos as hit. It returns true if
  /// any of them spawned a power-up. A brick that is already hit is skipped even when it is
  /// brick_id.
  /// </summary>
  public bool OnHit(int brick_id, Vector3 hit_pos, float dest_radius)
  {
    dest_radius /= transform.localScale.x;
    hit_pos = transform.worldToLocalMatrix.MultiplyPoint(hit_pos);

    bool ret = false;

    bool triangles = false;
    bool uv = false;

    for (int j = 0; j < m_BricksData.Length; j++)
    {

      if (m_Hitted[j] || (j != brick_id && (m_BrickPositions[j] - hit_pos).magnitude > dest_radius))
      {
        continue;
      }
      m_Hitted[j] = true;

      // Each brick scores 5 while extra-points time is running, and 1 otherwise.
      m_Game.m_Score += m_Game.m_ExtraPoints.m_Time > 0 ? 5 : 1;

      m_NoDestroyedBlocks ++;

      // In the normal part the brick's 36 indices become 0, so it vanishes. In the stone part its
      // 24 UVs shift by 0.25 instead.
      if (!m_StoneMode || !m_StonePart)
      {

        triangles = true;
        for (int i = 0; i < 36; i++)
        {
          m_Triangles[i + j * 36] = 0;           
        }
      }
      else 
      {
        uv = true;
        for (int i = 0; i < 24; i++)
        {
          m_UV[i + j * 24 + 1].y += 0.25f;
        }
      }

      if (m_PowerUps[j])
      {
        m_Game.GeneratePowerUp(transform.localToWorldMatrix.MultiplyPoint(m_BrickPositions[j]), GetPUType());
        ret = true;
      }
    }



    // The changed arrays are uploaded once after the loop, not once per brick.
    if (triangles)
    {
      m_Mesh.mesh.triangles = m_Triangles;
    }
    if (uv)
    {
      m_Mesh.mesh.uv = m_UV;
    }

    // For example, with m_StonePercentToPass 40 and 50 bricks, the 20th hit gives 40.04 and starts
    // the shake.
    if (m_StonePart && m_StoneMode && GetPercentOfDestroyed() >= m_StonePercentToPass)
    {
      OnShakeStones();
    }

    return ret;
  }

  public Vector3 ExplodeRandomFX(bool best_score = false)
  {
    // The modulo keeps the index in range if Random.value returns exactly 1.
    int idx = ((int)(UnityEngine.Random.value *  m_BricksData.Length)) % m_BricksData.Length;
    return m_BrickPositions[idx];
  }
  
  /// <summary>
  /// Walks the types cyclically from a random start, rnd % length, and returns the first unused
  /// one. With 3 types and rnd 47, it starts at index 2.
  /// </summary>
  public PowerUpType GetPUType()
  {
    int rnd = (int)(UnityEngine.Random.value * 100);
    for (int i = 0; i < m_UsedPUTypes.Length; i++)
    {
      if (m_UsedPUTypes[(i + rnd) % m_UsedPUTypes.Length])
      {
        continue;
      }
      m_UsedPUTypes[(i + rnd) % m_UsedPUTypes.Length] = true;
      return m_PowerUpTypes[(i + rnd) % m_UsedPUTypes.Length];
    }

    // Once every type has been used, the history is cleared and the search repeats. DuoBall is
    // returned only when no types are configured.
    ResetPUTypes();
    for (int i = 0; i < m_UsedPUTypes.Length; i++)
    {
      if (m_UsedPUTypes[(i + rnd) % m_UsedPUTypes.Length])
      {
        continue;
      }
      m_UsedPUTypes[(i + rnd) % m_UsedPUTypes.Length] = true;
      return m_PowerUpTypes[(i + rnd) % m_UsedPUTypes.Length];
    }

    return PowerUpType.DuoBall;
  }

  public float GetPercentToPass()
  {
    if (m_StonePart && m_StoneMode)
    {
      return m_StonePercentToPass;
    }
    else
    {
      return m_PercentToPass;
    }
  }
  
  public float GetPercentOfDestroyed()
  {
    // The factor 100.1 rather than 100 puts exact thresholds safely above the limit, for example
    // 17 of 20 bricks gives 85.085.
    return m_NoDestroyedBlocks * 100.1f / m_BricksData.Length;
  }

  /// <summary>
  /// This uses m_PercentToPass even in stone mode. The shake resets the count, so the normal part
  /// has to reach it on its own hits.
  /// </summary>
  public bool IsGamePassed()
  {
    if (GetPercentOfDestroyed() >= m_PercentToPass)
    {
      return true;
    }
    else
    {
      return false;
    }
  }
}
