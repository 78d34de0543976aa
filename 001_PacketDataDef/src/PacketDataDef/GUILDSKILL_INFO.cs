/*
 * Skill id and a signed cooldown, 8 bytes; SKILL_INFO holds an unsigned cooldown instead.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct GUILDSKILL_INFO
    {
        public ushort SkillId;
        public int CoolTime;
    }
}
