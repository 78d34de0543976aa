/// <summary>
/// Two positions in order: QUICKSLOT1_POS is 0 and QUICKSLOT2_POS is 1.
/// </summary>
public enum ESlotPosType
{
	QUICKSLOT1_POS,
	QUICKSLOT2_POS,
}
