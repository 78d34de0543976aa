/*
 * Sequential, 4-byte packed record that starts with a 22-byte inline date string, 96 bytes in all.
 */
using System.Runtime.InteropServices;
using System;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct GUILD_HISTORY
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 11)]
        public string szDate;

        public ushort Type;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szName;

        /// <summary>
        /// Two padding bytes after the name put this field at offset 92.
        /// </summary>
        public uint Value;
    }

}
