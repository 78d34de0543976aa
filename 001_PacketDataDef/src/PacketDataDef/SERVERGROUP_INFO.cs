using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    /// <summary>
    /// szName arrives as Base64 of UTF-16 text (decoded by the parser), so it takes 65 slots rather
    /// than 33.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct SERVERGROUP_INFO
    {
        public ushort GrpId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
        public string szName;
        public ushort Attrib;
        public byte Entropy;
    }
}
