/*
 * Plays short overlay effects on top of other windows: a timed work effect with a backdrop fade
 * and an optional item icon, success and fail fades with particles and text sprites, a monster
 * cut-in, a boss cut-in, and a slot-success burst placed over a target. Each Show method activates
 * the window if needed, spawns its effect prefabs under anchor transforms, stores the caller's
 * parent object and end callback, and starts a named coroutine or an alpha tween. The matching end
 * step destroys what was spawned and runs the callback only while the stored parent still exists
 * and is active, then drops the callback. m_Parent is a single field that all effects share, so a
 * later Show call replaces the parent that an earlier effect's end step checks. Deactivating the
 * window destroys every spawned effect instance.
 */
using UnityEngine;
using System.Collections;

public class CDirectorWindow : CWindow {
	//WorkEffect
	public GameObject m_EffectBack = null;
	public GameObject m_WorkEffect;
	/// <summary>
	/// Spawned work-effect instance, or null when none exists; WorkEffectFx1 creates one only while
	/// this is null, so repeated Show calls reuse it.
	/// </summary>
	private Object m_WorkFx1;
	private Object m_WorkFx2;
	/// <summary>
	/// Created once by SetWorkIcon and then reused; it stays null until an icon-bearing
	/// ShowWorkEffectFX2 overload runs.
	/// </summary>
	private CIcon2D m_WorkIcon = null;
	
	//Success
	public TweenAlpha		m_SuccessEffect = null;
	public Transform		m_SuccessEffPos = null;
	private Object			m_SuccessParticle = null;
	private Object			m_Success2DSprite = null;
	
	//Fail
	public TweenAlpha		m_FailEffect = null;
	public Transform		m_FailEffPos = null;
	private Object			m_FailParticle = null;
	private Object 			m_Fail2DSprite = null;
	
	//SlotSuccess
	private Object			m_SlotSuccessParticle = null;
	
	//Effect Back
	public TweenAlpha		m_EffectBack2;
	
	/// <summary>
	/// Seconds WorkEffectTimer waits before WorkEffectEnd; each work Show call overwrites it.
	/// </summary>
	private float			m_ShowWorkEffectTime;
	private System.Action	m_ShowWorkEffectCallBack;
	
	private System.Action	m_ShowSuccessEffectCallBack;
	
	private System.Action	m_ShowFailEffectCallBack;
	
	// monster cut
	public UIPlayTween m_BossMonsterCut;
	public UIPlayTween	m_MonsterCut;
	public UI2DSprite 	m_MonsterSprite;
	
	public UILabel		m_GameText1;
	public UILabel		m_GameText2;
	public UILabel 		m_MonsterName;
	
	private System.Action	m_BossMonsterCallBack;
	
	// SlotSucess Effect
	public Transform		m_SlotSuccessPos;
	private System.Action	m_SlotSuccessCallBack;
	
	/// <summary>
	/// Parent object shared by the work, success, fail and slot effects; end steps skip the
	/// callback when it is null, destroyed or inactive.
	/// </summary>
	private GameObject 	m_Parent;
	
	protected override void InitWindow() {
		// Puts the backdrop fade at its starting alpha so its first playback starts from the
		// beginning.
		m_EffectBack2.ResetToBeginning();
	}
	
	public override void OnActive (bool bActive){
		base.OnActive (bActive);

		if(bActive)
		{
			// Cancels a pending work-effect end so a timer from an earlier session can't fire,
			// then hides every effect root so each Show starts from a hidden state.
			StopCoroutine("WorkEffectTimer");
			
			if(m_WorkEffect.activeSelf)
		    	m_WorkEffect.SetActive(false);

			if(m_EffectBack.activeSelf)
		    	m_EffectBack.SetActive(false);
			
			if(m_SuccessEffect.gameObject.activeSelf)
				m_SuccessEffect.gameObject.SetActive(false);
			if(m_FailEffect.gameObject.activeSelf)
		    	m_FailEffect.gameObject.SetActive(false);
			
			if(m_MonsterCut.gameObject.activeSelf)
		    	m_MonsterCut.gameObject.SetActive(false);
			if(m_BossMonsterCut.gameObject.activeSelf)
				m_BossMonsterCut.gameObject.SetActive(false);
		}
		else
		{
			// On deactivation, destroys all spawned particles and text sprites; each helper does
			// nothing for an instance that is already null.
			SuccessParticle(false);
			FailParticle(false);
			SlotSuccessParticle(false);
			
			WorkEffectFx1(false);
			WorkEffectFx2(false);
		}
	}
	
	// 배경 실행후 최종 처리
	public void OnTweenEffectBack2()
	{
		// Acts only while the backdrop tween runs forward, as after PlayForward in WorkEffectEnd;
		// it then rewinds the tween and hides the backdrop for the next use.
		if(m_EffectBack2.amountPerDelta > 0)
		{
			m_EffectBack2.ResetToBeginning();
			m_EffectBack2.gameObject.SetActive(false);
		}
	}
	
	#region WorkEffect
	
	// 이펙트
	public void ShowWorkEffect(GameObject Parent, System.Action EndCallBack, float ShowWorkEffectTime = 1.3f)
	{
		m_ShowWorkEffectTime		= ShowWorkEffectTime;

		m_Parent = Parent;
		m_ShowWorkEffectCallBack	= EndCallBack;

		if(!IsActive())
			SetActiveWindow(true);

		// The backdrop is rewound and its tween disabled so it shows at its start alpha without
		// animating until WorkEffectEnd plays it forward.
		m_EffectBack2.ResetToBeginning();
		m_EffectBack2.enabled = false;
		
		if(!m_EffectBack2.gameObject.activeSelf)
			m_EffectBack2.gameObject.SetActive(true);
		
		WorkEffectFx1(true);
		m_WorkEffect.SetActive(true);
		
		// This variant never shows an icon, so any icon left visible by an earlier FX2 call is
		// hidden.
		if(m_WorkIcon != null && m_WorkIcon.gameObject.activeSelf)
			m_WorkIcon.gameObject.SetActive(false);
		
		IGlobal.SoundAction.PlaySFX(9028, false);
		
		// Stopping before starting restarts the wait: with the 1.3-second default, calls at 0 s
		// and 1 s give one end at 2.3 s, and only the second call's callback runs.
		StopCoroutine("WorkEffectTimer");
		StartCoroutine("WorkEffectTimer");	
	}
	
	// 이펙트
	public void ShowWorkEffectFX2(GameObject Parent, System.Action EndCallBack, float ShowWorkEffectTime = 2.5f)
	{
		// Same flow as ShowWorkEffect with the second prefab, another sound and a 2.5-second
		// default; it leaves the icon as it is so the overloads below can set it.
		if(!IsActive())
			SetActiveWindow(true);
		
		m_ShowWorkEffectTime		= ShowWorkEffectTime;

		m_Parent = Parent;
		m_ShowWorkEffectCallBack	= EndCallBack;
		
		m_EffectBack2.ResetToBeginning();
		m_EffectBack2.enabled = false;
		
		if(!m_EffectBack2.gameObject.activeSelf)
			m_EffectBack2.gameObject.SetActive(true);
		
		WorkEffectFx2(true);
		m_WorkEffect.SetActive(true);
		
		IGlobal.SoundAction.PlaySFX(9029, false);
		
		StopCoroutine("WorkEffectTimer");
		StartCoroutine("WorkEffectTimer");
	}
	
	// 이펙트
	public void ShowWorkEffectFX2(CItem Item, GameObject Parent, System.Action EndCallBack, float ShowWorkEffectTime = 2.5f)
	{
		// Runs the shared FX2 flow first, so the icon set below appears together with the
		// restarted timer.
		ShowWorkEffectFX2(Parent, EndCallBack, ShowWorkEffectTime);
		
		if(m_WorkIcon != null && !m_WorkIcon.gameObject.activeSelf)
			m_WorkIcon.gameObject.SetActive(true);
		
		// The icon is shown only for an item that has a definition; a null item or a missing
		// ItemDef hides it.
		if( Item != null && Item.ItemDef != null)
		{
			SetWorkIcon();
			
			if( m_WorkIcon != null)
			{
				m_WorkIcon.SetItem(Item, Item.GetItemCount());

				if(!m_WorkIcon.gameObject.activeSelf)
					m_WorkIcon.gameObject.SetActive(true);
			}
		}
		else
		{
			if(m_WorkIcon != null && m_WorkIcon.gameObject.activeSelf)
				m_WorkIcon.gameObject.SetActive(false);
		}
	}
	
	public void ShowWorkEffectFX2(uint IconId, GameObject Parent, System.Action EndCallBack, float ShowWorkEffectTime = 2.5f)
	{
		ShowWorkEffectFX2(Parent, EndCallBack, ShowWorkEffectTime);
		
		// An IconId of 0 skips the icon step entirely, leaving the icon in whatever state earlier
		// calls set.
		if(IconId > 0)
		{
			SetWorkIcon();
			
			if( m_WorkIcon != null)
			{
				m_WorkIcon.SetBackSprite(IconId);

				if(!m_WorkIcon.gameObject.activeSelf)
					m_WorkIcon.gameObject.SetActive(true);
			}
		}
	}

    /// <summary>
    /// Loads and instantiates the prefab only when no instance exists, then places it at the origin
    /// of m_WorkEffect; if the load fails nothing is stored, so the next call tries again. With
    /// false it destroys the instance and clears the field.
    /// </summary>
    private void WorkEffectFx1(bool active)
    {
		if(active)
		{
			if(m_WorkFx1 == null)
			{
				Object ParticlePrefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_GUI_FX, "FX_action_eff");

				if(ParticlePrefab != null)
				{
					m_WorkFx1 = Instantiate(ParticlePrefab);
					
					if(m_WorkFx1 != null)
					{
						// Instantiate returns a plain Object, so only a GameObject result gets
						// parented and positioned.
						GameObject Obj = m_WorkFx1 as GameObject;
						
						if( Obj != null )
						{
							Obj.transform.parent = m_WorkEffect.transform;
							Obj.transform.localPosition = Vector3.zero;
						}
					}
				}
			}
		}
		else
		{
			if(m_WorkFx1 != null)
			{
				Destroy(m_WorkFx1);
				m_WorkFx1 = null;
			}
		}
    }
	
	/// <summary>
	/// Same create-or-destroy logic as WorkEffectFx1, using the second prefab and field.
	/// </summary>
	private void WorkEffectFx2(bool active)
    {
		if(active)
		{
			if(m_WorkFx2 == null)
			{
				Object ParticlePrefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_GUI_FX, "FX_kanghwa_eff");

				if(ParticlePrefab != null)
				{
					m_WorkFx2 = Instantiate(ParticlePrefab);
					
					if(m_WorkFx2 != null)
					{
						GameObject Obj = m_WorkFx2 as GameObject;
						
						if( Obj != null )
						{
							Obj.transform.parent = m_WorkEffect.transform;
							Obj.transform.localPosition = Vector3.zero;
						}
					}
				}
			}
		}
		else
		{
			if(m_WorkFx2 != null)
			{
				Destroy(m_WorkFx2);
				m_WorkFx2 = null;
			}
		}
    }
	
	/// <summary>
	/// Builds the icon once under m_WorkEffect at (-40, 40) and gives it a depth one above the
	/// backdrop sprite, so it draws over the backdrop.
	/// </summary>
	private void SetWorkIcon()
	{
		if(m_WorkIcon == null)
		{
			m_WorkIcon = Global.WindowMgr.CreateIcon2D(m_WorkEffect, null, null)
				.GetComponent<CIcon2D>();
			
			m_WorkIcon.transform.localPosition = new Vector3(-40.0f, 40.0f, 0.0f);
			
			UISprite Sprite = m_EffectBack2.gameObject.GetComponent<UISprite>();
			
			if(Sprite != null)
			{
				m_WorkIcon.SetDepth(Sprite.depth + 1);
			}
		}
	}
	
	/// <summary>
	/// Ends the work effect: destroys both instances, hides the root and starts the backdrop fade
	/// that OnTweenEffectBack2 completes. The window itself stays active here.
	/// </summary>
	private void WorkEffectEnd()
	{
		WorkEffectFx1(false);
		WorkEffectFx2(false);
		
		m_WorkEffect.SetActive(false);
				
		if( m_EffectBack2.gameObject.activeSelf)
		{
			m_EffectBack2.PlayForward();
		}

		// A destroyed Unity object compares equal to null, so a parent destroyed during the effect
		// also drops the callback.
		if(m_Parent == null)
		{
			m_ShowWorkEffectCallBack = null;
		}
		else if(m_Parent != null && !m_Parent.activeSelf)
		{
			m_ShowWorkEffectCallBack = null;
		}
		else if(m_ShowWorkEffectCallBack != null)
		{
			m_ShowWorkEffectCallBack();
			m_ShowWorkEffectCallBack = null;
		}
	}
	
	/// <summary>
	/// Started and stopped by its string name, which is what lets StopCoroutine("WorkEffectTimer")
	/// cancel it.
	/// </summary>
	private IEnumerator WorkEffectTimer()
    {
        yield return new WaitForSeconds(m_ShowWorkEffectTime);
		
		WorkEffectEnd();
    }
	
	#endregion
	
	#region SuccessEffect
	
    public void ShowSuccessEffect(GameObject Parent, System.Action EndCallBack, float ShowTime = 1.0f)
    {
		if(!IsActive())
			SetActiveWindow(true);
		
		SuccessParticle(true);
		m_SuccessEffect.gameObject.SetActive(true);
		
		// The delay holds the effect for ShowTime before a 0.5-second fade; with the default 1.0
		// the fade runs from about 1.0 s to 1.5 s. OnTweenSuccessEffect does the teardown.
		m_SuccessEffect.duration = 0.5f;
		m_SuccessEffect.delay = ShowTime;
		
		m_SuccessEffect.ResetToBeginning();
		m_SuccessEffect.PlayForward();
		
		m_Parent = Parent;
		m_ShowSuccessEffectCallBack = EndCallBack;
		
		IGlobal.SoundAction.PlaySFX(9014, false);
    }
	
	/// <summary>
	/// Creates the particle under m_SuccessEffPos and the text sprite under that anchor's parent,
	/// both at scale one and raised 30 units. Each is made only while its field is null. With
	/// false, both are destroyed.
	/// </summary>
	private void SuccessParticle(bool active)
	{
		if(active)
		{
			if(m_SuccessParticle == null)
			{
				Object ParticlePrefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_GUI_FX, "FX_Succeess");

				if(ParticlePrefab != null)
				{
					m_SuccessParticle = Instantiate(ParticlePrefab);
					
					if(m_SuccessParticle != null)
					{
						GameObject Obj = m_SuccessParticle as GameObject;
						
						if( Obj != null )
						{
							Obj.transform.parent = m_SuccessEffPos.transform;
							Obj.transform.localScale = Vector3.one;
							Obj.transform.localPosition = new Vector3(0.0f, 30.0f, 0.0f);
						}
					}
				}
			}
			
			if(m_Success2DSprite == null)
			{
				Object SpritePrefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_GUI_FX, "FX_SuccessText");

				if(SpritePrefab != null)
				{
					m_Success2DSprite = Instantiate(SpritePrefab);
					
					if(m_Success2DSprite != null)
					{
						GameObject Obj = m_Success2DSprite as GameObject;
						
						if( Obj != null )
						{
							Obj.transform.parent = m_SuccessEffPos.transform.parent;
							Obj.transform.localScale = Vector3.one;
							Obj.transform.localPosition = new Vector3(0.0f, 30.0f, 0.0f);
						}
					}
				}
			}
		}
		else
		{
			if(m_SuccessParticle != null)
			{
				Destroy(m_SuccessParticle);
				m_SuccessParticle = null;
			}
			
			if(m_Success2DSprite != null)
			{
				Destroy(m_Success2DSprite);
				m_Success2DSprite = null;
			}
		}
	}
	
	/// <summary>
	/// Tears down in order: destroys the spawned objects, hides the fade, closes the window, then
	/// runs the callback only if the parent is still active.
	/// </summary>
	public void OnTweenSuccessEffect()
	{
		SuccessParticle(false);
		m_SuccessEffect.gameObject.SetActive(false);

		if(IsActive())
			SetActiveWindow(false);
		
		if(m_Parent == null)
		{
			m_ShowSuccessEffectCallBack = null;
		}
		else if(m_Parent != null && !m_Parent.activeSelf)
		{
			m_ShowSuccessEffectCallBack = null;
		}
		else if(m_ShowSuccessEffectCallBack != null)
		{
			m_ShowSuccessEffectCallBack();
			m_ShowSuccessEffectCallBack = null;
		}
	}
	
	#endregion
	
	#region FailEffect
	
	/// <summary>
	/// Mirrors ShowSuccessEffect with the fail fade, prefabs and sound; OnTweenFailEffect does the
	/// teardown.
	/// </summary>
	public void ShowFailEffect(GameObject Parent, System.Action EndCallBack, float ShowTime = 1.0f)
    {
		if(!IsActive())
			SetActiveWindow(true);
		
		FailParticle(true);
		m_FailEffect.gameObject.SetActive(true);
		
		m_FailEffect.duration = 0.5f;
		m_FailEffect.delay = ShowTime;
		
		m_FailEffect.ResetToBeginning();
		m_FailEffect.PlayForward();
		
		m_Parent = Parent;
		m_ShowFailEffectCallBack = EndCallBack;
		
		IGlobal.SoundAction.PlaySFX(9013, false);
    }
	
	/// <summary>
	/// Same as SuccessParticle but with the fail prefabs placed at their anchors' origins.
	/// </summary>
	private void FailParticle(bool active)
	{
		if(active)
		{
			if(m_FailParticle == null)
			{
				Object ParticlePrefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_GUI_FX, "FX_Fail");
				
				if(ParticlePrefab != null)
				{
					m_FailParticle = Instantiate(ParticlePrefab);
					
					if(m_FailParticle != null)
					{
						GameObject Obj = m_FailParticle as GameObject;
						
						if( Obj != null )
						{
							Obj.transform.parent = m_FailEffPos.transform;
							Obj.transform.localScale = Vector3.one;
							Obj.transform.localPosition = Vector3.zero;
						}
					}
				}
			}
			
			if(m_Fail2DSprite == null)
			{
				Object SpritePrefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_GUI_FX, "FX_FailText");
				
				if(SpritePrefab != null)
				{
					m_Fail2DSprite = Instantiate(SpritePrefab);
					
					if(m_Fail2DSprite != null)
					{
						GameObject Obj = m_Fail2DSprite as GameObject;
						
						if( Obj != null )
						{
							Obj.transform.parent = m_FailEffPos.transform.parent;
							Obj.transform.localScale = Vector3.one;
							Obj.transform.localPosition = Vector3.zero;
						}
					}
				}
			}
		}
		else
		{
			if(m_FailParticle != null)
			{
				Destroy(m_FailParticle);
				m_FailParticle = null;
			}
			
			if(m_Fail2DSprite != null)
			{
				Destroy(m_Fail2DSprite);
				m_Fail2DSprite = null;
			}
		}
	}
	
	public void OnTweenFailEffect()
	{
		FailParticle(false);
		
		m_FailEffect.gameObject.SetActive(false);
		
		if(IsActive())
			SetActiveWindow(false);
		
		if(m_Parent == null)
		{
			m_ShowFailEffectCallBack = null;
		}
		else if(m_Parent != null && !m_Parent.activeSelf)
		{
			m_ShowFailEffectCallBack = null;
		}
		else if(m_ShowFailEffectCallBack != null)
		{
			m_ShowFailEffectCallBack();
			m_ShowFailEffectCallBack = null;
		}
	}
	
	#endregion
	
	#region MonsterCut
	
	/// <summary>
	/// Fills both text labels and the name from data-manager text ids, then plays the cut-in. There
	/// is no callback, so the caller must call HideMonsterCut.
	/// </summary>
	public void ShowMonsterCut(uint NameId, uint GameTextId1, uint GameTextId2)
	{
		if(!IsActive())
			SetActiveWindow(true);
		
		m_GameText1.text = IGlobal.DataMgr.GetGameText(GameTextId1);
		m_GameText2.text = IGlobal.DataMgr.GetGameText(GameTextId2);
		
		m_MonsterName.text = IGlobal.DataMgr.GetNameText(NameId);
		
		m_MonsterCut.gameObject.SetActive(true);
		m_MonsterCut.Play(true);
	}
	
	public void HideMonsterCut()
	{
		m_MonsterCut.gameObject.SetActive(false);
		
		if(IsActive())
			SetActiveWindow(false);
	}
	
	#endregion
	
	#region Boss MONSTER_CUT
	
	public void ShowBossMonsterCut(uint MonsterAtlasId, System.Action CallBack)
	{
		if(!IsActive())
			SetActiveWindow(true);
		
		m_BossMonsterCallBack = CallBack;
		
		// Clears the previous image before the atlas lookup assigns the new monster sprite.
		m_MonsterSprite.sprite2D = null;
		IGlobal.DataMgr.SetAtlasSprite2D(MonsterAtlasId, m_MonsterSprite, true);
			
		m_BossMonsterCut.gameObject.SetActive(true);
		m_BossMonsterCut.Play(true);
		
		IGlobal.SoundAction.PlaySFX(9020, true);
	}
	
	public void HideBossMonsterCut()
	{
		m_BossMonsterCut.gameObject.SetActive(false);
		
		if(IsActive())
			SetActiveWindow(false);
	}
	
	/// <summary>
	/// Hides the cut-in and closes the window before running the callback. Unlike the other end
	/// steps it does not check a parent object.
	/// </summary>
	public void OnTweenBossMonsterCutFin()
	{
		HideBossMonsterCut();
		
		if(m_BossMonsterCallBack != null)
		{
			m_BossMonsterCallBack();
			m_BossMonsterCallBack = null;
		}
	}
	
	#endregion
	
	#region SlotSucessEffect
	
	public void ShowSlotSuccessEffect(GameObject Parent, Transform Target, Vector3 Offset, System.Action EndCallBack)
	{
		m_Parent = Parent;
		m_SlotSuccessCallBack = EndCallBack;

		if(!IsActive())
			SetActiveWindow(true);

		// Moves the anchor onto Target's on-screen position; the offset is then added in local
		// space, e.g. anchor at (100, 50) with offset (0, 20) ends at (100, 70).
		NGUIMath.OverlayPosition(m_SlotSuccessPos.transform, Target);
		
		Vector3 Pos = m_SlotSuccessPos.localPosition;
		Pos += Offset;
		m_SlotSuccessPos.localPosition = Pos;
		
		SlotSuccessParticle(true);
		// Restarting the named coroutine means overlapping calls give one end, 1 second after the
		// latest call.
		StopCoroutine("SlotSuccessCheck");
		StartCoroutine("SlotSuccessCheck");
	}
	
	/// <summary>
	/// Spawns the burst once at the anchor's origin; false destroys it and clears the field.
	/// </summary>
	private void SlotSuccessParticle(bool active)
	{
		if(active)
		{
			if(m_SlotSuccessParticle == null)
			{
				Object ParticlePrefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_GUI_FX, "FX_Slot_Success");

				if(ParticlePrefab != null)
				{
					m_SlotSuccessParticle = Instantiate(ParticlePrefab);
					
					if(m_SlotSuccessParticle != null)
					{
						GameObject Obj = m_SlotSuccessParticle as GameObject;
						
						if( Obj != null )
						{
							Obj.transform.parent = m_SlotSuccessPos.transform;
							Obj.transform.localScale = Vector3.one;
							Obj.transform.localPosition = Vector3.zero;
						}
					}
				}
			}
		}
		else
		{
			if(m_SlotSuccessParticle != null)
			{
				Destroy(m_SlotSuccessParticle);
				m_SlotSuccessParticle = null;
			}
		}
	}
	
	private IEnumerator SlotSuccessCheck()
    {
        yield return new WaitForSeconds(1.0f);
        SlotSuccessEffectEnd();
    }
	
	private void SlotSuccessEffectEnd()
	{
		SlotSuccessParticle(false);
		
		// The early returns also skip the window deactivation at the bottom, so the window closes
		// only after the callback path runs.
		if(m_Parent == null)
		{
			m_SlotSuccessCallBack = null;
			return;
		}
		else if(m_Parent != null && !m_Parent.activeSelf)
		{
			m_SlotSuccessCallBack = null;
			return;
		}
		else if(m_SlotSuccessCallBack != null)
		{
			m_SlotSuccessCallBack();
			m_SlotSuccessCallBack = null;
		}

		if(IsActive())
			SetActiveWindow(false);
	}

	#endregion
}
