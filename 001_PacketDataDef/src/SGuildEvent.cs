/*
 * A row per EventType holding TempId, ImageId and title, explanation and button text ids; 2
 * padding bytes follow EventType.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SGuildEvent
{
	public ushort	EventType;
	public uint	TempId;
	public uint	ImageId;
	public uint	TitleTextId;
	public uint	ExplainTextId;
	public uint	BtnTextId;
}
