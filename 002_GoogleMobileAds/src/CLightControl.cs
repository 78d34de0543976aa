/*
 * Sets the scene light from the loading field definition: an all-zero color turns the light off,
 * any other color turns it on and applies it.
 */
using UnityEngine;

public class CLightControl : MonoBehaviour {

    public Light m_Light;
	// Use this for initialization
	void Start ()
    {
        SFieldDEF? Def = Global.SceneMgr.LoadingDef;
        // With no definition, the light keeps its scene state.
        if(Def.HasValue == true)
        {
            if(Def.Value.LightColorR == 0.0f && Def.Value.LightColorG == 0.0f && Def.Value.LightColorB == 0.0f)
            {
                if(m_Light.gameObject.activeSelf)
                    m_Light.gameObject.SetActive(false);
            }
            else
            {
                if (m_Light.gameObject.activeSelf == false)
                    m_Light.gameObject.SetActive(true);
                m_Light.color = new Color(Def.Value.LightColorR, Def.Value.LightColorG, Def.Value.LightColorB);
            }
        }
        
    }
}
