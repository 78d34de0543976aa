/*
 * Maps an object type to a bracketed hex color tag for name labels: hero and character share one
 * color, monster and NPC get their own, and any other type falls back to the character color.
 */
using System;

public struct NameCardColor
{
	public static readonly string CharacterColor = "[ABF200]";
	public static readonly string MonsterColor = "[FF9436]";
	public static readonly string NpcColor = "[FF7EFF]";
	public static readonly string PkColor = "[FF0000]";
	public static readonly string PetColor = "[A566FF]";

	public static string GetNameColor(EOBJECT_TYPE Type)
	{
		switch (Type)
		{
			case EOBJECT_TYPE.OBJECT_HERO:
			{
				return CharacterColor;
			}
			case EOBJECT_TYPE.OBJECT_CHARACTER:
			{
				return CharacterColor;
			}
			case EOBJECT_TYPE.OBJECT_MONSTER:
			{
				return MonsterColor;
			}
			case EOBJECT_TYPE.OBJECT_NPC:
			{
				return NpcColor;
			}
		}

		return CharacterColor;
	}
}
