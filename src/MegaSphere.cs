/*
 * Builds a dome mesh on this object's MeshFilter and writes the six faces of m_Cubemap to PNG
 * files, once, a set number of frames after start. The mesh starts as a 2×2×2 cube of 12 triangles
 * and is split once. Every triangle reaching below z = 0 is then dropped, and three more splits
 * follow. UVs are set while vertices still lie on the cube; vertices are then normalized onto the
 * unit sphere, pushed out to whatever the raycasts hit, and given smoothed normals. Each triangle
 * owns its three vertices, so every array holds three entries per triangle.
 */
using UnityEngine;
using System.IO;

public class MegaSphere: MonoBehaviour {
	private MeshFilter m_Mesh;
	public Cubemap m_Cubemap;
	/// <summary>
	/// Frames left before generation. With the default 5 it fires on the fifth Update; after that
	/// the count goes negative, so it does not fire again.
	/// </summary>
	public int m_NoFramesToGenerate = 5;

	// Update is called once per frame
	void Update () {
		m_NoFramesToGenerate--;
		if (m_NoFramesToGenerate == 0)
		{
			PrepareMesh();
		}
	}

	void PrepareMesh()
	{
		// GenerateMesh assigns its result to this filter, so the GameObject needs a MeshFilter.
		m_Mesh = GetComponent<MeshFilter>();
		GenerateMesh();
		SaveTextures();
	}

	void SaveTextures()
	{
		int w = m_Cubemap.width;
		int h = m_Cubemap.height;
		var texture = new Texture2D(w, h, TextureFormat.RGB24,false);
		texture.SetPixels(m_Cubemap.GetPixels(CubemapFace.PositiveX));
		var bytes = texture.EncodeToPNG();
		System.IO.File.WriteAllBytes ("Assets/MegaSphere/msp_a0.png", bytes);
		texture.SetPixels(m_Cubemap.GetPixels(CubemapFace.NegativeX));
		bytes = texture.EncodeToPNG();
		System.IO.File.WriteAllBytes ("Assets/MegaSphere/msp_a2.png", bytes);
		texture.SetPixels(m_Cubemap.GetPixels(CubemapFace.PositiveY));
		bytes = texture.EncodeToPNG();
		System.IO.File.WriteAllBytes ("Assets/MegaSphere/msp_b0.png", bytes);
		texture.SetPixels(m_Cubemap.GetPixels(CubemapFace.NegativeY));
		bytes = texture.EncodeToPNG();
		System.IO.File.WriteAllBytes ("Assets/MegaSphere/msp_b2.png", bytes);
		texture.SetPixels(m_Cubemap.GetPixels(CubemapFace.PositiveZ));
		bytes = texture.EncodeToPNG();
		System.IO.File.WriteAllBytes ("Assets/MegaSphere/msp_b1.png", bytes);
		texture.SetPixels(m_Cubemap.GetPixels(CubemapFace.NegativeZ));
		bytes = texture.EncodeToPNG();
		System.IO.File.WriteAllBytes ("Assets/MegaSphere/msp_a1.png", bytes);
		
		DestroyImmediate(texture);
		

	}
	void GenerateMesh()
	{
		int no_iter = 4;
		// Room for 12 * 4^4 / 2 = 1536 triangles. Because three splits follow Trim, Trim must
		// leave at most 24 triangles (24 * 64 = 1536).
		int boxT = 12 * (1 << (no_iter*2))/2;
		Mesh mesh = new Mesh();
		mesh.name = "mega_sphere";
		Vector3[] vertices =  new Vector3[boxT*3];
		Vector3[] normals =  new Vector3[boxT*3];
		Vector2[] uv =  new Vector2[boxT*3];
		int[] tris =  new int[boxT*3];
		GenerateBox(ref vertices,ref tris);
		int no_tris = 12;
		Divide (ref vertices, ref tris, ref no_tris);
		Trim (ref vertices, ref tris, ref no_tris);
		for (int i = 1; i < no_iter; i++)
			Divide (ref vertices, ref tris, ref no_tris);
		CalculateUVs (ref vertices, ref uv, no_tris);
		for (int i = 0; i < no_tris*3; i++)
			vertices[i] = vertices[i].normalized;
		// Pump sets each vertex's length to a hit distance, so it needs the unit vectors from the
		// loop above. Normals come after it so they follow the pumped surface.
		Pump (ref vertices);
		CalculateNormals (vertices, ref normals, no_tris);
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.triangles = tris;
		mesh.uv = uv;
		m_Mesh.mesh = mesh;

	}
	void CalculateNormals(Vector3[] vertices,ref Vector3[] normals,int no_tris)
	{
		for (int t = 0; t < no_tris; t++)
		{
			// Flat face normal, cross(v1 - v0, v2 - v0) normalized, shared by all three corners.
			normals[t*3] = (-Vector3.Cross((vertices[t*3+2]-vertices[t*3]).normalized, (vertices[t*3+1]-vertices[t*3]).normalized)).normalized;
			normals[t*3+1] = normals[t*3];
			normals[t*3+2] = normals[t*3];

		}
		// For each vertex, the normals of every later vertex within 0.01 units are summed with
		// equal weight. The normalized sum is written back to all of them, which is quadratic in
		// vertex count.
		for (int i = 0; i < no_tris*3; i++)
		{
			Vector3 normal = normals[i];
			for (int j = i+1; j < no_tris*3; j++)
			{
				if ((vertices[i]-vertices[j]).sqrMagnitude > 0.0001)
					continue;
				normal += normals[j];
			}
			normal = normal.normalized;
			normals[i] = normal;
			for (int j = i+1; j < no_tris*3; j++)
			{
				if ((vertices[i]-vertices[j]).sqrMagnitude > 0.0001)
					continue;
				normals[j] = normal;
			}
		}

	}
	void Trim(ref Vector3[] vertices,ref int[] tris,ref int no_tris)
	{
		// Compacts kept triangles in place; ts never passes t, so no unread triangle is
		// overwritten. The -0.001 tolerance keeps vertices lying on z = 0.
		int ts = 0;
		for (int t = 0; t < no_tris; t++)
		{
			bool full = true;
			for (int v = 0; v < 3; v++)
			{
				if (vertices[t*3+v].z < -0.001f)
					full = false;
			}
			if (full)
			{
				for (int v = 0; v < 3; v++)
				{
					vertices[ts*3+v] = vertices[t*3+v];
					tris[ts*3+v] = tris[t*3+v];
				}
				ts++;
			}
		}
		no_tris = ts;
	}
	void  CalculateUVs ( ref Vector3[] vertices , ref Vector2[] uv, int no_tris )
	{
		// Default u = x/4 + 0.5, v = 0.5 - y/4. A triangle with all x ≥ 0.99 gets u = 1 - z/4, all
		// x ≤ -0.99 gets u = z/4, all y ≥ 0.99 gets v = z/4, and all y ≤ -0.99 gets v = 1 - z/4.
		// Example: (1, 0, 0.5) gives (0.875, 0.5).
		for (int t = 0; t < no_tris; t++)
		{
			bool right = true;
			bool left = true;
			bool up = true;
			bool down = true;
			for (int v = 0; v < 3; v++)
			{
				int idx = t*3 + v;
				if (vertices[idx].x < 0.99f)
					left = false;
				if (vertices[idx].x > -0.99f)
					right = false;
				if (vertices[idx].y < 0.99f)
					down = false;
				if (vertices[idx].y > -0.99f)
					up = false;
			}
			for (int v = 0; v < 3; v++)
			{
				int idx = t*3 + v;
				uv[idx] = new Vector2 (vertices[idx].x*0.25f + 0.5f,0.5f - vertices[idx].y*0.25f);
				if (left)
					uv[idx] = new Vector2 (1f - vertices[idx].z*0.25f,0.5f - vertices[idx].y*0.25f);
				if (right)
					uv[idx] = new Vector2 (vertices[idx].z*0.25f,0.5f - vertices[idx].y*0.25f);
				if (down)
					uv[idx] = new Vector2 (vertices[idx].x*0.25f + 0.5f,vertices[idx].z*0.25f);
				if (up)
					uv[idx] = new Vector2 (vertices[idx].x*0.25f + 0.5f,1f - vertices[idx].z*0.25f);
			}
		}

	}
	void Pump(ref Vector3[] vertices)
	{
		// Casts up to 20 units from the object's position along each vertex direction, rotated and
		// scaled into world space, over the whole array. A hit sets the vertex length to the hit
		// distance; a miss leaves it at 1.
		for (int vI = 0; vI < vertices.Length; vI++)
		{
			RaycastHit hit;
			if (Physics.Raycast (transform.position,transform.localToWorldMatrix.MultiplyVector(vertices[vI]),out hit,20f))
			{
				vertices[vI] = vertices[vI]*hit.distance;
			}
		}

	}
	void Divide(ref Vector3[] vertices,ref int[] tris,ref int no_tris)
	{
		// Splits each triangle into four at its edge midpoints, in place, into slots 4t..4t+3.
		// Working from the last triangle down keeps the unread triangles, in slots below t,
		// intact.
		for (int t = no_tris-1; t >= 0; t--)
		{
			int nt = t * 4;
			vertices[(nt+3)*3] = vertices[t*3];
			vertices[(nt+3)*3+1] = (vertices[t*3]+vertices[t*3+1])*0.5f;
			vertices[(nt+3)*3+2] = (vertices[t*3]+vertices[t*3+2])*0.5f;


			vertices[(nt+2)*3] = (vertices[t*3]+vertices[t*3+1])*0.5f;
			vertices[(nt+2)*3+1] = vertices[t*3+2];
			vertices[(nt+2)*3+2] = (vertices[t*3]+vertices[t*3+2])*0.5f;

			vertices[(nt+1)*3] = vertices[t*3+2];
			vertices[(nt+1)*3+1] = (vertices[t*3]+vertices[t*3+1])*0.5f;
			vertices[(nt+1)*3+2] = (vertices[t*3+1]+vertices[t*3+2])*0.5f;

			// Slot 4t is written last because for t = 0 it is the source triangle; v0 is not read
			// after this line.
			vertices[nt*3]  = (vertices[t*3]+vertices[t*3+1])*0.5f;
			vertices[nt*3+1] = vertices[t*3+1];
			vertices[nt*3+2] = (vertices[t*3+1]+vertices[t*3+2])*0.5f;

		}
		for (int t = 0; t < no_tris*4*3; t++)
		{
			tris[t] = t;
		}
		no_tris*=4;
	}
	void  GenerateBox ( ref Vector3[] vertices , ref int[] triangles )
	{
		Vector3 forward = Vector3.forward;
		Vector3 up = Vector3.up;
		Vector3 left = Vector3.right;
		Vector3 size = Vector3.one;
		Vector3 center = Vector3.zero;
		// Face d uses direction d plus axes (d+2)%6 and (d+4)%6; for example, d = 0 puts corner 5
		// at (1, 1, 1). Odd faces swap corners 0/1 and 3/4, which reverses their winding.
		for (int d = 0; d < 6; d++)
		{
			triangles[d*6+0] = d*6 + 0;
			triangles[d*6+1] = d*6 + 1;
			triangles[d*6+2] = d*6 + 2;
			triangles[d*6+3] = d*6 + 3;
			triangles[d*6+4] = d*6 + 4;
			triangles[d*6+5] = d*6 + 5;
			Vector3 dir = GetBlockDir(forward*size.z,up*size.y,left*size.x,d);
			Vector3 a = GetBlockDir(forward*size.z,up*size.y,left*size.x,(d+2)%6);
			Vector3 b = GetBlockDir(forward*size.z,up*size.y,left*size.x,(d+4)%6);

			vertices[d*6+5] = center+dir+a+b;
			vertices[d*6+2] = center+dir-a-b;
			if (d % 2 == 0)
			{
				vertices[d*6+0] = center+dir+a-b;
				vertices[d*6+1] = center+dir-a+b;
				vertices[d*6+4] = center+dir+a-b;
				vertices[d*6+3] = center+dir-a+b;

			}
			else
			{
				vertices[d*6+0] = center+dir-a+b;
				vertices[d*6+1] = center+dir+a-b;
				vertices[d*6+4] = center+dir-a+b;
				vertices[d*6+3] = center+dir+a-b;
			}
		}
	}
	Vector3 GetBlockDir ( Vector3 forward, Vector3 up, Vector3 left, int idx )
	{
		switch (idx)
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
		default:
			return forward;
		}
	}
}
