/*
 * Handles server packets about skills: use replies and broadcasts, learning and resetting skills,
 * cooldown sync, and influences placed on characters and monsters. Each handler wraps the received
 * buffer in a CPacketReader and reads a fixed header struct. It then reads any trailing records
 * (currency balances or target lists) in the count the header gives, and passes the result to the
 * global skill, slot, window, effect and influence managers. The learn and reset replies release
 * the SKILL network lock and stop the waiting window before parsing, so the error path frees them
 * too. Every handler returns true; errors show a popup, and packets whose object can't be found
 * are dropped.
 */
using UnityEngine;
using System;

using NetWork.Tcp;
using PacketDef;
using PacketDataDef;

public class CRecvParser_Skill
{
	/// <summary>
	/// Calls to this method are compiled out, arguments included, unless UNITY_EDITOR is defined.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	private void DisplayPacket( string MethodName, string Value )
	{
	}

	#region Char Attack

	/// <summary>
	/// Only the failure path does any work here: every error shows its popup text, and
	/// LEFT_SKILLCOOLTIME also re-applies the cooldown to the hero's copy of the skill, passing
	/// RecvPacket.Id as the second argument.
	/// </summary>
	public bool AnsCharacterUseSKill(CBuffer PacketBuff)
	{
    // Forces a full garbage collection each time this reply arrives.
    System.GC.Collect();

    CPacketReader Packet = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHARACTERUSESKILL RecvPacket = Packet.Read<ANS_CHARACTERUSESKILL>();

		// A negative Rtn marks an error; the same value selects the popup text and is cast to
		// EERROR_CODE for the switch.
		if (RecvPacket.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(RecvPacket.Header.Rtn));

			switch( (EERROR_CODE) RecvPacket.Header.Rtn )
			{
				case EERROR_CODE.LEFT_SKILLCOOLTIME:
				{
					// A skill id the hero hasn't learned returns null, and then no cooldown is
					// set.
					CSkill skill = Global.SkillMgr.GetHeroSkillLearnList( RecvPacket.SkillId );

					if (skill != null)
					{
						Global.SkillMgr.SetHeroSkillCoolTime( skill, RecvPacket.Id );
					}
				}
				break;
			}
		}

		return true;
	}
	#endregion

	#region Init skill

	/// <summary>
	/// Replaces the current skill entry with its successor, applies the new currency balances, then
	/// refreshes the learn window, the quick slot and the skill UI.
	/// </summary>
	public bool AnsInitSkill(CBuffer PacketBuff)
	{
		// Packet Unlock
		Global.NetworkMgr.NetUnLock(ENET_LOCK.SKILL);
		Global.WindowMgr.WaitingWindow.Stop(0.0f);

		CPacketReader Packet = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_INITSKILL RecvPacket = Packet.Read<ANS_INITSKILL>();

		if (RecvPacket.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(RecvPacket.Header.Rtn));
			return true;
		}		
	
		// Delete runs before add, so the learned list holds the successor in place of CurSkillId.
		Global.SkillMgr.DeleteHeroSkillLearnList(RecvPacket.CurSkillId);		

		// A NextSkillId of 0 adds nothing to the learned list.
		if (RecvPacket.NextSkillId != 0)
		{
			Global.SkillMgr.AddHeroSkillLearnList(RecvPacket.NextSkillId, 0);
		}

		// The POINT_INFO records follow the header in the buffer, so they can only be read after
		// it; a PointNum of 0 reads none.
		for (int i = 0; i < RecvPacket.PointNum; i++)
		{
			POINT_INFO PointInfo = Packet.Read<POINT_INFO>();
			Global.HERO.Money.SetCurrency( (EPOINT_TYPE)PointInfo.Type, PointInfo.Balance, 0);
		}
		
        CSkilllearnWindow kSkillWindow = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
		if (kSkillWindow != null)
		{
			kSkillWindow.ResetSkillLean();
		}

		// Only ids below 22 are cast to EQUICK_SLOT; for example, 5 puts NextSkillId into slot 5,
		// while 22 or more skips the slot update.
		if( RecvPacket.QuickSlotId < 22 )
		{
			Global.SlotMgr.UpdateQuickSlot( (EQUICK_SLOT)RecvPacket.QuickSlotId, RecvPacket.NextSkillId);
		}

		Global.SlotMgr.UpdateSkillUI();


		IGlobal.SoundAction.PlaySFX(9011, true);

		return true;
	}
	#endregion

	/// <summary>
	/// Passes the packet's CoolTime field straight to the skill manager, then redraws the skill UI
	/// so the new timers show.
	/// </summary>
	public bool SynSkillCoolTime(CBuffer PacketBuff)
	{
		CPacketReader Packet = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_SKILLCOOLTIME RecvPacket = Packet.Read<SYN_SKILLCOOLTIME>();

		Global.SkillMgr.SynSkillCoolTime(RecvPacket.CoolTime);

		Global.SlotMgr.UpdateSkillUI();

		return true;
	}

	/// <summary>
	/// Works like AnsInitSkill, except that NextSkillId is added even when it is 0, and the open
	/// learn window gets UpdateSkillLearnList rather than ResetSkillLean.
	/// </summary>
	public bool AnsLearnSkill(CBuffer PacketBuff)
	{
		// Packet Unlock
		Global.WindowMgr.WaitingWindow.Stop(0.0f);
		Global.NetworkMgr.NetUnLock(ENET_LOCK.SKILL);

		CPacketReader Packet = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_LEARNSKILL RecvPacket = Packet.Read<ANS_LEARNSKILL>();

		if (RecvPacket.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(RecvPacket.Header.Rtn));
			return true;
		}

		Global.SkillMgr.DeleteHeroSkillLearnList(RecvPacket.CurSkillId);

		Global.SkillMgr.AddHeroSkillLearnList(RecvPacket.NextSkillId, 0);
	

		for (int i = 0; i < RecvPacket.PointNum; i++)
		{
			POINT_INFO PointInfo = Packet.Read<POINT_INFO>();
			Global.HERO.Money.SetCurrency( (EPOINT_TYPE)PointInfo.Type, PointInfo.Balance, 0);
		}
			     
        CSkilllearnWindow kSkillWindow = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
		if (kSkillWindow != null)
		{
			kSkillWindow.UpdateSkillLearnList();			
		}

		if( RecvPacket.QuickSlotId < 22 )
		{
			Global.SlotMgr.UpdateQuickSlot( (EQUICK_SLOT)RecvPacket.QuickSlotId, RecvPacket.NextSkillId);
		}

		Global.SlotMgr.UpdateSkillUI();
		IGlobal.SoundAction.PlaySFX(9011, true);

		return true;
	}

	#region Syn Attack
	/// <summary>
	/// Reuses the ANS_CHARACTERUSESKILL layout for another character's skill use.
	/// </summary>
	public bool SynCharacterUseSKill(CBuffer PacketBuff)
	{
		CPacketReader Packet    = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHARACTERUSESKILL RecvPacket  = Packet.Read<ANS_CHARACTERUSESKILL>();
		TARGET_INFO[] TargetInfo            = null;

		// With TargetNum 0 the manager receives null, not an empty array.
		if (RecvPacket.TargetNum > 0)
		{
			TargetInfo = new TARGET_INFO[RecvPacket.TargetNum];
			for (int i = 0; i < RecvPacket.TargetNum; i++)
			{
				TargetInfo[i] = Packet.Read<TARGET_INFO>();
			}
		}

		Global.SkillMgr.Net_SynCharacterUseSKill(RecvPacket, TargetInfo);
		return true;
	}
	
	/// <summary>
	/// Plays another character's skill only when the caster stands inside the area GetPCRect
	/// returns. When the caster is the hero, it also queues the skill in the dramatic window. It
	/// then attaches the skill's ground-linked influence effect to the caster.
	/// </summary>
	public bool SynCharacterUseSKillAstra(CBuffer PacketBuff)
	{
		CPacketReader Packet = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHARACTERUSESKILL RecvPacket = Packet.Read<ANS_CHARACTERUSESKILL>();

		CBaseObject Caster = Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, RecvPacket.Id);
		if (null != Caster)
		{
			if (null != Caster.Unit)
			{
				Vector3 CasterMovePos = Caster.Unit.GetMoveWorldPos();
				if (Global.ObjectMgr.GetPCRect().ContainsFromSkill(CasterMovePos.x, CasterMovePos.z) == true)
				{
					Global.SkillMgr.ExecuteInvokeSkill(Caster, RecvPacket.SkillId);
				}
			}

			// For the hero, an open hero menu or minimap ends the handler here, which also skips
			// the influence effect below.
			if( Caster.GetObjectType() == EOBJECT_TYPE.HERO )
			{
				CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (null != HeroMenuWindow && HeroMenuWindow.IsActive() == true)
				{
					return (true);
				}

				CMapWindow mapWindow = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
				if( null != mapWindow && mapWindow.IsActiveMiniMap() == true )
				{
					return (true);
				}
				
				CAstraDramaticWindow DramaticWindow = Global.WindowMgr.GetDynamicWindow<CAstraDramaticWindow>(EWINDOW_ID.AstraDramaticWindow);
				if( null != DramaticWindow )
				{
					if( DramaticWindow.IsActive() == false )
					{
						DramaticWindow.SetActiveWindow( true );
					}

					DramaticWindow.AddDramatic( RecvPacket.SkillId );
				}					
			}



			SSkillDEF? SkillDef = IGlobal.DataMgr.GetSkillDef(RecvPacket.SkillId);

			// Skills without a definition or with InfluenceId 0 have no effect to create.
			if(null==SkillDef || 0==SkillDef.Value.InfluenceId)
				return true;
	


			SInfluenceDEF? InfluenceDEF = IGlobal.DataMgr.GetInfluenceDef(SkillDef.Value.InfluenceId);

			if (InfluenceDEF != null)
			{
				if ((InfluenceDEF.Value.FileListId != 0u))
				{
					// The effect is created only when the influence has a file list and the
					// SPELL_EFFECT_GROUND attribute bit, and is attached to the caster's
					// AttachTransform.
					bool bEffectLink = ((InfluenceDEF.Value.Attrib & (uint)EINFLUENCE_ATTRIB.SPELL_EFFECT_GROUND) != 0);
					if ((bEffectLink == true) &&(Caster!=null)&&(Caster.Unit!=null))
					{
					  Global.EffectMgr.CreateEffect(InfluenceDEF.Value.FileListId, Caster.Unit.AttachTransform, 1.0f, (CEffect eff) =>
                           {
								// The callback checks Caster and its Unit again when it runs; if
								// either is gone or the unit's GameObject is inactive, it ends the
								// effect without playing it.
								if (eff == null)
									return;

								if( Caster == null || Caster.Unit == null )
								{
									eff.EffectEnd( false );
									return;
								}

								if( Caster.Unit.gameObject.activeSelf == false )
								{
									eff.EffectEnd( false );
									return;
								}

								// Copying the model's local rotation makes the effect face the
								// same way as the caster's model.
								eff.transform.localRotation = Caster.Unit.GetModelLocalRotation();

								if ((InfluenceDEF.Value.Attrib & (uint)EINFLUENCE_ATTRIB.KEEP_BIG_TARGET) != 0)
								{
									float radius = Caster.ObjectRadius();

									// Only casters with a radius above 1.5 are enlarged; for
									// example, radius 2.0 and localScale.x 1.0 give 2.0*0.5*0.1 +
									// 1.0 + 0.5 = 1.6 on all three axes.
									if (Caster.ObjectRadius() > 1.5f)
									{
										float oldSize = radius * 0.5f * 0.1f;
										oldSize += (eff.transform.localScale.x + 0.5f);

										eff.transform.localScale = new Vector3(oldSize, oldSize, oldSize);
									}
								}
								eff.transform.localPosition = eff.transform.localPosition;
								eff.Play();
							});
					}
				}
			}
		}	

		
		return true;
	}


	/// <summary>
	/// Unlike the Astra variant, this invokes the skill for any caster it finds, with no area check
	/// and no window handling.
	/// </summary>
	public bool SynCharacterUseSKillTransform(CBuffer PacketBuff)
	{
		CPacketReader Packet    = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHARACTERUSESKILL RecvPacket  = Packet.Read<ANS_CHARACTERUSESKILL>();

		CBaseObject Caster = Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, RecvPacket.Id);
		if(Caster!=null)
		{
			Global.SkillMgr.ExecuteInvokeSkill(Caster, RecvPacket.SkillId);
		}	
		

		return true;
	}


	/// <summary>
	/// Same target-list parsing as SynCharacterUseSKill, but with the monster packet layout and the
	/// monster handler; TargetNum 0 also passes null.
	/// </summary>
	public bool SynMonsterUseSKill(CBuffer PacketBuff)
	{
		CPacketReader Packet    = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_MONSTERUSESKILL RecvPacket		= Packet.Read<SYN_MONSTERUSESKILL>();
		TARGET_INFO[] TargetInfo			= null;

		if (RecvPacket.TargetNum > 0)
		{
			TargetInfo = new TARGET_INFO[RecvPacket.TargetNum];
			for (int i = 0; i < RecvPacket.TargetNum; i++)
			{
				TargetInfo[i] = Packet.Read<TARGET_INFO>();
			}
		}

		Global.SkillMgr.Net_SynMonsterUseSKill(RecvPacket, TargetInfo);

		return true;
	}
	#endregion
	#region Influence
	/// <summary>
	/// The insert, update and delete handlers map to ApplyInfluence, UpdateInfluence and
	/// DelInfluence; a packet for a character that can't be found is ignored.
	/// </summary>
	public bool SynInsertCharacterInfluence(CBuffer PacketBuff)
	{
		CPacketReader Packet = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_INSERTCHARACTERINFLUENCE RecvPacket = Packet.Read<SYN_INSERTCHARACTERINFLUENCE>();
		
		CBaseObject ToObject = Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, RecvPacket.Id);
        if (ToObject != null)
        {
            Global.InfluenceMgr.ApplyInfluence(RecvPacket.InfluenceInfo, ToObject);
		}

		return true;
	}

	public bool SynUpdateCharacterInfluence(CBuffer PacketBuff)
	{
		CPacketReader Packet = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_UPDATECHARACTERINFLUENCE RecvPacket = Packet.Read<SYN_UPDATECHARACTERINFLUENCE>();

        CBaseObject ToObject = Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, RecvPacket.Id);
		if (ToObject != null)
		{
            Global.InfluenceMgr.UpdateInfluence(RecvPacket.InfluenceInfo, ToObject);
		}

		return true;
	}

	public bool SynDeleteCharacterInfluence(CBuffer PacketBuff)
	{
		CPacketReader Packet = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_DELETECHARACTERINFLUENCE RecvPacket = Packet.Read<SYN_DELETECHARACTERINFLUENCE>();

        CBaseObject ToObject = Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, RecvPacket.Id);
		if (ToObject != null)
		{
            // Deletion goes by the influence's InfluencePos, not by a full influence record.
            Global.InfluenceMgr.DelInfluence(RecvPacket.InfluencePos, ToObject);
		}

		return true;
	}

	/// <summary>
	/// Shows the failed-influence gradient on the hero, or on a party member while the hero is in a
	/// party; for any other character, or when the hero is null, it does nothing.
	/// </summary>
	public bool SynCharacterInfluenceFail(CBuffer PacketBuff)
	{
		CPacketReader Packet = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHARACTERINFLUENCEFAIL RecvPacket = Packet.Read<SYN_CHARACTERINFLUENCEFAIL>();

        CBaseObject Object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, RecvPacket.Id);
        if (Object != null && Global.HERO != null)
		{
			if (RecvPacket.Id == Global.HERO.GetId())
			{
                Global.SkillMgr.ShowInfluenceResultTargetGradient(Object, true);
			}
			else if( Global.PartyMgr.IsParty )
			{
                CBaseObject PartyObject = Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, RecvPacket.Id);
                if (PartyObject != null)
                {
                    if( Global.PartyMgr.IsPartyMember( PartyObject.GetIdx() ) == true )
                        Global.SkillMgr.ShowInfluenceResultTargetGradient(Object, Object.GetId() != Global.HERO.GetId() ? true : false);
                }
			}
		}

		return true;
	}

	/// <summary>
	/// The monster handlers mirror the character ones but look up objects under
	/// EOBJECT_TYPE.MONSTER.
	/// </summary>
	public bool SynInsertMonsterInfluence(CBuffer PacketBuff)
	{
		CPacketReader Packet = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_INSERTMONSTERINFLUENCE RecvPacket = Packet.Read<SYN_INSERTMONSTERINFLUENCE>();

		CBaseObject ToObject = Global.ObjectMgr.GetObject(EOBJECT_TYPE.MONSTER, RecvPacket.Id);
		if(ToObject!=null)
		{
			Global.InfluenceMgr.ApplyInfluence(RecvPacket.InfluenceInfo, ToObject);
		}

		return true;
	}

	public bool SynUpdateMonsterInfluence(CBuffer PacketBuff)
	{
		CPacketReader Packet = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_UPDATEMONSTERINFLUENCE RecvPacket = Packet.Read<SYN_UPDATEMONSTERINFLUENCE>();

		CBaseObject ToObject = Global.ObjectMgr.GetObject(EOBJECT_TYPE.MONSTER, RecvPacket.Id);
		if(ToObject!=null)
		{
			Global.InfluenceMgr.UpdateInfluence(RecvPacket.InfluenceInfo, ToObject);
		}

		return true;
	}

	public bool SynDeleteMonsterInfluence(CBuffer PacketBuff)
	{
		CPacketReader Packet = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_DELETEMONSTERINFLUENCE RecvPacket = Packet.Read<SYN_DELETEMONSTERINFLUENCE>();

		CBaseObject ToObject = Global.ObjectMgr.GetObject(EOBJECT_TYPE.MONSTER, RecvPacket.Id);
		if(ToObject!=null)
		{
            Global.InfluenceMgr.DelInfluence(RecvPacket.InfluencePos, ToObject);
		}

		return true;
	}
	#endregion
}
