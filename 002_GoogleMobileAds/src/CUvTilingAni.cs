/*
 * Plays a sprite sheet by stepping the main texture offset through an m_XCount by m_YCount grid,
 * one cell each time m_Dealtime has counted down m_AniSpeed seconds. Column and row counters wrap
 * to start a new loop. m_LoopCount limits how many loops run, with 0 meaning unlimited, and
 * m_NoRender limits how many cells per loop are shown.
 */
using UnityEngine;

public class CUvTilingAni : MonoBehaviour
{
    public int m_XCount;
    public int m_YCount;
    public float m_AniSpeed;
    float m_Dealtime;
    public int m_LoopCount;
    int m_FlagCount;
    public int m_NoRender;
    int m_NoRenderCnt = 1;

    float m_XScale;
    float m_YScale;
    int m_XCount2;
    int m_YCount2;
    int m_TimeCnt2 = -2;
    int m_TimeCnt1;
    float m_XPos;
    float m_YPos;


    public void Update()
    {
        if ((m_LoopCount == 0 || m_LoopCount > m_FlagCount))
        {
            if (m_Dealtime <= 0)
            {
                // The column counter runs from 1 to m_XCount before the row advances, and the row
                // counter runs from -2 to m_YCount - 3, that is, m_YCount rows per loop; with
                // m_XCount 4, m_XPos takes 0, 0.25, 0.5 and 0.75.
                if (m_TimeCnt1 > m_XCount - 1)
                {
                    m_TimeCnt2++;
                    m_TimeCnt1 = 0;
                }
                if (m_TimeCnt2 > m_YCount - 3)
                {
                    m_TimeCnt2 = -2;
                    m_NoRenderCnt = 1;
                    m_FlagCount++;
                }
                m_TimeCnt1++;
                if (m_XCount != m_XCount2)
                {
                    float yScale = this.GetComponent<Renderer>().material.mainTextureScale.y;
                    m_XScale = 1.0f / m_XCount;
                    this.GetComponent<Renderer>().material.mainTextureScale = new Vector2(m_XScale, yScale);
                    m_XCount2 = m_XCount;
                }
                if (m_YCount != m_YCount2)
                {
                    float xScale = this.GetComponent<Renderer>().material.mainTextureScale.x;
                    m_YScale = 1.0f / m_YCount;
                    this.GetComponent<Renderer>().material.mainTextureScale = new Vector2(xScale, m_YScale);
                    m_YCount2 = m_YCount;
                }
                m_XPos = m_XScale * (m_TimeCnt1 - 1);

                // Row offset is derived from m_YCount, so it matches the sheet rows for any grid
                // shape.
                m_YPos = m_YScale * (m_YCount - m_TimeCnt2);

                if ((m_LoopCount == 0 || m_LoopCount > m_FlagCount))
                {
                    // At most m_NoRender - 1 cells per loop are shown; skipped cells do not reset
                    // m_Dealtime, so the counters advance on every Update until the loop restarts.
                    if (m_NoRender == 0 || m_NoRender > m_NoRenderCnt)
                    {
                        this.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(m_XPos, m_YPos);
                        m_Dealtime = m_AniSpeed;
                        m_NoRenderCnt++;
                    }
                }

            }
            else
            {
                m_Dealtime -= Time.deltaTime;
            }
        }
    }

}
