/*
 * Holds the VIP tier derived from an item's grade, and answers whether the hero is VIP and whether
 * IsVipMove applies.
 */
using UnityEngine;

public class CVipManager : System.Object
{
    ///////////////////////////////////////////////////////////////////
    // Member Variable
    ///////////////////////////////////////////////////////////////////

    // 날개VIP정보
    private EVIP_TYPE m_VipType = EVIP_TYPE.NONE;

    ///////////////////////////////////////////////////////////////////
    public CVipManager()
    {
    }

    ///////////////////////////////////////////////////////////////////
    public void Init()
    {
        m_VipType = EVIP_TYPE.NONE;
    }

    // WING VIP 정보
    public void SetVipType(CItem VipItem)
    {
        // A null item leaves the tier unchanged; any grade other than the four mapped ones resets
        // it to NONE.
        if (null == VipItem) return;

        switch (VipItem.GetItemGrade())
        {
            case EITEM_GRADE.ITEM_GRADE_BRONZE: m_VipType = EVIP_TYPE.BRONZE; break;
            case EITEM_GRADE.ITEM_GRADE_SILVER: m_VipType = EVIP_TYPE.SILVER; break;
            case EITEM_GRADE.ITEM_GRADE_GOLD: m_VipType = EVIP_TYPE.GOLD; break;
            case EITEM_GRADE.ITEM_GRADE_DIAMOND: m_VipType = EVIP_TYPE.DIAMOND; break;
            default: m_VipType = EVIP_TYPE.NONE; break;
        }
    }

    public EVIP_TYPE GetVipType()
    {
        return m_VipType;
    }

    public bool IsVip()
    {
        return (m_VipType == EVIP_TYPE.NONE) ? false : true;
    }

    public bool IsVipMove()
    {
        // Without a tier this is false; with one, GlobalLocal.IsVipAutoMove decides.
        if (m_VipType != EVIP_TYPE.NONE)
        {
            return GlobalLocal.IsVipAutoMove;
        }
        return false;
    }
}
