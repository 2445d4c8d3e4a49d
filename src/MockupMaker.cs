/*
 * Groups the meshes under m_ToTrim into combined segments over an 11 × 11 grid in m_Bound's space
 * and squeezes them into m_Bound's footprint. Start does this only when m_ToTrim is set, then
 * calls Show. Show hides the source and decoration objects and places the CommonVR rig; Hide
 * reactivates those objects.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MockupMaker : MonoBehaviour {
	private MeshFilter m_Mesh;
	public GameObject m_ToTrim;
	public GameObject m_Decoration;
	public GameObject m_Mockup;
	public GameObject m_Bound;
	public Transform m_VROrientation;
	// Use this for initialization
	void Start () {
		m_Mesh = m_Mockup.GetComponent<MeshFilter>();
		if (m_ToTrim)
		{
			MeshFilter[] meshes = m_ToTrim.GetComponentsInChildren<MeshFilter> ();
			MeshFilter[] segments = m_Mockup.GetComponentsInChildren<MeshFilter> (true);
			GenerateSegments (meshes, segments);
		}
		Show ();
	}
	public void Show()
	{
		if (m_ToTrim)
		{
			m_ToTrim.SetActive (false);
		}
		if (m_Decoration)
		{
			m_Decoration.SetActive (false);
		}
		CommonVR common = FindObjectOfType<CommonVR>();
		// The rig takes m_VROrientation's horizontal position and rotation, this object's height,
		// and a scale of 10 times this object's y scale.
		common.transform.position = new Vector3(m_VROrientation.position.x,transform.position.y,m_VROrientation.position.z);
		common.transform.rotation = m_VROrientation.rotation;
		common.transform.localScale = Vector3.one * 10f * transform.localScale.y;
	}
	public void Hide()
	{
		if (m_ToTrim)
		{
			m_ToTrim.SetActive (true);
		}
		if (m_Decoration)
		{
			m_Decoration.SetActive (true);
		}
	}
	void GenerateSegments(MeshFilter[] meshes,MeshFilter[] segments)
	{
		int seg = 0;
		Matrix4x4 m = m_Bound.transform.worldToLocalMatrix;
		for (int x = 0; x < 11; x ++)
		for (int y = 0; y < 11; y ++)
		{
			// The first pass counts matches to size the CombineInstance array, and the last
			// match's position becomes the segment pivot; the second pass fills the array. Each
			// non-empty cell uses the next segment.
			int no_vert_in_seg = 0;
			Vector3 seg_pos = Vector3.zero;
			for (int i = 0; i < meshes.Length; i ++)
			{
				Vector3 pos = m.MultiplyPoint(meshes[i].transform.position);
				pos *= 6f;
				pos += Vector3.one*3;
				// A mesh's pivot, in m_Bound space times 6 plus 3, truncates to its cell; for
				// example, local x = 0.9 gives 8.4, which is cell 8.
				if ((x != (int)(pos.x)) || (y != (int)(pos.z)))
					continue;
				seg_pos = meshes[i].transform.position;
				no_vert_in_seg++;
			}
			if (no_vert_in_seg == 0)
				continue;
			segments[seg].transform.position = seg_pos;
			CombineInstance[] ci = new CombineInstance[no_vert_in_seg];
			no_vert_in_seg = 0;
			for (int i = 0; i < meshes.Length; i ++)
			{
				Vector3 pos = m.MultiplyPoint(meshes[i].transform.position);
				pos *= 6f;
				pos += Vector3.one*3;
				if ((x != (int)(pos.x)) || (y != (int)(pos.z)))
					continue;
				ci[no_vert_in_seg].mesh = meshes[i].sharedMesh;
				ci[no_vert_in_seg].transform = segments[seg].transform.worldToLocalMatrix * meshes[i].transform.localToWorldMatrix;
				// The segment keeps the material of the last mesh in its cell.
				segments[seg].GetComponent<MeshRenderer>().material = meshes[i].GetComponent<MeshRenderer>().material;
				no_vert_in_seg++;
			}
			segments[seg].gameObject.SetActive(true);
			segments[seg].mesh = new Mesh();

			segments[seg].mesh.name = SceneManager.GetActiveScene().name + "_trim_" + seg;
			segments[seg].mesh.CombineMeshes (ci);
			TrimMesh(segments[seg]);

			seg++;
		}
	}
	Mesh TrimMesh(MeshFilter mf)
	{
		Mesh mesh = mf.mesh;
		Matrix4x4 m = m_Bound.transform.worldToLocalMatrix;
		Matrix4x4 m2 = m_Bound.transform.localToWorldMatrix;
		Matrix4x4 m1 = mf.transform.localToWorldMatrix;
		Matrix4x4 m3 = mf.transform.worldToLocalMatrix;

		bool full = false;
		bool empty = false;
		Vector3[] verts = mesh.vertices;
		for (int v = 0; v < verts.Length; v++)
		{
			Vector3 vert = m1.MultiplyPoint(verts[v]);
			vert = m.MultiplyPoint(vert);
			// Points inside ±0.5 stay put. Points outside are clamped, doubled, squeezed to 1 +
			// 0.02·excess^0.25 and halved, ending within ±0.51; for example, 0.75 → 1.5 → 1.0168 →
			// 0.508. y is unchanged.
			vert.x = Mathf.Clamp(vert.x,-1,1)*2;
			vert.z = Mathf.Clamp(vert.z,-1,1)*2;
			if (vert.x > 1)
				vert.x = Mathf.Pow(vert.x-1f,0.25f)*0.02f+1f;
			if (vert.z > 1)
				vert.z = Mathf.Pow(vert.z-1f,0.25f)*0.02f+1f;
			if (vert.x < -1)
				vert.x = -(Mathf.Pow(Mathf.Abs(vert.x)-1f,0.25f)*0.02f+1f);
			if (vert.z < -1)
				vert.z = -(Mathf.Pow(Mathf.Abs(vert.z)-1f,0.25f)*0.02f+1f);
			vert.x *=0.5f;
			vert.z *=0.5f;
			vert = m2.MultiplyPoint(vert);
			verts[v] = m3.MultiplyPoint(vert);
		}
		mesh.vertices = verts;

		return null;
	}
}
