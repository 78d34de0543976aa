/*
 * Pairs an optional skill definition with a display mode chosen from three values, defaulting to
 * CURRENT; Index always reads 0 and ignores any assignment.
 */
using System;
using UnityEngine;

public class CAstraSkillInfoData : IReuseCellData
{
    public enum EASTRA_SKILLINFO_UIYPE
    {
        EASTRA_SKILLINFO_UIYPE_CURRENT,
        EASTRA_SKILLINFO_UIYPE_NEXT_LEVEL,
        EASTRA_SKILLINFO_UIYPE_NEXT_LEVEL_NEW,
    }

    public int Index { get { return 0; } set { } }

    public System.Nullable<SSkillDEF> m_SkillInfo = null;
    public EASTRA_SKILLINFO_UIYPE m_eUIType = EASTRA_SKILLINFO_UIYPE.EASTRA_SKILLINFO_UIYPE_CURRENT;
}
