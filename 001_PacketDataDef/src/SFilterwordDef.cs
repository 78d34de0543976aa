/*
 * Word pair record: two 128-char Unicode strings after an id and type.
 */
using UnityEngine;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
[System.Serializable]
public struct SFilterwordDef
{
    public ushort		Id;
    public byte		Type;

    /// <summary>
    /// 128 chars are 256 bytes inline; at most 127 characters survive.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string		Filterword; 

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string		Changeword; 
}
