/// <summary>
/// Not given an explicit layout; holds a loading-screen image ID with its tooltip text.
/// </summary>
public struct  SLoadingInfo
{
	public ushort     Id;			// 고유번호
	public uint     ImageId;		// 이미지 고유번호
	public string ToolTipText;	// 툴팁 텍스트
}
