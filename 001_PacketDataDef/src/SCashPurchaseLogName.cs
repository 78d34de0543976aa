/*
 * Purchase log record with four fixed-width Unicode strings and price floats.
 */
using UnityEngine;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
[System.Serializable]
public struct SCashPurchaseLogName   //패킷넘기기
{
    public ushort		ProductId;
    
    /// <summary>
    /// ByValTStr with SizeConst 250 inlines 250 UTF-16 chars (500 bytes); one is the terminator, so
    /// at most 249 characters survive.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 250)]
    public string		AdbrixAndroidName;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 250)]
    public string		AdbrixIosName;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 250)]
    public string		FacebookIosName;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 250)]
    public string		iOSPurchseProductName;

    public float		Purchase;
    public float		BeforeDsPurchase;
    public byte		IgaworksCurrencyType;
}
