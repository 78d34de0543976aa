/*
 * Registers itself as Global.CameraAction while alive and forwards shake and camera position calls
 * to a CCameraRun built in Awake from m_RunType. Awake needs one X and one Z shake curve per
 * ESHAKE_ID value; if either count differs it logs and creates no run. SetMainUI switches terrain
 * and default layers on the main camera.
 */
using UnityEngine;

public class CCameraAction : MonoBehaviour
{

    public AnimationCurve[] m_ShakesPosX;
    public AnimationCurve[] m_ShakesPosZ;
    public Transform m_CameraTrans;
    public CCameraRun m_Run;
    public ECAMERA_RUN_TYPE m_RunType;

    void Awake()
    {
        Global.CameraAction = this;

        if(m_ShakesPosX.Length != (int)ESHAKE_ID.Max || m_ShakesPosZ.Length != (int)ESHAKE_ID.Max )
        {
            Debug.LogError("Shadkes.Length  != ESHAKE_ID.Max");
            return;
        }
        m_Run = CCameraRun.Create(m_RunType, this);
        
    }

    void OnDestroy()
    {
        Global.CameraAction = null;
    }

    public void ShakeCurve(ESHAKE_ID ShakeID, float fTime)
    {
        m_Run.ShakeCurve((int)ShakeID, fTime);
    }

    public void StartShakeLoop(ESHAKE_ID ShakeID)
    {
        m_Run.StartShakeLoop((int)ShakeID);
    }

    public void StopShakeLoop()
    {
        m_Run.StopShakeLoop();
    }

    public bool IsShake()
    {
        return m_Run.m_bShake;
    }

    public void SetDefalutCameraPos(Vector3 CameraPos)
    {
        m_Run.UpdateCameraPos(CameraPos);
    }

    /// <summary>
    /// The Conditional attribute drops calls to this check outside the editor.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void CheckUnityParameter()
    {
        if(m_CameraTrans == null )
        {
            Debug.LogWarning("m_CameraTrans == null");
            return;
        }
    }

    public void SetMainUI(bool Active)
    {
        if (Camera.main == null)
            return;

        if(Active)
        {
            // Clearing these bits hides terrain and default layers behind the main UI; setting
            // them shows them again.
            Camera.main.cullingMask &= ~GlobalValue.MaskTerrain;
            Camera.main.cullingMask &= ~GlobalValue.MaskDefault;
        }
        else
        {
            Camera.main.cullingMask |= GlobalValue.MaskTerrain;
            Camera.main.cullingMask |= GlobalValue.MaskDefault;
        }
     
    }
}
