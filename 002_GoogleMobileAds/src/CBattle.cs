/*
 * Tracks whether the hero is in a battle instance, a revive count, and a map of regen areas, each
 * drawn as a ground effect. AddRegen adds or moves an area by id; it requests the effect
 * asynchronously and stores a null placeholder until the effect arrives. RemoveRegen and
 * RemoveAllRegen end effects and drop entries; Init, both login answers, EndState and DestroyState
 * empty the map. The state methods open, update and close the battle window, minimap circle and
 * player-view window as the battle waits, begins, runs, ends and is destroyed.
 */
using PacketDataDef;
using System.Collections.Generic;
using UnityEngine;

public class CBattle
{
    /// <summary>
    /// Keyed by regen id. A null value means the effect for that id has been requested but not yet
    /// delivered.
    /// </summary>
    private Dictionary<ushort, CEffect> m_BattleRegen;

    private bool m_IsBattle;
    private bool m_IsBattleRequest;
    /// <summary>
    /// Zeroed by Init and when the battle finishes loading; otherwise it is set only through the
    /// property.
    /// </summary>
    private uint m_ReviveCount;

    public bool IsBattle
    {
        get { return m_IsBattle; }
    }

    public bool IsBattleRequest
    {
        get { return m_IsBattleRequest; }
        set { m_IsBattleRequest = value; }
    }

    public uint ReviveCount
    {
        get { return m_ReviveCount; }
        set { m_ReviveCount = value; }
    }

    public void Init()
    {
        m_IsBattle = false;
        m_IsBattleRequest = false;
        m_ReviveCount = 0;

        RemoveAllRegen();
    }

    public void AnsLoginInDun()
    {
        m_IsBattle = true;
        RemoveAllRegen();
    }

    public void AnsLoginSession()
    {
        m_IsBattle = false;
        RemoveAllRegen();
    }

    public void EndLoadBattle()
    {
        m_IsBattle = true;
        m_ReviveCount = 0;
    }

    public void EndLoadSession()
    {
        m_IsBattle = false;
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.BattleWindow);
    }

    public void WaitState()
    {
        m_IsBattle = true;

        Global.WindowMgr.HideWindow(EWINDOW_ID.MOB_DEAD);

        var BattleWindow = Global.WindowMgr.GetDynamicWindow<CBattleWindow>(EWINDOW_ID.BattleWindow);
        if (BattleWindow != null)
        {
            if (BattleWindow.IsActive() == false)
            {
                BattleWindow.SetActiveWindow(true);
            }
        }

        Global.WindowMgr.HideWindow(EWINDOW_ID.TRADE);
    }

    public void BeginState()
    {
        //전투 자동 아이템 사용 설정.
        Global.HERO.AutoManager.AutoUseItem();

        var BattleWindow = Global.WindowMgr.GetDynamicWindow<CBattleWindow>(EWINDOW_ID.BattleWindow);
        if (BattleWindow != null)
        {
            if (BattleWindow.IsActive() == false)
            {
                BattleWindow.SetActiveWindow(true);
            }

            BattleWindow.ShowStart();
        }
    }

    /// <summary>
    /// Swaps the start banner for the running display with RunTime, and opens the map if its window
    /// is active.
    /// </summary>
    public void RunState(float RunTime)
    {
        var BattleWindow = Global.WindowMgr.GetActiveWindow<CBattleWindow>(EWINDOW_ID.BattleWindow);
        if (BattleWindow != null)
        {
            BattleWindow.HideStart();
            BattleWindow.ShowState(RunTime);
        }

        var Map = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
        if (Map != null)
        {
            Map.OnBtnOpenMap();
        }
    }

    public void EndState(SIndunDEF? Def, bool Result, float TimeOut, INDUNREWARD_INFO[] Info, BATTLEINDUNMEMBER_INFO[] BattleInfo)
    {
        RemoveAllRegen();
        Global.MiniMap.MapSprCircle(false);

        //자동 사냥 종료.
        if (Global.HERO != null) Global.HERO.AutoManager.StopAutoHunting();

        if (Global.HERO != null)
        {
            Global.HERO.ObjectState.IsPlayerView = false;
        }

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.PlayerViewWindow);
        Global.WindowMgr.HideWindow(EWINDOW_ID.TRADE);

        var BattleWindow = Global.WindowMgr.GetActiveWindow<CBattleWindow>(EWINDOW_ID.BattleWindow);
        if (BattleWindow != null)
        {
            BattleWindow.HideState();

            // Without member info, the result panel is not shown and the window only hides its
            // running display.
            if (BattleInfo != null)
            {
                BattleWindow.ShowResult(Result, BattleInfo);
            }
        }
    }

    public void DestroyState()
    {
        if (Global.HERO != null)
        {
            Global.HERO.ObjectState.IsPlayerView = false;
        }

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.BattleWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.PlayerViewWindow);

        RemoveAllRegen();

        Global.MiniMap.MapSprCircle(false);
    }

    /// <summary>
    /// On hero death, hides the play windows. It then fills the player-view window, creating it if
    /// needed, with an interface text and the index of every character object.
    /// </summary>
    public void SetHeroDie()
    {
        Global.WindowMgr.HideWindow(EWINDOW_ID.INDUNSTART);
        Global.WindowMgr.HideWindow(EWINDOW_ID.QUICKSLOT);
        Global.WindowMgr.HideWindow(EWINDOW_ID.ODTOOLTIPQUICKSLOT);
        Global.WindowMgr.HideWindow(EWINDOW_ID.MapWindow);
        Global.WindowMgr.HideWindow(EWINDOW_ID.ITEM_PICKER);

        var NearViewWindow = Global.WindowMgr.GetDynamicWindow<CPlayerViewWindow>(EWINDOW_ID.PlayerViewWindow, true);
        if (NearViewWindow != null)
        {
            NearViewWindow.SetText(IGlobal.DataMgr.GetInterFaceText(1361u));

            var ObjDic = Global.ObjectMgr.GetObjectDic(EOBJECT_TYPE.CHARACTER);

            var Critor = ObjDic.GetEnumerator();
            while (Critor.MoveNext())
            {
                var Obj = Critor.Current.Value;
                NearViewWindow.AddView(Obj.ObjectIdentity.m_Idx);
            }
        }
    }

    /// <summary>
    /// Ends each delivered effect and skips placeholders, then empties the map. A still-pending
    /// request then finds its id missing and ends its own effect in CreatePvpRange.
    /// </summary>
    public void RemoveAllRegen()
    {
        if (m_BattleRegen == null)
        {
            return;
        }

        var Enumer = m_BattleRegen.GetEnumerator();
        while (Enumer.MoveNext())
        {
            if (Enumer.Current.Value != null)
            {
                Enumer.Current.Value.EffectEnd(false);
            }
        }
        m_BattleRegen.Clear();
    }

    public void RemoveRegen(ushort RegenId)
    {
        if (m_BattleRegen == null)
        {
            return;
        }

        if (m_BattleRegen.ContainsKey(RegenId) == false)
        {
            return;
        }

        if (m_BattleRegen[RegenId] != null)
        {
            m_BattleRegen[RegenId].EffectEnd(false);
        }
        m_BattleRegen[RegenId] = null;
        m_BattleRegen.Remove(RegenId);
    }

    /// <summary>
    /// Position and scale come from Info. Size 3 at (10, 20) puts the effect at (10, 0.2, 20) with
    /// scale (6, 1, 6).
    /// </summary>
    public void AddRegen(PacketDataDef.INDUNREGEN_INFO Info)
    {
        if (m_BattleRegen == null)
        {
            m_BattleRegen = new Dictionary<ushort, CEffect>();
        }

        // If the effect for this id has not finished loading, the stored value is still null and
        // the update is skipped.
        if (m_BattleRegen.ContainsKey(Info.Id))
        {
            // Updates that arrive while the effect is pending are dropped, so the effect first
            // appears where the first AddRegen placed it.
            if (m_BattleRegen[Info.Id] == null)
            {
                return;
            }

            m_BattleRegen[Info.Id].transform.localPosition = new Vector3(Info.PosX, 0.2f, Info.PosY);
            m_BattleRegen[Info.Id].transform.localScale = new Vector3(Info.Size * 2.0f, 1.0f, Info.Size * 2.0f);

            return;
        }

        // The placeholder marks the id as pending, so a second AddRegen before delivery does not
        // request a duplicate effect.
        m_BattleRegen.Add(Info.Id, null);
        CreatePvpRange(Info);
    }

    private void CreatePvpRange(PacketDataDef.INDUNREGEN_INFO Info)
    {
        Global.EffectMgr.CreateEffect(86u, (CEffect eff) =>
        {
            if (eff == null)
            {
                return;
            }

            // The id was removed while the effect was loading, so the new effect is ended at once
            // instead of being stored.
            if (m_BattleRegen.ContainsKey(Info.Id) == false)
            {
                eff.EffectEnd(false);
                return;
            }

            eff.transform.localPosition = new Vector3(Info.PosX, 0.2f, Info.PosY);
            eff.transform.localScale = new Vector3(Info.Size * 2.0f, 1.0f, Info.Size * 2.0f);

            m_BattleRegen[Info.Id] = eff;

            return;
        });
    }
}
