/// <summary>
/// Holds one localized string for a uint text ID.
/// </summary>
public struct  SText
{
	public uint     Id;			// 아이디
	public string Text;			// 텍스트
}
