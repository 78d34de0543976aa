/*
 * A cut-scene row: Id and ObjectId, float position, LookAt and CamAngle, then animation, atlas and
 * two game-text ids, all 4-byte fields after the ushorts.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SCutSceneDef
{
	public ushort	Id;
	public ushort	ObjectId;
	public float	PosX;
	public float	PosY;
	public float	LookAt;
	public float	CamAngle;
	public uint	AniId;
	public uint	AtlasId;
	public uint	GameTextId1;
	public uint	GameTextId2;
}
