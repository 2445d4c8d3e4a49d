/*
 * Merges the active MeshFilters on m_Meshes and its children into one mesh named m_OutName +
 * "_mesh" on this object's MeshFilter. This happens once, when Update's frame countdown reaches
 * zero.
 */
using UnityEngine;

public class MeshCombinator : MonoBehaviour {
	private MeshFilter m_Mesh;
	public GameObject m_Meshes;
	public string m_OutName;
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
		m_Mesh = GetComponent<MeshFilter>();
		GenerateMesh();
	}

	void  GenerateMesh ( )
	{
		MeshFilter[] meshes = m_Meshes.GetComponentsInChildren<MeshFilter> ();
		Mesh mesh = new Mesh();
		mesh.name = m_OutName + "_mesh";
		CopyMesh (ref mesh, meshes);
		m_Mesh.mesh = mesh;
	}
	void CopyMesh ( ref Mesh mesh , MeshFilter[] meshes )
	{
		CombineInstance[] ci = new CombineInstance[meshes.Length];
		for (int i = 0; i < meshes.Length; i ++)
		{
			ci[i].mesh = meshes[i].sharedMesh;
			// Maps each part into this object's space. For example, a part at world (5, 0, 0)
			// under an unrotated, unscaled combinator at (2, 0, 0) lands at local (3, 0, 0).
			ci[i].transform = transform.worldToLocalMatrix * meshes[i].transform.localToWorldMatrix;
		}
		mesh.CombineMeshes (ci);
	}
	/// <summary>
	/// Totals triangle indices, three per triangle, and logs each part's index and name.
	/// </summary>
	int CountTris(MeshFilter[] meshes)
	{
		int count = 0;
		for (int i = 0; i < meshes.Length; i ++)
		{
			Debug.Log (i);
			Debug.Log (meshes[i].gameObject.name);
			count += meshes[i].sharedMesh.triangles.Length;
		}
		return count;
	}
	void  CalculateUVs ( ref Vector3[] vertices , ref Vector2[] uv, int no_tris )
	{
		for (int t = 0; t < no_tris; t++)
		{
			bool right = true;
			bool left = true;
			bool up = true;
			bool down = true;
			for (int v = 0; v < 3; v++)
			{
				int idx = t*3 + v;
				Vector3 vert = vertices[idx];
				// Same cross layout as MegaSphere's, but each vertex is first divided by its
				// largest absolute component so that any radius lands on the ±1 cube; for example,
				// (0.5, 2, 1) becomes (0.25, 1, 0.5).
				vert /= Mathf.Max(Mathf.Max(Mathf.Abs(vert.x),Mathf.Abs(vert.y)),Mathf.Abs(vert.z));
				if (vert.x < 0.999f)
					left = false;
				if (vert.x > -0.999f)
					right = false;
				if (vert.y < 0.999f)
					down = false;
				if (vert.y > -0.999f)
					up = false;
			}
			for (int v = 0; v < 3; v++)
			{
				int idx = t*3 + v;
				Vector3 vert = vertices[idx];
				vert /= Mathf.Max(Mathf.Max(Mathf.Abs(vert.x),Mathf.Abs(vert.y)),Mathf.Abs(vert.z));
				uv[idx] = new Vector2 (vert.x*0.25f + 0.5f,0.5f - vert.y*0.25f);
				if (left)
					uv[idx] = new Vector2 (1f - vert.z*0.25f,0.5f - vert.y*0.25f);
				if (right)
					uv[idx] = new Vector2 (vert.z*0.25f,0.5f - vert.y*0.25f);
				if (down)
					uv[idx] = new Vector2 (vert.x*0.25f + 0.5f,vert.z*0.25f);
				if (up)
					uv[idx] = new Vector2 (vert.x*0.25f + 0.5f,1f - vert.z*0.25f);
			}
		}
	}
}
