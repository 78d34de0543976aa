/*
 * Applies the server's monster messages to the client's objects. Most handlers read one fixed
 * struct, look the monster up by Id in Global.ObjectMgr, and change it only if it is found;
 * movement and push handlers also need its Unit. Messages for monsters that are not found are
 * ignored. SynMonsterIn reads trailing arrays whose lengths come from header fields, and HP and
 * damage packets are passed whole to Global.SkillMgr. Every handler returns true.
 */
using UnityEngine;
using System;
using PacketDef;
using PacketDataDef;
using NetWork.Tcp;
using NetWork;

public class CRecvParser_Monster
{
    /// <summary>
    /// Each member is a distinct bit so values can be combined. For example, SynMonsterIn |
    /// SynMonsterHp is 1 + 8 = 9.
    /// </summary>
    [Flags]
    public enum ERecvParser_MonsterType
    {
        SynMonsterIn        = 1 << 0,
        SynMoveMonster      = 1 << 1,
        SynMonsterOut       = 1 << 2,
        SynMonsterHp        = 1 << 3,
        SyncMonsterPushPull = 1 << 4,
        SynMonsterMoveSpeed = 1 << 5,
        SynMonsterAttackSpeed = 1 << 6,
        SynMonsterSize      = 1 << 7,
        SynMonsterRestric   = 1 << 8,
        SynMonsterDamage    = 1 << 9,
    }

    /// <summary>
    /// Compiled in only under UNITY_EDITOR, and the body is empty.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void DisplayPacket( string MethodName, ERecvParser_MonsterType curType, string Value )
    {
    }

    /// <summary>
    /// The read order must match the buffer layout: the header, then InfluenceNum influence
    /// records, then bParentInfo parent records. bParentInfo is used as a count, so a value of 2
    /// reads two PARENT_INFO records. A count of zero leaves that array null, and null is what
    /// Net_CreateMonster receives.
    /// </summary>
    public bool SynMonsterIn( CBuffer PacketBuff )
    {
        CPacketReader PacketReader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        SYN_MONSTERIN Packet = PacketReader.Read<SYN_MONSTERIN>();

        INFLUENCE_INFO[] InfluenceInfo = null;
        if( Packet.InfluenceNum > 0 )
        {
            InfluenceInfo = new INFLUENCE_INFO[Packet.InfluenceNum];
            for( int i = 0; i < Packet.InfluenceNum; i++ )
            {
                InfluenceInfo[i] = PacketReader.Read<INFLUENCE_INFO>();
            }
        }

        PARENT_INFO[] Parent = null;
        if( Packet.bParentInfo > 0 )
        {
            Parent = new PARENT_INFO[Packet.bParentInfo];
            for( int i = 0; i < Packet.bParentInfo; i++ )
            {
                Parent[i] = PacketReader.Read<PARENT_INFO>();
            }
        }

        Global.ObjectMgr.Net_CreateMonster( Packet.MonsterInfo, InfluenceInfo, Parent );

        return true;
    }

    /// <summary>
    /// Snaps the monster to the reported point and, if it has an animation control, cross-fades it
    /// to a looping idle animation.
    /// </summary>
    public bool AnsMoveMonster( CBuffer PacketBuff )
    {
        CPacketReader PacketReader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        ANS_MOVEMONSTER Packet = PacketReader.Read<ANS_MOVEMONSTER>();

        CMonster Monster = Global.ObjectMgr.GetObject( EOBJECT_TYPE.MONSTER, Packet.Id ) as CMonster;
        if( Monster != null )
        {
            if( Monster.Unit != null )
            {
                // The server's 2D PosY becomes world Z with height 0, so PosX 10 and PosY 5 give
                // (10, 0, 5).
                Vector3 Position = new Vector3( Packet.PosX, 0.0f, Packet.PosY );
                Monster.Unit.SetPosition( Position );

                if( null != Monster.Unit.m_AniContorl )
                {
                    Monster.Unit.m_AniContorl.CrossFade( Monster.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop );
                }
            }
        }

        return true;
    }

    public bool SynMoveMonster( CBuffer PacketBuff )
    {
        CPacketReader PacketReader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        SYN_MOVEMONSTER Packet = PacketReader.Read<SYN_MOVEMONSTER>();

        CMonster Monster = Global.ObjectMgr.GetObject( EOBJECT_TYPE.MONSTER, Packet.Id ) as CMonster;
        if( Monster != null )
        {
            if( Monster.Unit != null )
            {
                Vector3 Position = new Vector3( Packet.PosX, 0.0f, Packet.PosY );
                Vector3 DestPos = new Vector3( Packet.DestPosX, 0.0f, Packet.DestPosY );

                // The move is applied only if IsCell accepts DestCellIdx; otherwise the packet has
                // no effect.
                if( Monster.IsCell( Packet.DestCellIdx ))
                {
                    // Path finding is unpaused before MoveToPositionEx runs.
                    Monster.Unit.PathFinderUpdatePause( false );

                    Monster.MoveToPositionEx( Position, DestPos, Packet.CellIdx, Packet.DestCellIdx, null );
                }
            }
        }

        return true;
    }

    public bool SynMonsterOut( CBuffer PacketBuff )
    {
        CPacketReader PacketReader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        SYN_MONSTEROUT Packet = PacketReader.Read<SYN_MONSTEROUT>();

        // The minimap marker and the hero's target check both run before DeleteObject, while the
        // monster is still registered.
        if( null != Global.MiniMap )
        {
            Global.MiniMap.RemoveUnit( EOBJECT_TYPE.MONSTER, Packet.Id );
        }

        if( Global.HERO !=null )
        {
            Global.HERO.CheckTarget( Packet.Id );
        }

        Global.ObjectMgr.DeleteObject( EOBJECT_TYPE.MONSTER, Packet.Id );

        return true;
    }

    public bool SynMonsterLev( CBuffer PacketBuff )
    {
        CPacketReader PacketReader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        SYN_MONSTERLEV Packet = PacketReader.Read<SYN_MONSTERLEV>();

        // Uses the base object without a cast, so any object registered as MONSTER under this Id
        // gets the new level.
        CBaseObject BaseObj = Global.ObjectMgr.GetObject( EOBJECT_TYPE.MONSTER, Packet.Id );
        if( BaseObj != null )
        {
            BaseObj.ObjectInfo.m_Lev = Packet.Lev;
        }

        return true;
    }

    public bool SynMonsterHp( CBuffer PacketBuff )
    {
        CPacketReader PacketReader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        SYN_MONSTERHP Packet = PacketReader.Read<SYN_MONSTERHP>();

        // No lookup happens here; the whole packet goes to SkillMgr.
        Global.SkillMgr.Net_SynMonsterHp( Packet );

        return true;
    }

    public bool SynMonsterPushPull( CBuffer PacketBuff )
    {
        CPacketReader PacketReader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        SYN_MONSTERPUSHPULL Packet = PacketReader.Read<SYN_MONSTERPUSHPULL>();

        CMonster Monster = Global.ObjectMgr.GetObject( EOBJECT_TYPE.MONSTER, Packet.Id ) as CMonster;
        if( Monster != null )
        {
            if( Monster.Unit != null )
            {
                Vector3 Position = new Vector3( Packet.PosX, 0.0f, Packet.PosY );

                // An InfluenceType of 24 selects SetDash to the position. Any other value uses
                // PushPull with true.
                if( Packet.InfluenceType == 24 )
                {
                    Monster.Unit.SetDash( Position );
                }
                else
                {
                    Monster.Unit.PushPull( Position, true );
                }
            }
        }

        return true;
    }

    /// <summary>
    /// This handler and SynMonsterAttackSpeed read the same SYN_MONSTERSPEED struct; which handler
    /// runs decides whether Speed sets the move speed or the attack speed.
    /// </summary>
    public bool SynMonsterMoveSpeed( CBuffer PacketBuff )
    {
        CPacketReader PacketReader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        SYN_MONSTERSPEED Packet = PacketReader.Read<SYN_MONSTERSPEED>();

        CMonster Monster = Global.ObjectMgr.GetObject( EOBJECT_TYPE.MONSTER, Packet.Id ) as CMonster;
        if( Monster != null )
        {
            Monster.SetMoveSpeed( Packet.Speed );
        }

        return true;
    }

    public bool SynMonsterAttackSpeed( CBuffer PacketBuff )
    {
        CPacketReader PacketReader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        SYN_MONSTERSPEED Packet = PacketReader.Read<SYN_MONSTERSPEED>();

        CMonster Monster = Global.ObjectMgr.GetObject( EOBJECT_TYPE.MONSTER, Packet.Id ) as CMonster;
        if( Monster != null )
        {
            Monster.SetAttackSpeed( Packet.Speed );
        }

        return true;
    }

    public bool SynMonsterSize( CBuffer PacketBuff )
    {
        CPacketReader PacketReader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        SYN_MONSTERSIZE Packet = PacketReader.Read<SYN_MONSTERSIZE>();

        CMonster Monster = Global.ObjectMgr.GetObject( EOBJECT_TYPE.MONSTER, Packet.Id ) as CMonster;
        if( Monster != null )
        {
            // The Size field is applied as the object's radius.
            Monster.SetObjectRadius( Packet.Size );
        }

        return true;
    }

    public bool SynMonsterRestric( CBuffer PacketBuff )
    {
        CPacketReader PacketReader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        SYN_MONSTERRESTRIC Packet = PacketReader.Read<SYN_MONSTERRESTRIC>();

        CMonster Monster = Global.ObjectMgr.GetObject( EOBJECT_TYPE.MONSTER, Packet.Id ) as CMonster;
        if( Monster != null )
        {
            // The stun flag is saved before SetRestric changes it, so the transition can be
            // detected.
            bool bOldStunState = Monster.ObjectState.IsStun;

            Monster.SetRestric( Packet.Restrict );

            // SetRestric has already updated the state even if Unit is null; only the visuals are
            // skipped.
            if( Monster.Unit != null )
            {
                // Going from stunned to not stunned calls the animation update with false, and
                // going from not stunned to stunned calls it with true. If the stun state is
                // unchanged, no animation call is made. SynRestricEff runs in every case where the
                // Unit exists.
                if( bOldStunState )
                {
                    if( false == Monster.ObjectState.IsStun )
                    {
                        Monster.UpdateAniAccordingToRestrictStun( false );
                    }
                }
                else
                {
                    if( true == Monster.ObjectState.IsStun )
                    {
                        Monster.UpdateAniAccordingToRestrictStun( true );
                    }
                }

                Monster.SynRestricEff();
            }
        }

        return true;
    }

    public bool SynMonsterDamage( CBuffer PacketBuff )
    {
        CPacketReader PacketReader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        SYN_MONSTERDAMAGE Packet = PacketReader.Read<SYN_MONSTERDAMAGE>();

        // The packet is passed whole to SkillMgr without a monster lookup.
        Global.SkillMgr.Net_SynMonsterDamage( Packet );

        return true;
    }

    public bool SynMonsterParentInfo( CBuffer PacketBuff )
    {
        CPacketReader PacketReader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        SYN_MONSTERPARENTINFO Packet = PacketReader.Read<SYN_MONSTERPARENTINFO>();

        CMonster Monster = Global.ObjectMgr.GetObject( EOBJECT_TYPE.MONSTER, Packet.Id ) as CMonster;
        if( Monster != null )
        {
            // Replaces the monster's parent data with the one from the packet.
            Monster.SetParent( Packet.ParentInfo );
        }

        return true;
    }
}
