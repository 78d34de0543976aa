public enum BootyType
{
	WING,
}
