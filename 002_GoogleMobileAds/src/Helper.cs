using UnityEngine;

/// CAnimatorAutoPlay
/// 
/// 설명
/// - File-Window Animation Control
/// - File-Window 애니 재재생
/// - File-Window Animation Loop 
/// 
[AddComponentMenu("Helper/AnimatorAutoPlay")]
public class CAnimatorAutoPlay : MonoBehaviour
{
    //External Member Variables
    public Animator m_Animator = null;

    // Private Member Functions
    private void OnEnable()
    {
        // Plays layer-0 state from its start each time the object is enabled, so reopening a
        // window replays the animation.
        m_Animator.Play(0, -1, 0.0f);          // 재생
    }
}

/// CBilboard
/// 
/// 설명
/// - 항상 정면으로 본다.
/// 
public class CBilboard : MonoBehaviour
{
    /// <summary>
    /// When false Update leaves the rotation alone, so the object keeps whatever rotation it has.
    /// </summary>
    public bool m_BilbodFlag = false;

    private GameObject m_Camera = null;
    public Vector3 m_Rotationbilbod = Vector3.zero;

    public Vector3 m_RotationAni = Vector3.zero;
    private Vector3 m_RotationAni2 = Vector3.zero;

    // Use this for initialization
    public void Start()
    {
        if (m_Camera == null)
        {
            // Camera.main is read only once, so a later change of main camera is not followed.
            m_Camera = Camera.main.gameObject;
        }
    }

    // Update is called once per frame
    public void Update()
    {
        if (m_BilbodFlag)
        {
            if (m_Camera != null)
            {
                // m_RotationAni is added every frame, so the spin speed depends on frame rate;
                // example: 1 degree per frame at 60 fps gives 60 degrees per second.
                m_RotationAni2 = m_RotationAni2 + m_RotationAni;
                transform.eulerAngles = m_Camera.transform.eulerAngles + m_Rotationbilbod + m_RotationAni2;
            }
        }
    }
}
