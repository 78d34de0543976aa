/*
 * Caches a token passed to GCMToken and forwards it to the callback set through
 * SetCallbackGCMToken, logging instead when no callback is set; outside the editor the object
 * survives scene loads.
 */
using System;
using UnityEngine;

public class GCMReceiver : MonoBehaviour
{
	private Action<string> m_CalllbackGCMToken;

	private string m_GcmToken;

	private void Awake()
	{
		if (Application.isEditor)
		{
			return;
		}
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	public void SetCallbackGCMToken(Action<string> GCMToken)
	{
		m_CalllbackGCMToken = GCMToken;
	}

	public void GCMToken(string GcmToken)
	{
		m_GcmToken = GcmToken;
		if (m_CalllbackGCMToken != null)
		{
			m_CalllbackGCMToken(m_GcmToken);
			return;
		}
		Debug.Log("callback == null");
	}
}
