public enum BootyType
{
	WING = 6,	// a bootydef Type of its own, beside EBOOTY_TYPE's (0, the territory's upgrade stones, to 5; the astras' 20 to 22)
}
