/*
 * Scrolls the main texture offset by adding up curve-sampled speeds. Each frame, the time since
 * the cycle started is evaluated on the X and Y curves, and the results, scaled by
 * smoothDeltaTime, are added to running offsets. A cycle ends at the later of the two curves' last
 * key times; the renderer is then hidden, or, when looping, reset to zero offset and restarted.
 */
using UnityEngine;

public class CUvAniCurve : MonoBehaviour
{
    public bool m_Loop;

    public AnimationCurve offsetCurveX = new AnimationCurve(
            new Keyframe(0.0f, 0.0f),
            new Keyframe(3.0f, 0.0f));
    public AnimationCurve offsetCurveY = new AnimationCurve(
            new Keyframe(0.0f, 0.0f),
            new Keyframe(3.0f, 0.0f));

    private float m_UvAniStartTime;
    private float offset_X;
    private float offset_Y;

    void Start()
    {
        m_UvAniStartTime = Time.time;
    }

    void Update()
    {
		Keyframe[] keysX	= offsetCurveX.keys;
		Keyframe[] keysY	= offsetCurveY.keys;
		// Each curve must keep at least one key, because the time of its last key is read here.
		float lastTimeX		= keysX[ keysX.Length - 1 ].time;
		float lastTimeY		= keysY[ keysY.Length - 1 ].time;
		float endTime		= Mathf.Max( lastTimeX, lastTimeY );

		if (m_UvAniStartTime + endTime <= Time.time)
        {
            GetComponent<Renderer>().enabled = false;
            if (m_Loop)
            {
                offset_X = 0.0f;
                offset_Y = 0.0f;
                GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, 0);
                m_UvAniStartTime = Time.time;
                GetComponent<Renderer>().enabled = true;
            }
        }
        if (GetComponent<Renderer>().enabled == true)
        {
            float currScrollPosX	= Time.time - m_UvAniStartTime;
            float currScrollPosY	= Time.time - m_UvAniStartTime;

            offset_X += Time.smoothDeltaTime * offsetCurveX.Evaluate( currScrollPosX );
            offset_Y += Time.smoothDeltaTime * offsetCurveY.Evaluate( currScrollPosY );

            Vector2 offset = new Vector2( offset_X, offset_Y );
			GetComponent<Renderer>().material.mainTextureOffset = offset;
        }
    }

}
