/*
 * Fixed-layout field record: ushort ids and limits, four fixed Unicode strings, float light and
 * camera values, and trailing byte flags. Sequential layout ties each member's offset to
 * declaration order.
 */
using UnityEngine;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
[System.Serializable]
public struct SFieldDEF
{
    public ushort Id;
    public uint NameId;
    public ushort Type;
    public ushort PvpType;
    public ushort LevMin;
    public ushort LevMax;
    public ushort SizeX;
    public ushort SizeY;
    public ushort GridSize;
    public uint SoundFileId;

    /// <summary>
    /// Each 250-char Unicode string takes 500 bytes inline; with Pack 4, SceneName starts at 28,
    /// after 2 padding bytes following GridSize.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 250)]
    public string SceneName;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 250)]
    public string MinMapName;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 250)]
    public string FileName;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 250)]
    public string RegenFileName;
    
    public float LightColorR;
    public float LightColorG;
    public float LightColorB;

    public float Long_CameraFar;
    public float Long_CameraNear;

    public float Short_CameraFar;
    public float Short_CameraNear;

    public float Front_CameraFar;
    public float Front_CameraNear;

    /// <summary>
    /// The five trailing bytes end at 2073, so Pack 4 pads the total size to 2076.
    /// </summary>
    public byte SkyBox;
    public byte Fog;
    public byte Preload;
    public byte MonsterPoolReleaseType;
    public byte RegenFileLoadType;
}
