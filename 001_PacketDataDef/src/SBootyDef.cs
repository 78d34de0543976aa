/*
 * Fixed-layout record of ushort, uint and long fields, marshalled in declaration order.
 */
using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Pack 4 caps alignment, so the long Price sits at offset 12, not 16, when marshalled.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4)]
[System.Serializable]
public struct SBootyDEF
{
    public ushort Id;
    public ushort Type;
    public ushort SubType;
    public ushort Grade;
    public ushort GroupId;
    public ushort PriceType;
    public long Price;
    public ushort LinkType;
    public ushort LinkId;
    public uint LinkAmount;
    public short Amount;
    public ushort Exp;
    public ushort ExpTableId;
    public ushort ModelId;
    public uint IconId;
    public uint NameId;
    public uint ToolTipId;
    public uint DropObjId;
    public uint DropSound;
    public uint Attrib;
}
