/*
 * Shows an integer on a row of digit quads by moving each quad's texture offset within a 4x4 grid
 * of digit cells, hiding leading zeros and optionally centring the visible digits. The count can
 * be read from PlayerPrefs under m_PerfName, and the digits are redrawn only when the count
 * changes.
 */
using UnityEngine;

public class FlatCounter : MonoBehaviour
{
	public int              m_Count;
	public MeshRenderer[]   m_Digits;
	public MeshRenderer[]   m_Adds;
	public Color            m_Color;
	public Color            m_AlarmColor;
	public int              m_AlarmValue = -1;
	public bool             m_Align;
	public string           m_PerfName;

	int                     m_PrevCount = -1;
	Color                   m_HighlightColor;
	float                   m_HighlightProgress;

	bool                    m_SetColor = true;
	public bool m_RefreshPerfEveryFrame;

	void Start()
	{
		if (m_PerfName != string.Empty)
            m_Count = PlayerPrefs.GetInt(m_PerfName);
		SetColor(m_Color);
	}

	void FixedUpdate()
	{
		if (m_AlarmValue != -1)
			UpdateAlarm();

		if (m_RefreshPerfEveryFrame && m_PerfName != string.Empty)
		{
            m_Count = PlayerPrefs.GetInt(m_PerfName);
		}

		if (m_Count == m_PrevCount)
			return;

		m_PrevCount = m_Count;

		int count = 1;
		int digitCount = 0;
		for (int d=0; d<m_Digits.Length; d++)
		{
			int digit = (m_Count / count) % 10;

			int uv_x = 3;
			int uv_y = 3;
			// A slot whose place value exceeds the count is hidden, but slot 0 always stays, so a
			// count of 0 shows one digit; for 42, slot 2 (place 100) is hidden.
			if (count > m_Count && d > 0)
			{
				m_Digits[d].gameObject.SetActive(false);
			}
			else
			{
				digit = digit % 10;
	            // Digit n sits at column n%4 and row n/4, so 7 gives the offset (0.75, 0.25).
	            uv_x = digit % 4;
	            uv_y = digit / 4;
	            m_Digits[d].gameObject.SetActive(true);
				digitCount++;
			}

            Vector2 uv = new Vector2(0.25f * uv_x, 0.25f * uv_y);
            m_Digits[d].material.SetTextureOffset("_MainTex", uv);

			count *= 10;
		}

		if (m_Align)
		{
			// Centres the visible digits: with two digits the offset is 0.5, so slot 0 goes to x
			// 0.5 and slot 1 to -0.5.
			float offset = (digitCount-1) * 1.0f * 0.5f;
			for (int d=0; d<m_Digits.Length; d++)
			{
				m_Digits[d].transform.localPosition = Vector3.right * ((offset) - (d * 1.0f));
			}
		}
	}

	void UpdateAlarm()
	{
		if (m_Count < m_AlarmValue)
		{
			float t = Mathf.Cos(Time.fixedTime * 12.0f) * 0.5f;
			Color localColor = m_Color * (t) + m_AlarmColor * (1.0f-t);
			SetColor(localColor);
			m_SetColor = true;
		}
		else
		{
			// The flag restores the normal tint once after the alarm ends, instead of on every
			// fixed step.
			if (m_SetColor)
			{
				m_SetColor = false;
				SetColor(m_Color);
			}
		}
	}

	public void SetColor(Color color)
	{
		for (int d=0; d<m_Digits.Length; d++)
			m_Digits[d].material.SetColor("_TintColor", color);

		for (int d=0; d<m_Adds.Length; d++)
			m_Adds[d].material.SetColor("_TintColor", color);
	}
}
