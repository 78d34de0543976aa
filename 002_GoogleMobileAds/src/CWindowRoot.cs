/*
 * Keeps one persistent UI root holding the UI cameras, layer roots and icon prefabs.
 */
using UnityEngine;

public class CWindowRoot : MonoBehaviour 
{
	public UIRoot				m_UiRoot;
	public UICamera				m_UICamera;
	public Camera				m_UICamera2D;
	public GameObject			m_MainUIRoot;
	public GameObject			m_BaseUIRoot;	
	public GameObject			m_SystemUIRoot;
	public GameObject			m_LoadingWindow;
	
	public GameObject			m_CutSceneCamera;				
	public GameObject			m_ModelViewCamera;				
	
	public GameObject			m_Icon2D_Prefab;
	public GameObject			m_IconEx2D_Prefab;
	public GameObject			m_ItemIcon2D_Prefab;				
	public GameObject			m_BuffIcon2D_Prefab;			

	void Awake()
	{
		// A later copy destroys itself; the first registers globally and survives scene loads.
		if( Global.WindowMgr.Win_Root != null )
		{
			Destroy( this.gameObject );	
		}
		else
		{			
			Global.WindowMgr.Win_Root = this;
			DontDestroyOnLoad( this );
		}
	}
}
