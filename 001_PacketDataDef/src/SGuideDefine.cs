/*
 * Fixed-layout guide record: ushort ids and counts plus five uint text ids.
 */
using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Pack 4 inserts 2 bytes after Lev at offset 6, so GameTextId0 starts at 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4)]
[System.Serializable]
public struct SGuideDef
{
    public ushort		Id;
    public ushort		Race;
    public ushort		Class;
    public ushort		Lev;
    public uint		GameTextId0;
    public uint		GameTextId1;
    public uint		GameTextId2;
    public uint		GameTextId3;
    public uint		GameTextId4;
    public ushort		Type;
    public ushort		StartQuestId;
    public ushort		EndQuestId;
    public ushort		CompleteAmount;
    public ushort		ItemId;
    public uint		ItemAmount;
    public ushort		ObjListId;
}
