/*
 * Registers the first CGCM instance as Global.GCM, creates a GCMReceiver on a new GameObject, and
 * stores whatever token that receiver later reports; instances started after the first do nothing.
 */
using UnityEngine;

public class CGCM : MonoBehaviour
{
	private GCMReceiver m_GCMReceiver;

	private string m_GCMToken = string.Empty;

	public string GCMToken
	{
		get
		{
			return this.m_GCMToken;
		}
	}

	private void Start()
	{
		if (Global.GCM == null)
		{
			Global.GCM = this;
		}
		else
		{
			return;
		}
		if (m_GCMReceiver == null)
		{
			GameObject target = new GameObject("GCMReceiver");
			m_GCMReceiver = target.AddComponent<GCMReceiver>();
			m_GCMReceiver.SetCallbackGCMToken(CallBackGCMToken);
		}
	}

	public void CallBackGCMToken(string token)
	{
		m_GCMToken = token;
	}
}
