/*
 * Keeps a HUD element over a CBaseModelControl's unit by projecting a point above the model
 * through the main camera into viewport space and back out through the UI's 2D camera. Child
 * objects are shown only while that point is in front of the camera and strictly inside the
 * viewport, and are hidden while it lies in the minimap camera's rect. SetTarget must be called
 * before Start, or the component disables itself. Reset clears the target and hides the children.
 */
using UnityEngine;

public class HUDFollowTarget : MonoBehaviour
{
	public float fHeight;

	private CBaseModelControl target;

	private Transform mTrans;

	private bool mIsVisible;

	/// <summary>
	/// The first Update always calls SetVisible so the children get a definite state; after that
	/// they are toggled only on change.
	/// </summary>
	private bool mStartVisible;

	private void Awake()
	{
		mTrans = base.transform;
	}

	private void Start()
	{
		if ((Object)target == (Object)null)
		{
			Debug.LogError((object)"Expected to have 'target' set to a valid transform", (Object)this);
			base.enabled = false;
		}
	}

	public void Reset()
	{
		target = null;
		SetVisible(false);
		mStartVisible = false;
	}

	public void SetTarget(CBaseModelControl baseModelCtrl)
	{
		target = baseModelCtrl;
	}

	private void SetVisible(bool val)
	{
		mIsVisible = val;
		for (int i = 0; i < mTrans.childCount; i++)
		{
			NGUITools.SetActive(mTrans.GetChild(i).gameObject, val, false);
		}
	}

	private void Update()
	{
		if ((Object)target == (Object)null)
		{
			return;
		}
		if ((Object)Global.WindowMgr.Win_Root == (Object)null)
		{
			return;
		}
		Camera camera = Camera.main;
		if ((Object)camera != (Object)null && (Object)Global.WindowMgr.Win_Root.m_UICamera != (Object)null)
		{
			float num = 0f;
			if (target.BaseObject != null)
			{
				if (target.BaseObject.ObjectState.IsTransform)
				{
					// A transformed object gets model height times object radius, with no fHeight
					// offset.
					num = (float)target.ModelHeight * target.BaseObject.ObjectRadius();
				}
				else
				{
					num = (float)target.ModelHeight + fHeight;
				}
			}
			else
			{
				num = (float)target.ModelHeight + fHeight;
			}
			Vector3 position = target.UnitTransform.position;
			position.y += num;
			Vector3 viewportPoint = camera.WorldToViewportPoint(position);
			// The z test rejects points behind a perspective camera; the strict bounds count
			// points exactly on the viewport edge as hidden.
			bool flag = (camera.orthographic || viewportPoint.z > 0f) && viewportPoint.x > 0f && viewportPoint.x < 1f && viewportPoint.y > 0f && viewportPoint.y < 1f;
			if ((Object)Global.MiniMap != (Object)null && (Object)Global.MiniMap.m_MinimapCamera != (Object)null && Global.MiniMap.m_MinimapCamera.rect.Contains(viewportPoint))
			{
				flag = false;
			}
			if (!mStartVisible)
			{
				SetVisible(flag);
				mStartVisible = true;
			}
			else if (mIsVisible != flag)
			{
				SetVisible(flag);
			}
			if (flag)
			{
				((Component)this).transform.position = Global.WindowMgr.Win_Root.m_UICamera2D.ViewportToWorldPoint(viewportPoint);
				// The local x and y are rounded down to whole units and z is set to 0 in the
				// parent's space.
				viewportPoint = mTrans.localPosition;
				viewportPoint.x = Mathf.FloorToInt(viewportPoint.x);
				viewportPoint.y = Mathf.FloorToInt(viewportPoint.y);
				viewportPoint.z = 0f;
				mTrans.localPosition = viewportPoint;
			}
		}
	}
}
