/*
 * On start, deactivates every object in m_Objects, then reactivates between m_MinNoSelected and
 * m_MaxNoSelected of them, ranked by Tools' seeded values. The same Tools seed therefore gives the
 * same choice.
 */
using UnityEngine;

public class Selector : MonoBehaviour {
	public GameObject[] m_Objects;
	public int m_MinNoSelected;
	public int m_NoSelected;
	public int m_MaxNoSelected = -1;

	// Use this for initialization
	void Start () {
        if (m_MaxNoSelected == -1)
        {
            m_MaxNoSelected = m_Objects.Length;
        }
    
		// GetRandomIDX returns 0 to max - 1, so the count lands in [min, max]; e.g. min 1 and max
		// 3 give 1 to 3.
		m_NoSelected = Tools.GetRandomIDX(111, 1, 1 + m_MaxNoSelected-m_MinNoSelected) + m_MinNoSelected;

		float[] val = new float[m_Objects.Length];
		for(int i = 0; i < val.Length; i++)
		{
			val[i] = Tools.GetRandom(37, i);
			m_Objects[i].SetActive(false);
		}

		for(int i = 0; i < m_NoSelected; i++)
		{
			// Picks the highest remaining weight, letting equal weights go to the later index.
			// Chosen entries become -1; if picks outnumber objects, the extra passes fall back to
			// index 0.
			float largest = 0;
			int idx = 0;
			for(int j = 0; j < val.Length; j++)
			{
				if(val[j] < largest)
				{
					continue;
				}
				largest = val[j];
				idx = j;
			}
			val[idx] = -1;
			m_Objects[idx].SetActive(true);
		}
	}
}
