/*
 * A row keyed by Type and SubType giving a Level and QuestID, plus text and atlas ids; 20 bytes.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SContentsLimitDef
{
	public byte	Type;
	public byte	SubType;
	public ushort	Level;
	public ushort	QuestID;
	public uint	TextID;
	public uint	SystemNoticeTextID;
	public uint	AtlasId;
}
