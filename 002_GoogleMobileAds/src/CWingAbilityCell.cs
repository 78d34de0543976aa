/*
 * Shows one wing ability line and, when the data flags it as new, attaches an effect instance
 * under m_ParticlePos until OnFinishNewEffect or a rebind without the flag destroys it.
 */
using UnityEngine;

public class CWingAbilityCell : UIReuseScrollViewCell
{
	public UILabel m_AbilityLabel;
	public GameObject m_ParticlePos;

	private Object m_Particle;
	private CWingAbilityCellData m_Data;

	public override void UpdateData(IReuseCellData CellData)
	{
		m_Data = CellData as CWingAbilityCellData;

		if(null == m_Data)
			return;

		m_AbilityLabel.text = m_Data.m_szAbility;

		if(m_Data.m_bEffect)
			SetParticle(true);
		else
			SetParticle(false);
	}

	public void OnFinishNewEffect()
	{
		SetParticle(false);
	}

	private void SetParticle(bool active)
	{
		if (active)
		{
			// Only one effect is kept per cell; a second request while it exists does nothing.
			if (m_Particle == null)
			{
				Object obj = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.EFFECTS, "FX_WingAbility");
				if (obj != null)
				{
					m_Particle = GameObject.Instantiate(obj);
					if (m_Particle != null)
					{
						GameObject tempGO = m_Particle as GameObject;
						if (tempGO != null)
						{
							tempGO.transform.parent = m_ParticlePos.transform;
							tempGO.transform.localScale = Vector3.one;
							tempGO.transform.localPosition = Vector3.zero;
						}
					}
				}
			}
		}
		else
		{
			if (m_Particle != null)
			{
				GameObject.Destroy(m_Particle);
				// Clearing the field lets the next activation load a fresh instance.
				m_Particle = null;
			}
		}
	}
}
