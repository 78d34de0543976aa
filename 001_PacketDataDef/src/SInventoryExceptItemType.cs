/*
 * Names one tab, item type and subtype pair to leave out of an inventory view.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////////////////////////////////////////
// 제외 카테고리 구조체
public struct SInventoryExceptItemType
{
    public EINVENTORY_TAB m_eTab;
    public EITEM_TYPE m_eItemType;
    public EITEM_SUBTYPE m_eItemSubType;
}
