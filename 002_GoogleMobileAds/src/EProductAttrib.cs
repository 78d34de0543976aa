public enum EProductAttrib
{
	PET,
}
