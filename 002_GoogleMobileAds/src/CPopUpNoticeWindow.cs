/*
 * Shows short text notices that stack upward and are removed about four seconds after being added.
 * AddPopUpNotice makes the notice root visible, clones a prefab under m_PopUpNoticePos through
 * SetPopUpNotice, and starts a polling coroutine if one is not already marked as running. Each
 * notice is tracked in m_PopUpNoticeList along with its end time and TweenPosition; whenever the
 * list changes, every tween is retargeted so the notices slide into slots 50 units apart. The
 * coroutine checks every half second, destroys expired notices, and stops once it finds the list
 * empty; OnActive restarts it if it was still marked as running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CPopUpNoticeWindow : CWindow
{
    public GameObject m_PopUpNotice;

    public GameObject m_PopUpNoticePos;

    public GameObject m_PopUpNotice_Prefab;

    /// <summary>
    /// True while the coroutine should keep looping; only the coroutine itself clears it, when it
    /// finds the list empty.
    /// </summary>
    private bool m_bPopUpNoticeCheck;

    private List<CPopUpNoticeWindow.SPopUpNotice> m_PopUpNoticeList;

    public CPopUpNoticeWindow()
    {
        this.m_PopUpNoticeList = new List<CPopUpNoticeWindow.SPopUpNotice>();
    }

    protected override void InitWindow()
    {
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (!bActive)
        {
            return;
        }
        if (this.m_bPopUpNoticeCheck)
        {
            // Stopping by name first keeps a single instance of the loop running.
            base.StopCoroutine("Coroutine_PopUpNotice");
            base.StartCoroutine("Coroutine_PopUpNotice");
        }
    }

    public bool SetPopUpNotice(string Text)
    {
        GameObject mPopUpNoticePrefab = this.m_PopUpNotice_Prefab;
        if (mPopUpNoticePrefab != null)
        {
            // The prefab variable is reused to hold the new clone.
            mPopUpNoticePrefab = NGUITools.AddChild(this.m_PopUpNoticePos, mPopUpNoticePrefab);
            NGUITools.SetChildLayer(this.m_PopUpNoticePos.transform, this.m_PopUpNoticePos.layer);
            mPopUpNoticePrefab.SetActive(true);
            UILabel componentInChildren = mPopUpNoticePrefab.GetComponentInChildren<UILabel>();
            if (componentInChildren != null)
            {
                componentInChildren.text = Text;
            }
            // The end time uses Time.time, so the four seconds are measured in scaled game time.
            // The clone must contain a TweenPosition, since its fields are set right after.
            CPopUpNoticeWindow.SPopUpNotice sPopUpNotice = new CPopUpNoticeWindow.SPopUpNotice()
            {
                BottomNotice = mPopUpNoticePrefab,
                ShowEndTime = Time.time + 4f,
                Tween = mPopUpNoticePrefab.GetComponentInChildren<TweenPosition>()
            };
            sPopUpNotice.Tween.from = Vector3.one;
            sPopUpNotice.Tween.to = Vector3.one;
            this.m_PopUpNoticeList.Add(sPopUpNotice);
            this.PopUpNoticeReposition();
            return true;
        }
        return false;
    }

    public void AddPopUpNotice(string Text)
    {
        // The root is re-enabled on every add in case it has been hidden.
        if (!this.m_PopUpNotice.gameObject.activeSelf)
        {
            this.m_PopUpNotice.gameObject.SetActive(true);
        }
        if (!this.SetPopUpNotice(Text))
        {
            return;
        }
        // Only the first notice after an idle period starts the coroutine; later ones are picked
        // up by the loop already running.
        if (!this.m_bPopUpNoticeCheck)
        {
            this.m_bPopUpNoticeCheck = true;
            base.StopCoroutine("Coroutine_PopUpNotice");
            base.StartCoroutine("Coroutine_PopUpNotice");
        }
    }

    private void PopUpNoticeReposition()
    {
        for (int i = 0; i < this.m_PopUpNoticeList.Count; i++)
        {
            CPopUpNoticeWindow.SPopUpNotice item = this.m_PopUpNoticeList[i];
            // Starting from the current value lets a notice that is already moving continue from
            // where it is instead of jumping.
            item.Tween.from = item.Tween.value;
            // The newest notice, at the end of the list, gets the lowest slot; with 3 notices,
            // index 0 moves to y=150, index 1 to 100 and index 2 to 50.
            item.Tween.to = new Vector3(0f, (float)((this.m_PopUpNoticeList.Count - i) * 50), 0f);
            item.Tween.ResetToBeginning();
            item.Tween.PlayForward();
        }
    }

    private IEnumerator Coroutine_PopUpNotice()
    {
        WaitForSeconds Wait = new WaitForSeconds(0.5f);
        while (this.m_bPopUpNoticeCheck)
        {
            // The flag is cleared, but this pass still finishes and yields once more before the
            // loop exits.
            if (this.m_PopUpNoticeList.Count == 0)
            {
                this.m_bPopUpNoticeCheck = false;
            }
            bool flag = false;
            // Iterates backwards so that RemoveAt does not shift entries that are still to be
            // checked.
            for (int i = this.m_PopUpNoticeList.Count - 1; i >= 0; i--)
            {
                CPopUpNoticeWindow.SPopUpNotice item = this.m_PopUpNoticeList[i];
                if (item.ShowEndTime < Time.time)
                {
                    UnityEngine.Object.Destroy(item.BottomNotice);
                    flag = true;
                    this.m_PopUpNoticeList.RemoveAt(i);
                }
            }
            if (flag)
            {
                this.PopUpNoticeReposition();
            }
            yield return Wait;
        }
    }

    /// <summary>
    /// A struct, so list reads are copies; its fields are references, though, so changing Tween
    /// through a copy still affects the real tween.
    /// </summary>
    public struct SPopUpNotice
    {
        public GameObject BottomNotice;

        public TweenPosition Tween;

        public float ShowEndTime;
    }
}
