/*
 * Shows one shared tooltip window near the last pointer event, with text alone or text plus an
 * atlas icon, and closes it on input, after a timer, or through HideTip. The static Show overloads
 * fetch the window from the window manager, activate it and call a public SetTip overload. That
 * overload stops any close coroutines left from an earlier tip, resets the close flags, lays out
 * the content and restarts the coroutines it needs. Layout runs Resize, which sizes the background
 * and places it on screen, then Reposition, which places the label and icon inside it. The
 * coroutines are started and stopped by name, so their method names must match those strings.
 */
using System.Collections;
using UnityEngine;

public class CGameToolTip : CWindow
{
	public UISprite m_Back;

	public UILabel m_TextLable;

	public UISprite m_IconPos;

	public UISprite m_Icon;

	public UI2DSprite m_Icon2D;

	/// <summary>
	/// Total padding per axis around the content; Reposition insets content by half of it (10,
	/// -10), which leaves the other half on the far side.
	/// </summary>
	private Vector3 m_Offset = new Vector3(20f, 20f, 0f);

	private bool m_bInputClose;

	private bool m_bTimeClose;

	private float m_CloseTime;

	protected override void InitWindow()
	{
	}

	/// <summary>
	/// Size is the tooltip size in the background parent's local units; it is turned into a
	/// viewport fraction so the tip can be kept on screen.
	/// </summary>
	private void SetPosition(Vector3 Size)
	{
		Vector2 point = UICamera.lastEventPosition;
		Camera popupCamera = Global.WindowMgr.PopUp_Root.m_PopupCamera;
		if (popupCamera != null)
		{
			point.x = Mathf.Clamp01(point.x / (float)Screen.width);
			point.y = Mathf.Clamp01(point.y / (float)Screen.height);
			// num is the camera's half-height in parent-local units, so num2 is screen pixels per
			// local unit.
			float num = popupCamera.orthographicSize / m_Back.transform.parent.lossyScale.y;
			float num2 = (float)Screen.height * 0.5f / num;
			// Example: on a 1000x800 screen with num2 of 1, a 200x100 tip gives (0.2, 0.125). A
			// pointer at x 0.9 is clamped to 0.8 so the right edge stays on screen, and y is kept
			// at least 0.125 because the tip extends downward from the point.
			Vector2 vector = new Vector2(num2 * Size.x / (float)Screen.width, num2 * Size.y / (float)Screen.height);
			point.x = Mathf.Min(point.x, 1f - vector.x);
			point.y = Mathf.Max(point.y, vector.y);
			m_Back.transform.position = popupCamera.ViewportToWorldPoint(point);
			// Snaps the final local position to whole units after the world placement.
			point = m_Back.transform.localPosition;
			point.x = Mathf.Round(point.x);
			point.y = Mathf.Round(point.y);
			m_Back.transform.localPosition = point;
		}
	}

	/// <summary>
	/// Content size starts from the label's printed text; an icon adds its width plus a 5-unit gap
	/// and raises the height to at least the icon's.
	/// </summary>
	private void Resize(bool bIcon = false)
	{
		Vector2 input = m_TextLable.printedSize;
		if (bIcon)
		{
			input.x += (float)(m_IconPos.width + 5);
			input.y = Mathf.Max((float)m_IconPos.height, input.y);
		}
		// Without a background no padding is added, so SetPosition receives the bare content size.
		if (m_Back != null)
		{
			input.x += m_Offset.x;
			input.y += m_Offset.y;
			m_Back.width = Mathf.RoundToInt(input.x);
			m_Back.height = Mathf.RoundToInt(input.y);
		}
		SetPosition(input);
	}

	/// <summary>
	/// Places content against the top-left inset; with an icon, the label moves right by the icon
	/// width plus the same 5-unit gap Resize reserved.
	/// </summary>
	private void Reposition(bool bIcon = false)
	{
		if (bIcon)
		{
			Vector3 localPosition = m_IconPos.transform.localPosition;
			localPosition.x = (float)Mathf.RoundToInt(m_Offset.x / 2f);
			localPosition.y = (float)Mathf.RoundToInt(m_Offset.y / 2f) * -1f;
			m_IconPos.transform.localPosition = localPosition;
			Vector3 localPosition2 = m_TextLable.transform.localPosition;
			localPosition2.x = (float)Mathf.RoundToInt(m_Offset.x / 2f) + (float)(m_IconPos.width + 5);
			localPosition2.y = (float)Mathf.RoundToInt(m_Offset.y / 2f) * -1f;
			m_TextLable.transform.localPosition = localPosition2;
		}
		else
		{
			Vector3 localPosition3 = m_TextLable.transform.localPosition;
			localPosition3.x = (float)Mathf.RoundToInt(m_Offset.x / 2f);
			localPosition3.y = (float)Mathf.RoundToInt(m_Offset.y / 2f) * -1f;
			m_TextLable.transform.localPosition = localPosition3;
		}
	}

	public void HideTip()
	{
		SetActiveWindow(false);
	}

	public void SetTip(string tooltipText, bool bInputClose)
	{
		// Stopping both watchers first keeps a timer or input watcher from a previous tip from
		// closing this one.
		StopCoroutine("Coroutine_TimeClose");
		StopCoroutine("Coroutine_InuptClose");
		m_bInputClose = bInputClose;
		m_bTimeClose = false;
		m_CloseTime = 0f;
		SetTip(tooltipText);
		if (m_bInputClose)
		{
			StartCoroutine("Coroutine_InuptClose");
		}
	}

	public void SetTip(string tooltipText, float CloseTime, bool bInputClose)
	{
		StopCoroutine("Coroutine_TimeClose");
		StopCoroutine("Coroutine_InuptClose");
		StartCoroutine("Coroutine_InuptClose");
		if (CloseTime <= 0f)
		{
			SetTip(tooltipText, bInputClose);
			return;
		}
		m_bTimeClose = true;
		m_CloseTime = CloseTime;
		m_bInputClose = bInputClose;
		SetTip(tooltipText);
		if (m_bTimeClose)
		{
			StartCoroutine("Coroutine_TimeClose");
		}
	}

	private void SetTip(string tooltipText)
	{
		m_TextLable.text = tooltipText;
		Resize();
		Reposition();
		// Hides the icon holder, which a previous icon tip may have left shown.
		m_IconPos.gameObject.SetActive(value: false);
	}

	public void SetTip(string tooltipText, uint AtlasID, bool bInputClose)
	{
		StopCoroutine("Coroutine_TimeClose");
		StopCoroutine("Coroutine_InuptClose");
		m_bInputClose = bInputClose;
		m_bTimeClose = false;
		m_CloseTime = 0f;
		SetTip(tooltipText, AtlasID);
		if (m_bInputClose)
		{
			StartCoroutine("Coroutine_InuptClose");
		}
	}

	public void SetTip(string tooltipText, uint AtlasID, float CloseTime)
	{
		StopCoroutine("Coroutine_TimeClose");
		StopCoroutine("Coroutine_InuptClose");
		StartCoroutine("Coroutine_InuptClose");
		if (CloseTime <= 0f)
		{
			// A non-positive CloseTime falls back to an icon tip that closes on input.
			SetTip(tooltipText, AtlasID, bInputClose: true);
			return;
		}
		m_bTimeClose = true;
		m_CloseTime = CloseTime;
		m_bInputClose = true;
		SetTip(tooltipText, AtlasID);
		if (m_bTimeClose)
		{
			StartCoroutine("Coroutine_TimeClose");
		}
	}

	private void SetTip(string tooltipText, uint AtlasID)
	{
		m_TextLable.text = tooltipText;
		Resize(bIcon: true);
		Reposition(bIcon: true);
		SetSprite(AtlasID);
		m_IconPos.gameObject.SetActive(value: true);
	}

	/// <summary>
	/// Tries the regular atlas first and the 2D atlas second, showing whichever succeeded and
	/// hiding the other. If both fail, both icons are hidden but m_IconPos is still shown and its
	/// space kept.
	/// </summary>
	private void SetSprite(uint AtlasID)
	{
		if (!IGlobal.DataMgr.SetAtlasSprite(AtlasID, m_Icon))
		{
			m_Icon.gameObject.SetActive(value: false);
			if (!IGlobal.DataMgr.SetAtlasSprite2D(AtlasID, m_Icon2D, true))
			{
				m_Icon2D.gameObject.SetActive(value: false);
			}
			else
			{
				m_Icon2D.gameObject.SetActive(value: true);
			}
		}
		else
		{
			m_Icon.gameObject.SetActive(value: true);
			m_Icon2D.gameObject.SetActive(value: false);
		}
	}

	private IEnumerator Coroutine_InuptClose()
	{
		// Skipping one frame means input from the frame in which the tip was set is not checked.
		yield return null;
		while (m_bInputClose)
		{
			bool bClose = false;
			// Any touch on screen closes the tip, not only one that ends; mouse buttons close only
			// on release.
			if (Input.touchCount >= 1)
			{
				bClose = true;
			}
			if (Input.GetMouseButtonUp(0))
			{
				bClose = true;
			}
			if (Input.GetMouseButtonUp(1))
			{
				bClose = true;
			}
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				bClose = true;
			}
			if (bClose)
			{
				m_bInputClose = false;
				HideTip();
			}
			yield return null;
		}
	}

	private IEnumerator Coroutine_TimeClose()
	{
		// Callers start this only when CloseTime is above zero.
		if (m_CloseTime >= 0f)
		{
			yield return new WaitForSeconds(m_CloseTime);
		}
		m_bTimeClose = false;
		HideTip();
	}

	/// <summary>
	/// Returns null if the manager gives no window. The window is activated before SetTip so the
	/// coroutines SetTip starts run on an active object.
	/// </summary>
	public static CGameToolTip Show(string text, bool bInputClose = true)
	{
		CGameToolTip dynamicWindow = Global.WindowMgr.GetDynamicWindow<CGameToolTip>(EWINDOW_ID.GameToolTip);
		if (dynamicWindow != null)
		{
			if (!dynamicWindow.IsActive())
			{
				dynamicWindow.SetActiveWindow(bActive: true);
			}
			dynamicWindow.SetTip(text, bInputClose);
			return dynamicWindow;
		}
		return null;
	}

	public static CGameToolTip Show(string text, float CloseTime, bool bInputClose = true)
	{
		CGameToolTip dynamicWindow = Global.WindowMgr.GetDynamicWindow<CGameToolTip>(EWINDOW_ID.GameToolTip);
		if (dynamicWindow != null)
		{
			if (!dynamicWindow.IsActive())
			{
				dynamicWindow.SetActiveWindow(bActive: true);
			}
			dynamicWindow.SetTip(text, CloseTime, bInputClose);
			return dynamicWindow;
		}
		return null;
	}

	public static CGameToolTip Show(string text, uint AtlasID, bool bInputClose = true)
	{
		CGameToolTip dynamicWindow = Global.WindowMgr.GetDynamicWindow<CGameToolTip>(EWINDOW_ID.GameToolTip);
		if (dynamicWindow != null)
		{
			if (!dynamicWindow.IsActive())
			{
				dynamicWindow.SetActiveWindow(bActive: true);
			}
			dynamicWindow.SetTip(text, AtlasID, bInputClose);
			return dynamicWindow;
		}
		return null;
	}

	/// <summary>
	/// This overload always closes on input as well as after the timer.
	/// </summary>
	public static CGameToolTip Show(string text, uint AtlasID, float CloseTime)
	{
		CGameToolTip dynamicWindow = Global.WindowMgr.GetDynamicWindow<CGameToolTip>(EWINDOW_ID.GameToolTip);
		if (dynamicWindow != null)
		{
			if (!dynamicWindow.IsActive())
			{
				dynamicWindow.SetActiveWindow(bActive: true);
			}
			dynamicWindow.SetTip(text, AtlasID, CloseTime);
			return dynamicWindow;
		}
		return null;
	}
}
