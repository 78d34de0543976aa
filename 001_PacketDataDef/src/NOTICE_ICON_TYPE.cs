/*
 * Icon type enum whose only member is fixed at 48.
 */
using UnityEngine;

public enum NOTICE_ICON_TYPE
{
    NOTICE_ICON_TYPE_QUEST = 48,                //퀘스트(주).
}
