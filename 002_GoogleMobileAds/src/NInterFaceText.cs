/// <summary>
/// Declares one named value, IFT_ERROR_MSG_18, which takes the default value 0.
/// </summary>
public enum NInterFaceText
{
	IFT_ERROR_MSG_18,
}
