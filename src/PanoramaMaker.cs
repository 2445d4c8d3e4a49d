/*
 * A few Update calls after it is enabled, in edit mode or play mode, this builds one mesh from
 * every MeshFilter under m_Meshes and assigns it to this object's MeshFilter, then writes the six
 * faces of m_Cubemap as PNG files. All geometry is in this object's local space, so its origin and
 * axes decide every test. The triangles travel as one flat, unindexed Vector3 array plus a
 * triangle count passed by ref: CopyMesh merges the meshes, GenerateMesh unrolls them and flips
 * their winding, then Trim, CutMesh (which calls SliceTriangle) and Trim again reshape them.
 * Positions are judged by projecting them onto the cube from -1 to 1 around the origin, which
 * drives both the cut test and the atlas region that CalculateUVs picks. PrepareMesh must fetch
 * the MeshFilter before GenerateMesh writes into it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PanoramaMaker : MonoBehaviour {

    /// <summary>
    /// Target filter, fetched in PrepareMesh and given the generated mesh at the end of
    /// GenerateMesh.
    /// </summary>
    private MeshFilter m_Mesh;
    /// <summary>
    /// Its width and height set the size of each saved PNG.
    /// </summary>
    public Cubemap m_Cubemap;

    /// <summary>
    /// Root whose MeshFilters are merged, its own filter included.
    /// </summary>
    public GameObject m_Meshes;
    /// <summary>
    /// Prefix for the PNG file names and the name given to the first merged mesh.
    /// </summary>
    public string m_OutName;

    /// <summary>
    /// The local z = 0 plane of each transform is a cutting plane for SliceTriangle.
    /// </summary>
    public Transform[] m_Planes;

    /// <summary>
    /// Countdown of Update calls; with 5, the fifth Update builds everything. A start value of 0 or
    /// below counts down past zero at once, so no build runs.
    /// </summary>
    public int m_NoFramesToGenerate = 5;
   
    // Update is called once per frame
    void Update () {
		 m_NoFramesToGenerate--;
        // Only the step that lands exactly on zero builds, so the frames after it do nothing.
        if (m_NoFramesToGenerate == 0)
        {
            PrepareMesh();
        }
    }

    private void PrepareMesh()
    {
        // Must run before GenerateMesh, which writes its result into this filter.
        m_Mesh = GetComponent<MeshFilter>();
        GenerateMesh();
        SaveTextures();
    }

    private void SaveTextures()
    {
        int texture_width = m_Cubemap.width;
        int texture_height = m_Cubemap.height;
        // One texture is reused for all six faces. File.WriteAllBytes needs the Assets/Panorama
        // folder to exist already, and the path is relative to the process working directory.
        Texture2D tex_rgb24 = new Texture2D(texture_width, texture_height, TextureFormat.RGB24, false);

        // Face-to-suffix mapping: +X a0, -Z a1, -X a2, +Y b0, +Z b1, -Y b2.
        tex_rgb24.SetPixels(m_Cubemap.GetPixels(CubemapFace.PositiveX));
        byte[] encoded_rgb24 = tex_rgb24.EncodeToPNG();
        System.IO.File.WriteAllBytes("Assets/Panorama/" + m_OutName + "_a0.png", encoded_rgb24);

        tex_rgb24.SetPixels(m_Cubemap.GetPixels(CubemapFace.NegativeX));
        encoded_rgb24 = tex_rgb24.EncodeToPNG();
        System.IO.File.WriteAllBytes("Assets/Panorama/" + m_OutName + "_a2.png", encoded_rgb24);

        tex_rgb24.SetPixels(m_Cubemap.GetPixels(CubemapFace.PositiveY));
        encoded_rgb24 = tex_rgb24.EncodeToPNG();
        System.IO.File.WriteAllBytes("Assets/Panorama/" + m_OutName + "_b0.png", encoded_rgb24);

        tex_rgb24.SetPixels(m_Cubemap.GetPixels(CubemapFace.NegativeY));
        encoded_rgb24 = tex_rgb24.EncodeToPNG();
        System.IO.File.WriteAllBytes("Assets/Panorama/" + m_OutName + "_b2.png", encoded_rgb24);

        tex_rgb24.SetPixels(m_Cubemap.GetPixels(CubemapFace.PositiveZ));
        encoded_rgb24 = tex_rgb24.EncodeToPNG();
        System.IO.File.WriteAllBytes("Assets/Panorama/" + m_OutName + "_b1.png", encoded_rgb24);

        tex_rgb24.SetPixels(m_Cubemap.GetPixels(CubemapFace.NegativeZ));
        encoded_rgb24 = tex_rgb24.EncodeToPNG();
        System.IO.File.WriteAllBytes("Assets/Panorama/" + m_OutName + "_a1.png", encoded_rgb24);

        // DestroyImmediate is used because this component also runs in edit mode, where Destroy is
        // not allowed.
        DestroyImmediate(tex_rgb24);

    }

    void GenerateMesh()
    {
        // GetComponentsInChildren includes m_Meshes itself and, by default, skips inactive
        // children.
        MeshFilter[] meshes = m_Meshes.GetComponentsInChildren<MeshFilter>();

        Mesh mesh = new Mesh();
        mesh.name = m_OutName + "_mesh";
        // The result is in this object's local space, so every later z test and cube projection is
        // relative to this object's origin and axes.
        CopyMesh(ref mesh, meshes);


        int[] tris = mesh.triangles;
        int no_tris = tris.Length / 3;
        // Room for 30 times the triangle count. SliceTriangle appends two triangles per cutting
        // plane, and writing past the end throws.
        Vector3[] vertices = new Vector3[no_tris * 3 * 30];
        // Unrolls the indexed mesh: slot i of the flat array holds the vertex named by index i, so
        // triangle t takes slots 3t to 3t+2.
        for (int i = 0; i < tris.Length; i++)
        {
            vertices[i] = mesh.vertices[tris[i]];
        }

        // Swapping the first two corners reverses every triangle's winding. This flips the sign of
        // the cross-product normals that Trim and CalculateNormals compute.
        for (int i = 0; i < tris.Length / 3; i++)
        {
            Vector3 tmp = vertices[i * 3];
            vertices[i * 3] = vertices[i * 3 + 1];
            vertices[i * 3 + 1] = tmp;
        }

        // The first Trim removes triangles with no corner at z > 0.001, or whose normal points
        // away from the origin, so fewer triangles get sliced. The second Trim removes the cut
        // pieces that end up with no corner beyond z = 0.001.
        Trim(ref vertices, ref no_tris);
        CutMesh(ref vertices, ref no_tris);
        Trim(ref vertices, ref no_tris);


        // The result is unindexed, so corner i uses index i.
        tris = new int[no_tris * 3];
        Vector3[] positions = new Vector3[no_tris * 3];
        for (int i = 0; i < no_tris * 3; i++)
        {
            positions[i] = vertices[i];
            tris[i] = i;
        }

        Vector3[] normals = new Vector3[no_tris * 3];
        Vector2[] uv = new Vector2[no_tris * 3];

        // UVs and normals read only the first no_tris * 3 positions.
        CalculateUVs(ref positions, ref uv, no_tris);

        CalculateNormals(positions, ref normals, no_tris);

        // A fresh Mesh receives the unindexed data. Vertices are set before triangles because
        // Unity checks each index against the current vertex count.
        mesh = new Mesh();
        mesh.vertices = positions;
        mesh.triangles = tris;
        mesh.normals = normals;
        mesh.uv = uv;

        m_Mesh.mesh = mesh;
    }


    /// <summary>
    /// Walks the triangles by index while no_tris grows, so pieces appended by SliceTriangle are
    /// examined later in the same pass and may be cut again.
    /// </summary>
    void CutMesh(ref Vector3[] vertices, ref int no_tris)
    {


        for (int w = 0; w < no_tris; w++)
        {
            bool left_out = false;
            bool right_out = false;
            bool top_out = false;
            bool bottom_out = false;
            bool inside = false;
            bool forward = false;
            bool behind = false;

            for (int i = 0; i < 3; i++)
            {
                int j = w * 3 + i;

                Vector3 loc = vertices[j];
                // Dividing by the largest absolute component puts the point on the cube surface;
                // e.g. (2, 1, 4) becomes (0.5, 0.25, 1), on the +z face. A corner at the origin
                // would divide by zero.
                loc /= Mathf.Max(Mathf.Max( Mathf.Abs(loc.x), Mathf.Abs(loc.y)), Mathf.Abs(loc.z));

                // The flags record which cube faces the corners touch, using a 0.999 threshold for
                // the ±x and ±y faces. inside marks a corner on neither, that is, on a z face.
                if (loc.x > 0.999f)
                {
                    right_out = true;
                }
                if (loc.x < -0.999f)
                {
                    left_out = true;
                }
                if (loc.y > 0.999f)
                {
                    top_out = true;
                }
                if (loc.y < -0.999f)
                {
                    bottom_out = true;
                }
                // -0.0f equals 0.0f, so these two tests split corners into z < 0 and z >= 0.
                if (loc.z < -0.0f)
                {
                    behind = true;
                }
                if (loc.z >= -0.0f)
                {
                    forward = true;
                }
                if(loc.x <= 0.999f && loc.x >= -0.999f && loc.y <=0.999f && loc.y >=-0.999f )
                {
                    inside = true;
                }
            }
            // res counts the distinct faces touched, plus one when corners lie on both sides of z
            // = 0. E.g. corners (0.5, 0.2, 1) and (1, 0.3, 0.8) set inside and right_out, giving
            // 2.
            int res = (left_out ? 1 : 0) + (right_out ? 1 : 0) + (top_out ? 1 : 0) + (bottom_out ? 1 : 0) + (inside ? 1 : 0) + (forward && behind ? 1 : 0);

            // Below 2 means a single face on a single side of z = 0, so the triangle stays whole.
            if (res < 2)
            {
                continue;
            }

            SliceTriangle(ref vertices, ref no_tris, w * 3);
        }

    }

    /// <summary>
    /// Cuts the triangle at idx by each plane in turn. The corner alone on one side keeps slot idx
    /// as a small triangle, and the quad on the other side is appended as two triangles at no_tris.
    /// Later planes see only the piece left at idx.
    /// </summary>
    void SliceTriangle(ref Vector3[] vertices, ref int no_tris, int idx)
    {
        for (int i = 0; i < m_Planes.Length; i++)
        {
            // Maps this object's local space into the plane's local space, where the plane is z =
            // 0.
            Matrix4x4 tr = m_Planes[i].worldToLocalMatrix* this.transform.localToWorldMatrix;

            Vector3 A1 = tr.MultiplyPoint(vertices[idx]);
            Vector3 B1 = tr.MultiplyPoint(vertices[idx+1]);
            Vector3 C1 = tr.MultiplyPoint(vertices[idx+2]);

            // A negative product means two corners lie on opposite sides. The -0.00001 margin
            // skips corners that only touch the plane.
            if (A1.z * B1.z < -0.00001f || A1.z * C1.z < -0.00001f || B1.z * C1.z < -0.00001f)
            {
                Vector3[] arcs = new Vector3[5];
                // arcs[0] is the corner alone on its side, and the other two follow in cyclic
                // order, which keeps the winding. If neither test holds, C is taken as the lone
                // corner.
                if (A1.z * B1.z < 0 && A1.z * C1.z < 0)
                {
                    arcs[0] = A1;
                    arcs[1] = B1;
                    arcs[2] = C1;
                }
                else if (B1.z * A1.z < 0 && B1.z * C1.z < 0)
                {
                    arcs[0] = B1;
                    arcs[1] = C1;
                    arcs[2] = A1;
                }
                else
                {
                    arcs[0] = C1;
                    arcs[1] = A1;
                    arcs[2] = B1;
                }

                // Finds where edge arcs[0]-arcs[1] meets z = 0 by scaling the edge to a unit z
                // step and stepping back arcs[0].z of it. E.g. A (0,0,-1) and B (2,0,1) give a
                // step of (1,0,1), and the point is (0,0,-1) - (1,0,1)*(-1) = (1,0,0).
                arcs[3] = arcs[1] - arcs[0];
                arcs[3] /= arcs[3].z;
                arcs[3] = arcs[0] - arcs[3] * arcs[0].z;

                // Same intersection for edge arcs[0]-arcs[2].
                arcs[4] = arcs[2] - arcs[0];
                arcs[4] /= arcs[4].z;
                arcs[4] = arcs[0] - arcs[4] * arcs[0].z;


                // The inverse mapping returns all five points to this object's local space.
                tr = this.transform.worldToLocalMatrix * m_Planes[i].localToWorldMatrix;
                for (int j = 0; j < 5; j++)
                {
                    arcs[j] = tr.MultiplyPoint(arcs[j]);
                }

                // Each piece keeps the source corner order, so all three share its winding. The
                // appended pair (cut1, B, C) and (cut1, C, cut2) splits the quad along the
                // diagonal from cut1 to C.
                vertices[idx] = arcs[0];
                vertices[idx + 1] = arcs[3];
                vertices[idx + 2] = arcs[4];

                vertices[no_tris * 3] = arcs[3];
                vertices[no_tris * 3 + 1] = arcs[1];
                vertices[no_tris * 3 + 2] = arcs[2];
                no_tris += 1;

                vertices[no_tris * 3] = arcs[3];
                vertices[no_tris * 3 + 1] = arcs[2];
                vertices[no_tris * 3 + 2] = arcs[4];
                no_tris += 1;


            }

        }

    }


    /// <summary>
    /// Merges each shared mesh with its own world matrix mapped into this object's local space.
    /// CombineMeshes' default merges them into one submesh.
    /// </summary>
    void CopyMesh(ref Mesh mesh, MeshFilter[] meshes)
    {

        CombineInstance[] combine = new CombineInstance[meshes.Length];

        for (int i = 0; i < meshes.Length; i++)
        {
            combine[i].mesh = meshes[i].sharedMesh;
            // careful with negative matricies, it changed normals
            // i used transform generally since it will be correct from its (local) side
            combine[i].transform = this.transform.worldToLocalMatrix* meshes[i].transform.localToWorldMatrix;
        }

        mesh.CombineMeshes(combine);

    }

    /// <summary>
    /// Sums the index-array lengths, which hold three entries per triangle, and logs each position
    /// and object name.
    /// </summary>
    int CountTris(MeshFilter[] meshes)
    {
        int no_tris = 0;
        for (int i = 0; i < meshes.Length; i++)
        {
            Debug.Log(i);
            Debug.Log(meshes[i].gameObject.name);
            no_tris += meshes[i].sharedMesh.triangles.Length;
        }
        return no_tris;
    }


    /// <summary>
    /// First gives each corner its triangle's flat normal, Cross(B - A, C - A) normalized. It then
    /// smooths, so corners within 0.01 of one another share the normalized sum of their normals.
    /// </summary>
    void CalculateNormals(Vector3[] vertices, ref Vector3[] normals, int no_tris)
    {

        for (int w = 0; w < no_tris; w++)
        {
            normals[w * 3] = -Vector3.Cross((vertices[w * 3 + 2] - vertices[w * 3]).normalized, (vertices[w * 3 + 1] - vertices[w * 3]).normalized).normalized;
            normals[w * 3 + 1] = normals[w * 3];
            normals[w * 3 + 2] = normals[w * 3];
        }

        // Each corner adds the normals of later corners within distance 0.01 (squared 0.0001) and
        // writes the normalized sum back to all of them. Later members of the same group then sum
        // equal vectors, so their value stays the same. Opposite normals can cancel to a zero
        // vector, and the work grows with the square of the corner count.
        for (int w = 0; w < no_tris * 3; w++)
        {
            Vector3 loc = normals[w];
            for (int j = w + 1; j < no_tris * 3; j++)
            {
                if((vertices[w] - vertices[j]).sqrMagnitude <= 0.0001)
                {
                    loc += normals[j];
                }
            }
            loc = loc.normalized;
            normals[w] = loc;
            for (int j = w + 1; j < no_tris * 3; j++)
            {
                if ((vertices[w] - vertices[j]).sqrMagnitude <= 0.0001)
                {
                    normals[j] = loc;
                }
            }

        }
    }


    /// <summary>
    /// Compacts the kept triangles to the front in place, keeping their order, and sets no_tris to
    /// their count.
    /// </summary>
    void Trim( ref Vector3[] vertices, ref int no_tris)
    {
        int j = 0;

        for (int i = 0; i < no_tris; i++)
        {
            // backwards is set when any corner has z > 0.001; triangles with none are dropped.
            bool backwards = false;
            for (int k = 0; k < 3; k++)
            {
                if (vertices[i * 3 + k].z > 0.001f)
                {
                    backwards = true;
                }
            }

            if (!backwards)
            {
                continue;
            }

            Vector3 normal = -Vector3.Cross((vertices[i * 3 + 2] - vertices[i * 3]).normalized, (vertices[i * 3 + 1] - vertices[i * 3]).normalized).normalized;

            // Drops triangles whose normal points the same way as their centroid direction. A dot
            // of exactly 0, including a centroid at the origin, is kept.
            if ( Vector3.Dot(normal, (vertices[i * 3] + vertices[i * 3 + 1] + vertices[i * 3 + 2]).normalized) > 0)
            {
                continue;
            }
            for (int k = 0; k < 3; k++)
            {
                vertices[j * 3 + k] = vertices[i * 3 + k];
            }
            j++;
        }

        no_tris = j;
    }

    /// <summary>
    /// Picks one mapping per triangle from the cube face that all three corners share, then maps
    /// the projected corners into a 1×1 atlas. The z face fills the center square [0.25, 0.75]. For
    /// z from 0 to 1, the x faces fill the side bands and the y faces fill the top and bottom
    /// bands.
    /// </summary>
    void CalculateUVs( ref Vector3[] vertices, ref Vector2[] uv, int no_tris)
    {
        for (int w=0;w< no_tris; w++)
        {
            // Each flag starts true and is cleared by any corner off that face, so it ends true
            // only when all three corners lie on it.
            bool left_out = true;
            bool right_out = true;
            bool top_out = true;
            bool bottom_out = true;

            for (int i = 0; i < 3; i++)
            {
                int j = w * 3 + i;

                Vector3 loc = vertices[j];
                loc /= Mathf.Max(Mathf.Max(Mathf.Abs(loc.x), Mathf.Abs(loc.y)), Mathf.Abs(loc.z));

                if (loc.x < 0.999f)
                {
                    right_out = false;
                }
                if (loc.x > -0.999f)
                {
                    left_out = false;
                }
                if (loc.y < 0.999f)
                {
                    bottom_out = false;
                }
                if (loc.y > -0.999f)
                {
                    top_out = false;
                }

            }

            for (int i=0;i< 3; i++)
            {
                int j = w * 3 + i;

                Vector3 loc = vertices[j];
                loc /= Mathf.Max(Mathf.Max(Mathf.Abs(loc.x), Mathf.Abs(loc.y)), Mathf.Abs(loc.z));

                // Default z-face mapping; e.g. (0.5, -0.5, 1) gives (0.625, 0.625).
                uv[j] = new Vector2(loc.x * 0.25f + 0.5f, 0.5f - loc.y * 0.25f);

                // Later tests override earlier ones, so the order of precedence is top_out,
                // bottom_out, left_out, right_out, then the default. E.g. (1, 0, 0.5) on the +x
                // face gives (0.875, 0.5).
                if (right_out)
                {
                    uv[j] = new Vector2(1.0f - loc.z * 0.25f, 0.5f - loc.y * 0.25f);
                }
                if (left_out)
                {
                    uv[j] = new Vector2(loc.z * 0.25f, 0.5f - loc.y * 0.25f);
                }
                if (bottom_out)
                {
                    uv[j] = new Vector2(loc.x * 0.25f + 0.5f, loc.z * 0.25f);
                }
                if (top_out)
                {
                    uv[j] = new Vector2(loc.x * 0.25f + 0.5f, 1f - loc.z * 0.25f);
                }
            }
        }
    }

    /// <summary>
    /// Casts a ray from this object's world position along each vertex direction, up to 20 units. A
    /// hit scales the vertex by the hit distance; a miss leaves it unchanged.
    /// </summary>
    void Pump( ref Vector3[] vertices)
    {
        for (int i = 0; i < vertices.Length; i++)
        {
            RaycastHit result;
            if (Physics.Raycast(this.transform.position, this.transform.localToWorldMatrix.MultiplyVector(vertices[i]), out result, 20f))
            {
                vertices[i] *= result.distance;
            }
        }
    }

    /// <summary>
    /// Splits each triangle into four, filling from the last triangle so that slots 4i to 4i+3
    /// never overwrite a source not yet read. Both arrays need room for 12 * no_tris entries. The
    /// pieces (A,AB,AC), (AB,C,AC), (C,AB,BC) and (AB,B,BC), where XY is an edge midpoint, tile the
    /// source with its winding.
    /// </summary>
    void Divide(ref Vector3[] vertices, ref int[] tris, ref int no_tris)
    {
       
        for(int i= no_tris - 1; i >= 0; i--)
        {
            int l = 4 * i;
            vertices[(l + 3) * 3] = vertices[i * 3];
            vertices[(l + 3) * 3 + 1] = (vertices[i * 3] + vertices[i * 3 + 1]) * 0.5f;
            vertices[(l + 3) * 3 + 2] = (vertices[i * 3] + vertices[i * 3 + 2])* 0.5f;

            vertices[(l + 2) * 3] = (vertices[i * 3] + vertices[i * 3 + 1]) * 0.5f;
            vertices[(l + 2) * 3 + 1] = vertices[i * 3 + 2];
            vertices[(l + 2) * 3 + 2] = (vertices[i * 3] + vertices[i * 3 + 2]) * 0.5f;

            vertices[(l + 1) * 3] = vertices[i * 3 + 2];
            vertices[(l + 1) * 3 + 1] = (vertices[i * 3] + vertices[i * 3 + 1]) * 0.5f;
            vertices[(l + 1) * 3 + 2] = (vertices[i * 3 + 1] + vertices[i * 3+2]) * 0.5f;


            vertices[(l) * 3] = (vertices[i * 3] + vertices[i * 3 + 1]) * 0.5f;
            vertices[(l) * 3 + 1] = vertices[i * 3 + 1];
            vertices[(l) * 3 + 2] = (vertices[i * 3 + 1] + vertices[i * 3 + 2]) * 0.5f;

        }

        // The indices become the identity over the new corners.
        for (int i = 0; i < no_tris * 4 * 3; i++)
        {
            tris[i] = i;
        }

        no_tris *= 4;

    }

    /// <summary>
    /// Fills 36 corners and identity indices for a box from -1 to 1. Face i lies along direction i,
    /// with directions (i+2)%6 and (i+4)%6 as its tangents. E.g. face 0 gets (-1,1,1), (1,-1,1),
    /// (-1,-1,1) and (1,-1,1), (-1,1,1), (1,1,1).
    /// </summary>
    void GenerateBox( ref Vector3[] vertices, ref int[] triangles)
    {
        Vector3 forward = Vector3.forward;
        Vector3 up = new Vector3(0, 1, 0);
        Vector3 left = new Vector3(1, 0, 0);
        Vector3 one = new Vector3(1, 1, 1);
        Vector3 zero = new Vector3(0, 0, 0);
   

        for (int i = 0; i < 6; i++)
        {
            triangles[i * 6] = (i * 6);
            triangles[i * 6 + 1] = (i * 6 + 1);
            triangles[i * 6 + 2] = (i * 6 + 2);
            triangles[i * 6 + 3] = (i * 6 + 3);
            triangles[i * 6 + 4] = (i * 6 + 4);
            triangles[i * 6 + 5] = (i * 6 + 5);

            Vector3 plus = GetBlockDir(forward * one.z, up * one.y, left * one.x, i);
            Vector3 minus1 = GetBlockDir(forward * one.z, up * one.y, left * one.x, (i + 2) % 6);

            Vector3 minus2 = GetBlockDir(forward * one.z, up * one.y, left * one.x, (i + 4) % 6);

            vertices[i * 6 + 5] = zero + plus + minus1 + minus2;
            vertices[i * 6 + 2] = zero + plus - minus1 - minus2;

            // Odd faces negate plus and both tangents. Negating both tangents leaves their cross
            // product unchanged, so corners 0/1 and 3/4 are swapped to reverse the winding for the
            // opposite face.
            if (i % 2 == 0)
            {
                vertices[i * 6] = zero + plus + minus1 - minus2;
                vertices[i * 6 + 1] = zero + plus - minus1 + minus2;
                vertices[i * 6 + 4] = zero + plus + minus1 - minus2;
                vertices[i * 6 + 3] = zero + plus - minus1 + minus2;
            }
            else
            {
                vertices[i * 6] = zero + plus - minus1 + minus2;
                vertices[i * 6 + 1] = zero + plus + minus1 - minus2;
                vertices[i * 6 + 4] = zero + plus - minus1 + minus2;
                vertices[i * 6 + 3] = zero + plus + minus1 - minus2;
            }          
        }
    }
    /// <summary>
    /// Maps 0 to 5 to forward, -forward, up, -up, left and -left; any other index returns forward.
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

}
