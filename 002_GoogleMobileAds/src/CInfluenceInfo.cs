/*
 * Holds one applied influence; GetOverlapCount returns the rounded |m_Value / Rate| when Attrib
 * flag 8 is set (for example, -7.6/2 gives 4), else 0.
 */
using UnityEngine;

public class CInfluenceInfo
{
	public SInfluenceDEF? m_InfluenceDEF;

	public CEffect m_InfluenceEffect;

	public float m_ApplyTime;

	public float m_Value;

	public uint GetOverlapCount()
	{
		uint result = 0u;
		if ((m_InfluenceDEF.Value.Attrib & 8) != 0)
		{
			result = (uint)Mathf.Abs(Mathf.RoundToInt(m_Value / m_InfluenceDEF.Value.Rate));
		}
		return result;
	}
}
