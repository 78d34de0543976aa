/*
 * Holds only a character idx; Index is fixed at 0 and ignores writes.
 */
using System;

public class CSelectWindowCellData : IReuseCellData
{
	public ulong CharacterIdx;

	public int Index
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}
}
