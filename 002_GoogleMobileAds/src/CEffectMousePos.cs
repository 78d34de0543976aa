/*
 * Keeps one effect object alive across scene loads. SetPos moves it, restarts its Animation and
 * enables each listed renderer, and OnEndAnimation disables them again, so the renderers are
 * visible only between those two calls.
 */
using UnityEngine;

public class CEffectMousePos : MonoBehaviour {

	private GameObject			m_GO;
	private Transform			m_Trans;
	private Animation			m_Animation;

    public MeshRenderer[] m_Renderers;

    void Awake()
	{
		m_GO				= gameObject;
		m_Trans				= transform;
		m_Animation			= GetComponent<Animation>();
		DontDestroyOnLoad( m_GO );

	}


    public void OnEndAnimation()
    {
        for (int count = 0; count < m_Renderers.Length; ++count)
        {
            if (m_Renderers[count].enabled)
            {
                m_Renderers[count].enabled = false;
            }
        }
    }


    public void SetPos(Vector3 pos )
    {
		m_Trans.position		= pos;

        // Stopping before playing rewinds the clip, so a repeated call restarts it.
        m_Animation.Stop();
        m_Animation.Play();

        for (int count = 0; count < m_Renderers.Length; ++count)
        {
            if (!m_Renderers[count].enabled)
            {
                m_Renderers[count].enabled = true;
            }
        }

    }


}
