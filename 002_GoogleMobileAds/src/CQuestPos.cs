/*
 * Pairs two IDs with a Unity Vector3 position and an effect object.
 */
using UnityEngine;

public class CQuestPos
{
    public ushort Id;
    public ushort FieldId;

    public Vector3 Pos;

    public CEffect QuestObject;

    //퀘스트를 확인하였는지.
    public bool bPick = false;
}
