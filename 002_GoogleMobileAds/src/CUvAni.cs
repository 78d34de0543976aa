/*
 * Scrolls a renderer's main texture offset at a constant speed after a start delay, and can hide
 * the renderer after a fixed duration and restart. Start resets the state and OnEnable calls it
 * again, while FixedUpdate moves through waiting, showing and scrolling phases.
 */
using UnityEngine;

public class CUvAni : MonoBehaviour
{
    public CEffect          m_ParentEffect;

    public Vector2          m_ScrollSpeed;
    public float            m_StartDelay;
    public float            m_AniFrame;
    public bool             m_Loop;
    private float           m_StartTime;
    private float           m_Delay;
    private bool            m_bStart;

    private float           m_EndAniFrame;
    private bool            m_bEndAniFrame;

    Vector2 offset;

    private Renderer        m_Renderer;

	private void Awake()
	{
		m_Renderer          = GetComponent<Renderer>();
	}

    void Start()
    {
        m_bStart = false;

        offset = Vector2.zero;
        m_Renderer.material.mainTextureOffset = offset;

        m_Renderer.enabled = false;

        m_Delay = m_StartDelay;
        if (m_ParentEffect != null)
        {
            // Higher AttackSpeed shortens the delay, e.g. delay 0.6 at speed 2 waits 0.3 s.
            m_Delay /= m_ParentEffect.AttackSpeed;
        }
        m_StartTime = Time.time + m_Delay;

        // A positive m_AniFrame sets how long the renderer stays visible; zero or less leaves it
        // shown and scrolling until the object is disabled.
        if (m_AniFrame > 0)
        {
            m_bEndAniFrame = true;
        }
    }


	void OnEnable()
    {
        Start();
    }


    void FixedUpdate ()
    {
        if (m_bStart == false)
        {
            float now = Time.time;
            if (now >= m_StartTime)
            {
                m_bStart = true;
                m_Renderer.enabled = true;

                if (m_bEndAniFrame)
                {
                    m_EndAniFrame = now + m_AniFrame;
                }
            }
            return;
        }

        if (m_bEndAniFrame)
        {
            float now = Time.time;
            if (now >= m_EndAniFrame)
            {
                m_Renderer.enabled = false;
                if (m_Loop)
                {
                    m_bStart = false;
                    // A loop waits the speed-scaled m_Delay again; offset is reset only in Start,
                    // so scrolling resumes from where it stopped.
                    m_StartTime = Time.time + m_Delay;
                }
                return;
            }
        }

        if (m_Renderer.enabled == true)
        {
            // For example, a speed of 0.5 on x with a 0.02 s step adds 0.01 to offset.x.
            offset.x += Time.smoothDeltaTime * m_ScrollSpeed.x;
            offset.y += Time.smoothDeltaTime * m_ScrollSpeed.y;
            m_Renderer.material.SetTextureOffset("_MainTex", offset);
        }
    }
}
