/*
 * Places the camera at a fixed offset and pitch from a followed transform every frame, and
 * switches or animates that offset, pitch, clip planes, field of view, clear flags and fog between
 * camera view presets. Awake registers the component globally and picks the hero as target, while
 * Update keeps looking for the hero and applies the current preset once one is found. SetZoom
 * records start and target values and starts a coroutine that interpolates them, then undoes fog
 * set up for the zoom. Presets come from the game options' camera option table, with per-scene
 * near/far overrides and per-field fog modes applied on top.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;

/// <summary>
/// Lets Awake, Update and LateUpdate run in the editor as well, so the Global lookups below happen
/// outside play mode too.
/// </summary>
[ExecuteInEditMode]
public class CCameraFollow : MonoBehaviour
{
	//
	// Variables Area
	//
	
	private Transform	m_Transform;
	
	private Transform	m_Target;				// target to follow
	
	public float m_Dist				= 10.0f;		// distance from target
	public float m_Height			= 10.0f;		// height from target
	/// <summary>
	/// Euler angles in degrees used as the camera rotation each LateUpdate; presets and zooms only
	/// ever set the X (pitch) component.
	/// </summary>
	public Vector3 m_CamRot			= new Vector3(45.0f, 0.0f, 0.0f);
	
	/// <summary>
	/// Zoom progress per second for each interpolated value; each works out to 1 / ZoomDelayTime,
	/// so a 2-second zoom advances 0.5 per second.
	/// </summary>
	private float m_DistRate;
	private float m_HeightRate;
	private float m_RotRate;
	private float m_NearRate;
	private float m_FarRate;
	
	/// <summary>
	/// Zoom targets, taken from the preset passed to SetZoom; near and far may be replaced by
	/// per-scene values.
	/// </summary>
	private float m_ZoomDist;
	private float m_ZoomHeight;
	private Vector3 m_ZoomRot;
	private float m_ZoomNear;
	private float m_ZoomFar;
	
	/// <summary>
	/// Values in effect when SetZoom was called, used as the interpolation start points.
	/// </summary>
	private float m_ZoomStartDist;
	private float m_ZoomStartHeight;
	private Vector3 m_ZoomStartRot;
	private float m_ZoomStartNear;
	private float m_ZoomStartFar;
	
	/// <summary>
	/// True while Co_ZoomUpdate is running; SetZoom ignores calls while it is set, and clearing it
	/// ends the coroutine loop.
	/// </summary>
	private bool m_bZoom = false;
	
	private bool m_bTargetSearch = true;
	
	/// <summary>
	/// Preset at index 0 of the option table, read in Awake and restored by ResetZoomDefault; left
	/// at its default value if GameMgr was null then.
	/// </summary>
	private SCameraOption m_DefaultOption;
	
	/// <summary>
	/// Fog start distance when a zoom began in the Long view; 0 tells the zoom coroutine and its
	/// cleanup to leave fog start distance alone.
	/// </summary>
	private float m_FogStartDistStart;
	
	//
	// Get/Set
	//
	
	public Transform Target
	{
		get { return m_Target; }
		set { m_Target = value; }
	}
	
	public bool TargetSearch
	{
		get { return m_bTargetSearch; }
		set { m_bTargetSearch = value; }
	}
	
	//
	// Function Area
	//

	void Awake()
	{
		m_Transform = transform;
		Global.CurrentCamera = this;
		
		// The hero is adopted only while target search is on; otherwise the target has to be set
		// through the Target property.
		if(Global.HERO != null && Global.HERO.Unit != null && m_bTargetSearch)
		{
			m_Target = Global.HERO.Unit.UnitTransform;
		}
		
		if (Global.GameMgr != null)
			m_DefaultOption = Global.GameMgr.m_Option.CameraOptions[0];
	}
	
	void OnDestroy()
	{
		Global.CurrentCamera = null;
	}

	void Update()
	{
		// Target search is paused for as long as a shake is running.
		if (Global.CameraAction != null && Global.CameraAction.IsShake())
			return;
		
		if (m_Target == null && m_bTargetSearch)
		{
			if (Global.HERO != null && Global.HERO.Unit != null)
			{
				m_Target = Global.HERO.Unit.UnitTransform;
				// Applying the preset when the target is first found replaces the serialized
				// distance, height and pitch with the current view's values.
				SetZoomOption();
			}
		}
	}
	
	void LateUpdate()
	{
		if (m_Target)
		{
			// Offset is in world axes, not the target's: a target at (0,0,0) with distance 10 and
			// height 10 puts the camera at (0,10,-10), pitched 45 degrees down by default.
			m_Transform.position = m_Target.position - Vector3.forward * m_Dist + Vector3.up * m_Height;
			m_Transform.rotation = Quaternion.Euler(m_CamRot);
			
			// During a shake the newly computed follow position becomes the shake's base position,
			// so shake offsets are added around where the camera should be.
			if(Global.CameraAction != null && Global.CameraAction.IsShake())
			{
				Global.CameraAction.SetDefalutCameraPos(m_Transform.position);
			}
		}
	}

	/// <summary>
	/// Starts an animated change to preset CO over ZoomDelayTime seconds; further calls are ignored
	/// until the running zoom finishes.
	/// </summary>
	public void SetZoom(float ZoomDelayTime, SCameraOption CO)
	{
		if (m_bZoom)
			return;
		
		Global.GameMgr.m_Option.SetZoomTerrain();
		
		if (Global.GameMgr.m_Option.CameraViewIndex == (int)ECameraViewType.Front_Long)
		{
			if (Camera.main.clearFlags != CameraClearFlags.Skybox)
				Camera.main.clearFlags = CameraClearFlags.Skybox;
		}
		
		// Targets are filled from the preset first, because SetExceptionCameraAndFog below may
		// overwrite m_ZoomNear and m_ZoomFar with nonzero per-scene values.
		m_ZoomDist = CO.FollowDist;
		m_ZoomHeight = CO.FollowHeight;
		m_ZoomRot = new Vector3(CO.FollowRot, 0.0f, 0.0f);
		m_ZoomNear = CO.Near;
		m_ZoomFar = CO.Far;
		
		SetExceptionCameraAndFog(true);
		
		// Field of view changes at once; only distance, height, pitch and clip planes are
		// interpolated.
		Camera.main.fieldOfView = CO.FOV;
		
		// Start values are read from the current fields and camera; SetExceptionCameraAndFog(true)
		// only changes the zoom targets, so the camera's clip planes here are still the pre-zoom
		// ones.
		m_ZoomStartDist = m_Dist;
		m_ZoomStartHeight = m_Height;
		m_ZoomStartRot = m_CamRot;
		m_ZoomStartNear = Camera.main.nearClipPlane;
		m_ZoomStartFar = Camera.main.farClipPlane;

		// The absolute differences cancel, leaving 1 / ZoomDelayTime; when start and target are
		// equal the result is NaN, the coroutine's "<= 1" test fails, and that value counts as
		// finished at once.
		m_DistRate = 1.0f / Mathf.Abs(m_ZoomStartDist - m_ZoomDist) * (Mathf.Abs(m_ZoomStartDist - m_ZoomDist) / ZoomDelayTime);
		m_HeightRate = 1.0f / Mathf.Abs(m_ZoomStartHeight - m_ZoomHeight) * (Mathf.Abs(m_ZoomStartHeight - m_ZoomHeight) / ZoomDelayTime);
		m_RotRate = 1.0f / Vector3.Distance(m_ZoomStartRot, m_ZoomRot) * (Vector3.Distance(m_ZoomStartRot, m_ZoomRot) / ZoomDelayTime);
		m_NearRate = 1.0f / Mathf.Abs(m_ZoomStartNear - m_ZoomNear) * (Mathf.Abs(m_ZoomStartNear - m_ZoomNear) / ZoomDelayTime);
		m_FarRate = 1.0f / Mathf.Abs(m_ZoomStartFar - m_ZoomFar) * (Mathf.Abs(m_ZoomStartFar - m_ZoomFar) / ZoomDelayTime);
		
		// Only the Long view animates fog start distance; storing 0 elsewhere switches that off.
		if(Global.GameMgr.m_Option.CameraViewIndex == (int)ECameraViewType.Long)
		{
			m_FogStartDistStart = RenderSettings.fogStartDistance;
		}
		else
		{
			m_FogStartDistStart = 0.0f;
		}
		
		m_bZoom = true;
		// m_bZoom is set before the coroutine starts so that its while loop runs.
		StartCoroutine("Co_ZoomUpdate");
	}
	
	/// <summary>
	/// Returns to the index-0 preset immediately, with no animation and no change to clear flags or
	/// fog.
	/// </summary>
	public void ResetZoomDefault()
	{
		m_Dist = m_DefaultOption.FollowDist;
		m_Height = m_DefaultOption.FollowHeight;
		m_CamRot = new Vector3(m_DefaultOption.FollowRot, 0.0f, 0.0f);
		
		Camera.main.farClipPlane = m_DefaultOption.Far;
		Camera.main.nearClipPlane = m_DefaultOption.Near;
		Camera.main.fieldOfView = m_DefaultOption.FOV;
	}
	
	/// <summary>
	/// Applies the current view's preset immediately, then the per-scene overrides and fog; does
	/// nothing without a GameMgr.
	/// </summary>
	public void SetZoomOption()
	{
		if(Global.GameMgr == null)
			return;
		
		SCameraOption CO = Global.GameMgr.m_Option.CameraOptions[Global.GameMgr.m_Option.CameraViewIndex];
		
		m_Dist = CO.FollowDist;
		m_Height = CO.FollowHeight;
		m_CamRot = new Vector3(CO.FollowRot, 0.0f, 0.0f);
		
		Camera.main.nearClipPlane = CO.Near;
		Camera.main.farClipPlane = CO.Far;
		Camera.main.fieldOfView = CO.FOV;
		
		if (Global.GameMgr.m_Option.CameraViewIndex == (int)ECameraViewType.Front_Long)
		{
			if (Camera.main.clearFlags != CameraClearFlags.Skybox)
				Camera.main.clearFlags = CameraClearFlags.Skybox;
		}
		
		Global.GameMgr.m_Option.SetZoomTerrain();
		
		// With false, per-scene near/far overrides go straight onto the camera, replacing the
		// preset clip planes set above.
		SetExceptionCameraAndFog(false);
	}
	
	/// <summary>
	/// Applies the preset at the given index immediately, independent of the stored
	/// CameraViewIndex, and leaves fog unchanged.
	/// </summary>
	public void SetCameraView(int CameraViewIndex)
	{
		SCameraOption CO = Global.GameMgr.m_Option.CameraOptions[CameraViewIndex];
		
		m_Dist = CO.FollowDist;
		m_Height = CO.FollowHeight;
		m_CamRot = new Vector3(CO.FollowRot, 0.0f, 0.0f);
		
		Camera.main.farClipPlane = CO.Far;
		// Inside a dungeon the near plane is forced to 0.01 instead of the preset's value.
		if(Global.InDungeonMgr.IsInDun)
			Camera.main.nearClipPlane = 0.01f;
		else
			Camera.main.nearClipPlane = CO.Near;
		
		// These three views clear to the skybox; any other view clears to a solid color.
		if(CameraViewIndex == (int)ECameraViewType.Front_Long || CameraViewIndex == (int)ECameraViewType.Short || CameraViewIndex == (int)ECameraViewType.Front)
		{
			if (Camera.main.clearFlags != CameraClearFlags.Skybox)
				Camera.main.clearFlags = CameraClearFlags.Skybox;
		}
		else
		{
			if (Camera.main.clearFlags != CameraClearFlags.SolidColor)
				Camera.main.clearFlags = CameraClearFlags.SolidColor;
		}
		
		Camera.main.fieldOfView = CO.FOV;
	}
	
	/// <summary>
	/// Applies per-scene clear flags and near/far overrides for the current view, then the field's
	/// fog. With ChangeZoom true the overrides replace the zoom targets; with false they go
	/// straight onto the camera.
	/// </summary>
	private void SetExceptionCameraAndFog(bool ChangeZoom)
	{
		// Without a current scene definition, clear flags, overrides and fog are all left
		// unchanged.
		if(Global.SceneMgr.CurrentDef.HasValue == false)
			return;
		
		switch((ECameraViewType)Global.GameMgr.m_Option.CameraViewIndex)
		{
		case ECameraViewType.Long:
			// A nonzero SkyBox in the scene definition selects skybox clearing; zero selects solid
			// color.
			if (Global.SceneMgr.CurrentDef.Value.SkyBox != 0)
			{
				if (Camera.main.clearFlags != CameraClearFlags.Skybox)
					Camera.main.clearFlags = CameraClearFlags.Skybox;
			}
			else
			{
				if (Camera.main.clearFlags != CameraClearFlags.SolidColor)
					Camera.main.clearFlags = CameraClearFlags.SolidColor;
			}
			
			if(ChangeZoom)
			{
				// A near or far value of 0 in the scene definition means no override, and the
				// preset value stays.
				if((float)Global.SceneMgr.CurrentDef.Value.Long_CameraNear != 0.0f)
					m_ZoomNear = Global.SceneMgr.CurrentDef.Value.Long_CameraNear;
				if((float)Global.SceneMgr.CurrentDef.Value.Long_CameraFar != 0.0f)
					m_ZoomFar = Global.SceneMgr.CurrentDef.Value.Long_CameraFar;
			}
			else
			{
				if((float)Global.SceneMgr.CurrentDef.Value.Long_CameraNear != 0.0f)
					Camera.main.nearClipPlane = Global.SceneMgr.CurrentDef.Value.Long_CameraNear;
				if((float)Global.SceneMgr.CurrentDef.Value.Long_CameraFar != 0.0f)
					Camera.main.farClipPlane = Global.SceneMgr.CurrentDef.Value.Long_CameraFar;
			}
			break;
			
		case ECameraViewType.Short:
			if (Global.SceneMgr.CurrentDef.Value.SkyBox != 0)
			{
				if (Camera.main.clearFlags != CameraClearFlags.Skybox)
					Camera.main.clearFlags = CameraClearFlags.Skybox;
			}
			else
			{
				if (Camera.main.clearFlags != CameraClearFlags.SolidColor)
					Camera.main.clearFlags = CameraClearFlags.SolidColor;
			}
			
			if(ChangeZoom)
			{
				if((float)Global.SceneMgr.CurrentDef.Value.Short_CameraNear != 0.0f)
					m_ZoomNear = Global.SceneMgr.CurrentDef.Value.Short_CameraNear;
				if((float)Global.SceneMgr.CurrentDef.Value.Short_CameraFar != 0.0f)
					m_ZoomFar = Global.SceneMgr.CurrentDef.Value.Short_CameraFar;
			}
			else
			{
				if((float)Global.SceneMgr.CurrentDef.Value.Short_CameraNear != 0.0f)
					Camera.main.nearClipPlane = Global.SceneMgr.CurrentDef.Value.Short_CameraNear;
				if((float)Global.SceneMgr.CurrentDef.Value.Short_CameraFar != 0.0f)
					Camera.main.farClipPlane = Global.SceneMgr.CurrentDef.Value.Short_CameraFar;
			}
			break;
			
		// Front always clears to the skybox, whatever the scene's SkyBox value.
		case ECameraViewType.Front:
			if (Camera.main.clearFlags != CameraClearFlags.Skybox)
				Camera.main.clearFlags = CameraClearFlags.Skybox;
			
			if(ChangeZoom)
			{
				if((float)Global.SceneMgr.CurrentDef.Value.Front_CameraNear != 0.0f)
					m_ZoomNear = Global.SceneMgr.CurrentDef.Value.Front_CameraNear;
				if((float)Global.SceneMgr.CurrentDef.Value.Front_CameraFar != 0.0f)
					m_ZoomFar = Global.SceneMgr.CurrentDef.Value.Front_CameraFar;
			}
			else
			{
				if((float)Global.SceneMgr.CurrentDef.Value.Front_CameraNear != 0.0f)
					Camera.main.nearClipPlane = Global.SceneMgr.CurrentDef.Value.Front_CameraNear;
				if((float)Global.SceneMgr.CurrentDef.Value.Front_CameraFar != 0.0f)
					Camera.main.farClipPlane = Global.SceneMgr.CurrentDef.Value.Front_CameraFar;
			}
			break;
			
		// Front_Long has no per-scene clip overrides; only its clear flags are set.
		case ECameraViewType.Front_Long:
			if (Camera.main.clearFlags != CameraClearFlags.Skybox)
				Camera.main.clearFlags = CameraClearFlags.Skybox;
			break;
		}
		
		SetFog();
	}
	
	/// <summary>
	/// Chooses fog handling from the current field's Fog value; nothing happens if the field has no
	/// definition.
	/// </summary>
	private void SetFog()
	{
		SFieldDEF? FieldDef = IGlobal.DataMgr.GetFieldDef(Global.SceneMgr.CurrentFieldID);
		if(FieldDef.HasValue)
		{
			switch(FieldDef.Value.Fog)
			{
			case 0:
				break;
			case 1:
				SetDefFog(true);
				break;
			// Mode 2 turns fog on only in the Front view but sets a white background in every
			// view.
			case 2:
				if (Global.GameMgr.m_Option.CameraViewIndex == (int)ECameraViewType.Front && RenderSettings.fog == false)
					RenderSettings.fog = true;
				
				if (Camera.main.backgroundColor != Color.white)
					Camera.main.backgroundColor = Color.white;
				break;
			// Mode 3 applies the default fog only in the Long view, where SetDefFog turns fog off.
			case 3:
				if (Global.GameMgr.m_Option.CameraViewIndex == (int)ECameraViewType.Long)
					SetDefFog(true);
				break;
			case 4:
				SetDefFog(true);
				break;
				
			default:
				Debug.LogError("Out of Range... value:" + FieldDef.Value.Fog);
				break;						
			}
		}
	}
	
	/// <summary>
	/// Runs after a zoom ends; only fog mode 2 is undone, by turning fog off and restoring the
	/// stored fog start distance in any view other than Front.
	/// </summary>
	private void SetEndZoomExceptionCameraAndFog()
	{
		SFieldDEF? FieldDef = IGlobal.DataMgr.GetFieldDef(Global.SceneMgr.CurrentFieldID);
		if(FieldDef != null)
		{
			SFieldDEF Value = FieldDef.Value;
			switch(Value.Fog)
			{
			case 2:
				if (Global.GameMgr.m_Option.CameraViewIndex != (int)ECameraViewType.Front)
				{
					if (RenderSettings.fog == true)
						RenderSettings.fog = false;
					
					if(m_FogStartDistStart != 0.0f)
						RenderSettings.fogStartDistance = m_FogStartDistStart;
				}
				break;
				
			default:
				break;						
			}
		}
	}
	
	/// <summary>
	/// Sets the default fog for the current view: off for Short and Long, linear fog for Front and
	/// Front_Long. The fog color is written only when fog was off, so an existing color stays.
	/// </summary>
	private void SetDefFog(bool ChangeFogColor)
	{
		switch((ECameraViewType)Global.GameMgr.m_Option.CameraViewIndex)
		{
		case ECameraViewType.Short:
			if (RenderSettings.fog == true)
				RenderSettings.fog = false;
			break;
			
		case ECameraViewType.Long:
			if (RenderSettings.fog == true)
				RenderSettings.fog = false;
			break;
			
		case ECameraViewType.Front:
			// Each write is done only when the value differs.
			if (RenderSettings.fog == false)
			{
				if (ChangeFogColor == true)
					RenderSettings.fogColor = new Color(0.68f,0.68f,0.68f,1);
				RenderSettings.fog = true;
			}
			
			if (RenderSettings.fogMode != FogMode.Linear)
				RenderSettings.fogMode = FogMode.Linear;
			
			if (RenderSettings.fogDensity != 0.02f)
				RenderSettings.fogDensity = 0.02f;
			
			// Front fades from 43 to 60 units; Front_Long below uses 50 to 100.
			if (RenderSettings.fogStartDistance != 43)
				RenderSettings.fogStartDistance = 43.0f;
			
			if (RenderSettings.fogEndDistance != 60)
				RenderSettings.fogEndDistance = 60.0f;
			break;
			
		case ECameraViewType.Front_Long:
			if (RenderSettings.fog == false)
			{
				if (ChangeFogColor == true)
					RenderSettings.fogColor = new Color(0.68f,0.68f,0.68f,1);
				RenderSettings.fog = true;
			}
			
			if (RenderSettings.fogMode != FogMode.Linear)
				RenderSettings.fogMode = FogMode.Linear;
			
			if (RenderSettings.fogDensity != 0.02f)
				RenderSettings.fogDensity = 0.02f;
			
			if (RenderSettings.fogStartDistance != 50)
				RenderSettings.fogStartDistance = 50.0f;
			
			if (RenderSettings.fogEndDistance != 100)
				RenderSettings.fogEndDistance = 100.0f;	
			break;
			
		// Any other view index is logged as an error and fog is left as it is.
		default:
			Debug.LogError("Out of Range camera");
			break;
		}
	}
	
	/// <summary>
	/// Interpolates each zoom value once per frame from its start toward its target, with separate
	/// progress counters, until all five have passed 1.
	/// </summary>
	IEnumerator Co_ZoomUpdate()
	{
		float DistDelta = 0.0f;
		float HeightDelta = 0.0f;
		float RotDelta = 0.0f;
		float NearDelta = 0.0f;
		float FarDelta = 0.0f;
		
		bool bDist = false;
		bool bHeight = false;
		bool bRot = false;
		bool bNear = false;
		bool bFar = false;
		
		while(m_bZoom == true)
		{
			// Progress adds up per frame; with a rate of 0.5, frames totalling 1 second give 0.5,
			// which is halfway.
			DistDelta += Time.deltaTime * m_DistRate;
			HeightDelta += Time.deltaTime * m_HeightRate;
			RotDelta += Time.deltaTime * m_RotRate;
			NearDelta += Time.deltaTime * m_NearRate;
			FarDelta += Time.deltaTime * m_FarRate;
			
			// Once a counter passes 1 the value stops being updated and is marked finished; the
			// last value written may be short of the target.
			if(DistDelta <= 1.0f)
				m_Dist = Mathf.Lerp(m_ZoomStartDist, m_ZoomDist, DistDelta);
			else
				bDist = true;
			
			if(HeightDelta <= 1.0f)
				m_Height = Mathf.Lerp(m_ZoomStartHeight, m_ZoomHeight, HeightDelta);
			else
				bHeight = true;
			
			if(RotDelta <= 1.0f)
			{
				m_CamRot = Vector3.Lerp(m_ZoomStartRot, m_ZoomRot, RotDelta);
				// Fog start distance moves with the pitch from its stored start toward the fog end
				// distance.
				if(m_FogStartDistStart != 0.0f)
					RenderSettings.fogStartDistance = Mathf.Lerp(m_FogStartDistStart, RenderSettings.fogEndDistance, RotDelta);
			}
			else
				bRot = true;
			
			if(NearDelta <= 1.0f)
			{
				if(Camera.main != null)
					Camera.main.nearClipPlane = Mathf.Lerp(m_ZoomStartNear, m_ZoomNear, NearDelta);
			}
			else
			{
				bNear = true;
			}
			
			if(FarDelta <= 1.0f)
			{
				if(Camera.main != null)
					Camera.main.farClipPlane = Mathf.Lerp(m_ZoomStartFar, m_ZoomFar, FarDelta);
			}
			else
			{
				bFar = true;
			}
			
			// When all five are finished, every value is set exactly to its target, closing the
			// gap left by the last interpolation step.
			if(bDist == true && bHeight == true && bRot == true && bNear == true && bFar == true)
			{	
				m_bZoom = false;

				m_Dist = m_ZoomDist;
				m_Height = m_ZoomHeight;
				m_CamRot = m_ZoomRot;
				
				if(m_FogStartDistStart != 0.0f)
					RenderSettings.fogStartDistance = RenderSettings.fogEndDistance;
				
				if(Camera.main != null)
					Camera.main.nearClipPlane = m_ZoomNear;
				
				if(Camera.main != null)
					Camera.main.farClipPlane = m_ZoomFar;
			}
			
			// Waits one frame; after completion the loop exits on the next resume and the zoom fog
			// cleanup runs.
			yield return null;
		}
		
		SetEndZoomExceptionCameraAndFog();
	}
}
