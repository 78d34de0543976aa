using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    /// <summary>
    /// The registration token is ASCII text, so it marshals as single-byte characters; 257 slots
    /// hold 256 characters plus the terminator.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
    public struct USER_PUSHINFO
    {
        public byte OsType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)]
        public string szRegId;
    }
}
