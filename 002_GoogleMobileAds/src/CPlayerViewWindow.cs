/*
 * Cycles the current camera through a list of character indices while the hero's IsPlayerView flag
 * is set. AddView and DeleteAll fill the list, and each SetNextObjectView call (also reached
 * through OnNextButton) searches forward from a saved cursor for the next live character that has
 * a unit, then points the camera at that unit's transform. Activating the window sets the hero's
 * IsPlayerView flag; deactivating clears it and turns camera target search back on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CPlayerViewWindow : CWindow
{
    public UILabel m_SubText;

    /// <summary>
    /// Cursor into m_ViewIdx where the next search starts: one past the last entry shown, or zero
    /// after a search that found nothing.
    /// </summary>
    private int m_ViewCount;

    private List<ulong> m_ViewIdx;

    public CPlayerViewWindow()
    {
        this.m_ViewIdx = new List<ulong>();
    }

    protected override void InitWindow()
    {
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
        {
            if (Global.HERO != null)
            {
                Global.HERO.ObjectState.IsPlayerView = true;
            }
        }
        else
        {
            if (Global.CurrentCamera != null)
            {
                Global.CurrentCamera.TargetSearch = true;
            }
            if (Global.HERO != null)
            {
                Global.HERO.ObjectState.IsPlayerView = false;
            }
        }
    }

    public void OnNextButton()
    {
        this.SetNextObjectView();
    }

    public void DeleteAll()
    {
        this.m_ViewIdx.Clear();
    }

    public void AddView(ulong CharacterIdx)
    {
        this.m_ViewIdx.Add(CharacterIdx);
    }

    public void SetText(string str)
    {
        this.m_SubText.text = str;
    }

    public void SetNextObjectView()
    {
        // The target is cleared and automatic search is turned off first, so if no entry qualifies
        // the camera is left with no target.
        Global.CurrentCamera.Target = null;
        Global.CurrentCamera.TargetSearch = false;
        if (Global.HERO != null)
        {
            Global.HERO.ObjectState.IsPlayerView = true;
        }
        // Wraps the cursor once it has run past the end, including after DeleteAll has shrunk the
        // list; with 3 entries and a cursor of 3, the search restarts at 0.
        if (this.m_ViewCount >= this.m_ViewIdx.Count)
        {
            this.m_ViewCount = 0;
        }
        bool flag = true;
        for (int i = this.m_ViewCount; i < this.m_ViewIdx.Count; i++)
        {
            ulong num = this.m_ViewIdx[i];
            // Zero entries are skipped; if no target is found after the cursor, it resets to the start.
            if ((long)num != 0L)
            {
                CCharacter objectByCharacterIdx = Global.ObjectMgr.GetObjectByCharacterIdx(num);
                if (objectByCharacterIdx != null && objectByCharacterIdx.Unit != null && !objectByCharacterIdx.ObjectState.IsDie)
                {
                    Global.CurrentCamera.Target = objectByCharacterIdx.Unit.UnitTransform;
                    // Storing i + 1 makes the next call start after this character; a match at
                    // index 1 leaves the cursor at 2.
                    this.m_ViewCount = i;
                    this.m_ViewCount++;
                    flag = false;
                    break;
                }
                flag = true;
            }
        }
        // flag is still true when nothing matched, including an empty list or one holding only
        // zero entries, so the next press starts again from the first entry.
        if (flag)
        {
            this.m_ViewCount = 0;
        }
    }
}
