public enum EPvpType
{
	PT_NONE,
	CHAMPIONSHIP = 3,     // names hidden behind text 447, as CTargetWindow and CChatManager do at PvpType 3
}
