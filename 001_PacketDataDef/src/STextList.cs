/// <summary>
/// Same as SText plus LinkId.
/// </summary>
public struct  STextList
{
	public uint     Id;		// 아이디
	public string Text;		// 텍스트
	public uint     LinkId;// 연동번호
}
