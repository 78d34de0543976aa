public enum BootyType
{
	WING = 6,	// a bootydef Type of its own, after EBOOTY_TYPE's (0, the territory's upgrade stones, to 5)
}
